/*
 * Replaces the locally stored maintenance-list data with a fresh set supplied as JSON strings
 * keyed by entity type name, all within one database transaction. AddAssessmentMaintenanceLists
 * first deletes records, and the downloaded reference files, whose maintenance list instance id is
 * not in the used list. It then deserializes and adds each entity type. References are grouped by
 * plain URL, and each distinct downloadable URL is fetched concurrently. The resulting local file
 * name is written onto every matching reference before the references are saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Realms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using PelleLor.SPS.MBL.Repository.UnitOfWork;
using PelleLor.SPS.MBL.Repository.Entities.Maintenance;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using PelleLor.SPS.Repository.Entities.Maintenance;
using PelleLor.SPS.MBL.Repository.Entities;

namespace PelleLor.SPS.MBL.Business.SyncMaintenanceLists
{
    public class SyncMaintenanceListComponent : ISyncMaintenanceListComponent
    {
        private readonly IUnitOfWork _unitOfWork;

        public SyncMaintenanceListComponent(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        public async Task AddAssessmentMaintenanceLists(Dictionary<string, string> dict, List<string> listUsedMaintenanceListInstanceId)
        {
            // Commit is reached only after every removal, add and download has finished, so if any
            // step throws, Commit is skipped.
            using (var trans = _unitOfWork.DbTransaction)
            {
                RemoveUnusedMaintenanceList<SPSLocation>(listUsedMaintenanceListInstanceId);
                RemoveUnusedMaintenanceList<Criteria>(listUsedMaintenanceListInstanceId);
                RemoveUnusedMaintenanceList<Clause>(listUsedMaintenanceListInstanceId);
                RemoveUnusedMaintenanceList<PelleLor.SPS.MBL.Repository.Entities.Maintenance.VisualInspection>(listUsedMaintenanceListInstanceId);
                // This must run before the new references are added, because it reads the LocalUrl
                // of the existing references to decide which files to delete.
                RemoveUnusedReferences(listUsedMaintenanceListInstanceId);


                AddMaintenanceList<SPSLocation>(dict);
                AddMaintenanceList<Criteria>(dict);
                AddMaintenanceList<Clause>(dict);
                AddMaintenanceList<PelleLor.SPS.MBL.Repository.Entities.Maintenance.VisualInspection>(dict);

                // These two types carry no instance id filter, so their tables are cleared and
                // refilled as a whole.
                AddMaintenanceList<UserProfile>(dict, true);
                AddMaintenanceList<EmailNotifier>(dict, true);
                await ParallelAddReferenceList(dict);

                trans.Commit();
            }
        }

        private void AddMaintenanceList<TEntity>(Dictionary<string, string> dict, bool isReplace = false)
            where TEntity : RealmObject, IEntity
        {
            var name = typeof(TEntity).Name;
            // The dictionary key is the CLR type name, for example "Criteria". A JSON value of
            // "null" leaves list null, so nothing is added.
            var list = JsonConvert.DeserializeObject<List<TEntity>>(dict.GetValue<string, string>(name));
            if (isReplace)
            {
                // The table is cleared even when the payload is null or empty.
                _unitOfWork.Repository.RemoveAll<TEntity>();
            }

            if (list != null && list.Count() > 0)
            {
                _unitOfWork.Repository.AddRange(list);            
            }
        }

        private async Task ParallelAddReferenceList(Dictionary<string, string> dict)
        {
            var name = typeof(Reference).Name;
            var list = JsonConvert.DeserializeObject<List<Reference>>(dict.GetValue<string, string>(name));
            // References without a Url are dropped here, so they are neither downloaded nor saved
            // to the database.
            // A null list adds nothing, as in AddMaintenanceList.
            var listFilteredReferences = (list ?? new List<Reference>()).Where(x => !string.IsNullOrEmpty(x.Url));
            var listTasks = new List<Task>();
            // References sharing one plain URL form one group, so that file is downloaded once.
            foreach (var grp in listFilteredReferences.GroupBy(x => x.Url.ToPlainUrl()))
            {
                var cloudReferenceUrl = grp.Key;
                var isValidUrl = ProjectHelper.IsValidUrl(cloudReferenceUrl);
                // URLs without an extension, or that fail IsValidUrl, are not downloaded, but
                // their references are still saved with LocalUrl unchanged.
                if (!string.IsNullOrEmpty(Path.GetExtension(cloudReferenceUrl)) && isValidUrl)
                {
                    // The filtered query yields the same deserialized objects each time it is
                    // enumerated, so LocalUrl values set here are the ones saved below.
                    listTasks.Add(UpdateReferenceLocalUrl(cloudReferenceUrl, listFilteredReferences));
                }
            }

            // All downloads must finish before AddRange, or references would be stored without
            // their LocalUrl.
            await Task.WhenAll(listTasks);
            if (listFilteredReferences != null && listFilteredReferences.Count() > 0)
            {
                _unitOfWork.Repository.AddRange(listFilteredReferences);
            }
        }

        private async Task UpdateReferenceLocalUrl(string cloudReferenceUrl, IEnumerable<Reference> listReferences)
        {

            // The decoded URL supplies the file name and extension. For example,
            // ".../Guide%20A.pdf" gives the name "Guide A" and the extension ".pdf".
            var fileName = WebUtility.UrlDecode(cloudReferenceUrl);
            var name = Path.GetFileNameWithoutExtension(fileName);
            var extension = Path.GetExtension(fileName);

            try
            {
                // A WebException is swallowed, which leaves LocalUrl unchanged for this group
                // without failing the whole sync. Only the file name is stored, so it matches how
                // RemoveUnusedReferences joins it to the Documents folder.
                var localReferencePath = await FileHelper.DownloadFile(cloudReferenceUrl, name, extension, FileStoragePath.Documents, "");
                listReferences.Where(x => x.Url.ToPlainUrl().Equals(cloudReferenceUrl, System.StringComparison.OrdinalIgnoreCase))
                    .ForEach(x => x.LocalUrl = Path.GetFileName(localReferencePath));
            }
            catch (WebException)
            {
            }  
        }
      

        #region RemovedUnused
        private void RemoveUnusedMaintenanceList<TEntity>(List<string> listUsedMaintenanceListInstanceId)
            where TEntity : RealmObject, IMaintenanceEntity
        {
            // The match is case-insensitive. A null instance id matches nothing and is therefore
            // removed.
            var result = _unitOfWork.Repository.GetAll<TEntity>()
                .Where(x => !listUsedMaintenanceListInstanceId
                    .Any(usedId => usedId.Equals(x.MaintenanceListInstance_Id, System.StringComparison.OrdinalIgnoreCase)));
            _unitOfWork.Repository.RemoveRange(result);
        }


        private void RemoveUnusedReferences(IEnumerable<string> listUsedMaintenanceListInstanceId)
        {
            var references = _unitOfWork.Repository.GetAll<Reference>()
                .Where(x => !listUsedMaintenanceListInstanceId
                    .Any(usedId => usedId.Equals(x.MaintenanceListInstance_Id, System.StringComparison.OrdinalIgnoreCase)));
            // Several references can share one downloaded file, so a file is deleted only if no
            // kept reference still points to it.
            var listUsedRefLocalName = _unitOfWork.Repository.GetAll<Reference>()
                .Where(x => !string.IsNullOrEmpty(x.LocalUrl) && listUsedMaintenanceListInstanceId.Any(usedId => usedId.Equals(x.MaintenanceListInstance_Id, System.StringComparison.OrdinalIgnoreCase)))
                .Select(x => x.LocalUrl).Distinct().ToList();
            var listUnusedRefLocalName = references
                .Where(x => !string.IsNullOrEmpty(x.LocalUrl) && !listUsedRefLocalName.Any(usedUrl => usedUrl.Equals(x.LocalUrl, System.StringComparison.OrdinalIgnoreCase))).Select(x => x.LocalUrl).Distinct().ToList();
            foreach (var stringLocalFileName in listUnusedRefLocalName)
            {
                // The files are deleted before their reference records are removed.
                FileHelper.DeleteFile(Path.Combine(FileHelper.GetFileStoragePath(FileStoragePath.Documents), stringLocalFileName));
            }
            _unitOfWork.Repository.RemoveRange(references);
        }
        #endregion
    }
}
