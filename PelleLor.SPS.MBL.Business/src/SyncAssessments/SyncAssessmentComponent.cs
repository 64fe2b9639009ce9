/*
 * Stores assessment data pulled during a sync into the local database and removes it again.
 * AddAssessments and ReplaceAssessments clear old rows, then pass a dictionary of JSON arrays to
 * AddAssessmentDetails. That dictionary is keyed by entity type name. AddAssessmentDetails writes
 * the plan, its child tables, clause references and downloaded clause images, and stamps the
 * Synchronization record. RemoveAssessmentsByPlanId is the shared delete path, and it also deletes
 * image files from device storage. Plan status drives the cycle: plans marked Removed in one
 * AddAssessments call are deleted at the start of the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Repository.UnitOfWork;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using Newtonsoft.Json;
using Realms;

namespace PelleLor.SPS.MBL.Business.SyncAssessments
{
    public class SyncAssessmentComponent : ISyncAssessmentComponent
    {
        /// <summary>
        /// The only state. Every method works through its Repository, and the write methods other
        /// than RemoveAssessmentsByPlanId open its DbTransaction. RemoveAssessmentsByPlanId opens
        /// none itself; within this class it runs only inside a caller's transaction.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;

        public SyncAssessmentComponent(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Returns null both when no Synchronization record exists and when that record has no
        /// LastSyncDate. Otherwise it returns the DateTime part of the stored value, which
        /// UpdateLastSyncDate sets from DateTime.UtcNow.
        /// </summary>
        public DateTime? GetLastSyncDate()
        {
            var syncDate = _unitOfWork.Repository.GetOne<Synchronization>();

            if (syncDate != null)
            {
                if (syncDate.LastSyncDate != null) return syncDate.LastSyncDate.Value.DateTime;
            }

            return null;
        }

        public DateTime? GetLastModifiedDateByPlanId(string planId)
        {
            // The latest LastModifiedDate of the plan's schedules gives the plan's modification
            // time.
            var latestSchedule = _unitOfWork.Repository.Get<AssessmentSchedule>(x => x.AssessmentPlan_Id.Equals(planId, StringComparison.OrdinalIgnoreCase)).OrderByDescending(x => x.LastModifiedDate).FirstOrDefault();

            // Null when the plan has no schedules or the first schedule in the ordering has no
            // LastModifiedDate.
            if (latestSchedule != null)
            {
                if (latestSchedule.LastModifiedDate != null) return latestSchedule.LastModifiedDate.Value.DateTime;
            }

            return null;
        }

        /// <summary>
        /// All steps share one transaction, and it is committed only after every image download has
        /// finished. If any step throws, Commit is not reached.
        /// </summary>
        public async Task AddAssessments(Dictionary<string,string> dict, List<string> listExistingPlanId, string userId)
        {
            using (var trans = _unitOfWork.DbTransaction)
            {
                // Plans already marked Removed are deleted before any status changes. A
                // plan flagged Removed in this sync is therefore kept locally until the
                // next AddAssessments call.
                RemoveSubmittedAssessments();
                UpdateSubmittedAssessmentStatus(dict, listExistingPlanId, userId);

                await AddAssessmentDetails(dict);

                trans.Commit();
            }
        }

        /// <summary>
        /// Every local row and image file of planId is deleted before dict is written, so rows of
        /// that plan that dict lacks are gone afterwards. The write step also refreshes the last
        /// sync date.
        /// </summary>
        public async Task ReplaceAssessments(Dictionary<string,string> dict, string planId)
        {
            using (var trans = _unitOfWork.DbTransaction)
            {
                RemoveAssessmentsByPlanId(planId);
                await AddAssessmentDetails(dict);

                _unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Deletes one plan with all its dependents and image files. The file deletions happen at
        /// once, outside the database transaction.
        /// </summary>
        public void RemoveSubmittedAssessment(string assessmentPlanId)
        {
            using (var trans = _unitOfWork.DbTransaction)
            {
                RemoveAssessmentsByPlanId(assessmentPlanId);

                _unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Plan rows are written first, then each child table, then references and images. Each
        /// table is looked up in dict by its type name. The sync date is stamped only after all
        /// image downloads have completed.
        /// </summary>
        private async Task AddAssessmentDetails(Dictionary<string,string> dict)
        {
            AddAssessmentPlanTable(dict);
            AddAssessmentTable<AssessmentSchedule>(dict);
            AddAssessmentTable<LookupPDPRepresentatives>(dict);
            AddAssessmentTable<TORTELIOObserver>(dict);
            AddAssessmentTable<AssessmentLocation>(dict);
            AddAssessmentTable<AssessmentCriteria>(dict);
            AddAssessmentTable<AssessmentSampling>(dict);
            AddAssessmentTable<AssessmentClause>(dict);
            AddAssessmentTable<AssessmentClauseVisualInspection>(dict);
            AddAssessmentClauseReferences(dict);
            await ParallelAddAssessmentClauseImages(dict);
            UpdateLastSyncDate();
        }

        /// <summary>
        /// Adds a Synchronization row only when GetOne finds none. Later calls overwrite that row's
        /// date with the current UTC time.
        /// </summary>
        private void UpdateLastSyncDate()
        {
            var syncDate = _unitOfWork.Repository.GetOne<Synchronization>();

            if (syncDate == null)
            {
                syncDate = new Synchronization() { LastSyncDate = DateTime.UtcNow };
                _unitOfWork.Repository.Add(syncDate);
            }
            else
            {
                syncDate.LastSyncDate = DateTime.UtcNow;
                _unitOfWork.Repository.Update(syncDate);
            }
        }

        /// <summary>
        /// Plans are replaced by Id: the existing row for each incoming plan is removed before the
        /// batch is added. An empty list removes and adds nothing.
        /// </summary>
        private void AddAssessmentPlanTable(Dictionary<string,string> dict)
        {
            var key = typeof(AssessmentPlan).Name;
            var json = dict.GetValue(key);
            var listObj = JsonConvert.DeserializeObject<List<AssessmentPlan>>(json);
            foreach (var obj in listObj)
            {
                _unitOfWork.Repository.Remove<AssessmentPlan>(x => x.Id.Equals(obj.Id, StringComparison.OrdinalIgnoreCase));
            }
            if (listObj.Count > 0) _unitOfWork.Repository.AddRange(listObj);
        }

        /// <summary>
        /// Child rows are replaced per plan, not per row. For each incoming row, every existing
        /// TEntity row with the same AssessmentPlan_Id is removed. For example, if a plan has three
        /// local locations and the payload carries one, only that one remains.
        /// </summary>
        private void AddAssessmentTable<TEntity>(Dictionary<string, string> dict) where TEntity : RealmObject, IAssessmentEntity
        {
            var key = typeof(TEntity).Name;
            var json = dict.GetValue(key);
            var listObj = JsonConvert.DeserializeObject<List<TEntity>>(json);
            foreach (var obj in listObj)
            {
                _unitOfWork.Repository.Remove<TEntity>(x => x.AssessmentPlan_Id.Equals(obj.AssessmentPlan_Id, StringComparison.OrdinalIgnoreCase));
            }
            if (listObj.Count > 0) _unitOfWork.Repository.AddRange(listObj);
        }

        /// <summary>
        /// Only plans listed in listExistingPlanId are touched. Example: existing A, B and C,
        /// submitted B, and C's status PendingUpload. B becomes Removed, A becomes
        /// PendingAssessment, and C keeps PendingUpload. A submitted plan becomes Removed even when
        /// it is PendingUpload, because the submitted list is not filtered by status.
        /// </summary>
        private void UpdateSubmittedAssessmentStatus(Dictionary<string, string> dict, List<string> listExistingPlanId, string userId)
        {
            var key = "listSubmittedPlan";
            var json = dict.GetValue(key);
            var listSubmittedPlan = JsonConvert.DeserializeObject<List<string>>(json);
            // A JSON null gives a null list and leaves every status as it is.
            if (listSubmittedPlan != null)
            {
                var listAssmntPlan = _unitOfWork.Repository.GetAll<AssessmentPlan>().Where(x =>
                    listExistingPlanId.Any(planId => planId.Equals(x.Id, StringComparison.OrdinalIgnoreCase))).ToList();

                var listSubmittedAssmntByAssignedUser = listAssmntPlan.Where(x =>
                    listSubmittedPlan.Any(planId => planId.Equals(x.Id, StringComparison.OrdinalIgnoreCase))).ToList();

                // Plans still pending but no longer in the submitted list fall back to
                // PendingAssessment. Plans whose local status is already PendingUpload are left
                // unchanged.
                var listOtherAssmnt = listAssmntPlan.Where(x => x.Status != (int)AssessmentPlanStatus.PendingUpload)
                    .Except(listSubmittedAssmntByAssignedUser).ToList();

                // Except finds the same instances because both lists are drawn from
                // listAssmntPlan. Statuses are set on the fetched objects with no Update call,
                // inside the transaction opened by AddAssessments.
                listSubmittedAssmntByAssignedUser.ForEach(x =>
                {
                    x.Status = (int)AssessmentPlanStatus.Removed;
                });

                listOtherAssmnt.ForEach(x =>
                {
                    x.Status = (int)AssessmentPlanStatus.PendingAssessment;
                });
            }
        }

        /// <summary>
        /// Deletes every plan currently marked Removed, with everything RemoveAssessmentsByPlanId
        /// deletes for it.
        /// </summary>
        private void RemoveSubmittedAssessments()
        {
            var listPlans = _unitOfWork.Repository.Get<AssessmentPlan>(x => x.Status == (int)AssessmentPlanStatus.Removed).Select(x => x.Id);

            foreach (string planId in listPlans)
            {
                RemoveAssessmentsByPlanId(planId);
            }
        }

        /// <summary>
        /// Visual inspections and clause references are found through the plan's clause ids, and
        /// PDP representatives through its schedule ids. Samplings, criteria, locations, observers
        /// and the plan row are matched on the plan id directly. Image files and rows are deleted
        /// first.
        /// </summary>
        public void RemoveAssessmentsByPlanId(string planId)
        {
            //remove all related
            var listSchedule = _unitOfWork.Repository.Get<AssessmentSchedule>(x => x.AssessmentPlan_Id.Equals(planId, StringComparison.OrdinalIgnoreCase));
            var listClause = _unitOfWork.Repository.Get<AssessmentClause>(x => x.AssessmentPlan_Id.Equals(planId, StringComparison.OrdinalIgnoreCase));
            var listScheduleId = listSchedule.Select(x => x.Id);
            var listClauseId = listClause.Select(x => x.Id);
            var visualInspection = _unitOfWork.Repository.GetAll<AssessmentClauseVisualInspection>()
                .Where(x => listClauseId.Any(clsId => clsId.Equals(x.AssessmentClause_id, StringComparison.OrdinalIgnoreCase)));
            var assessmentReference = _unitOfWork.Repository.GetAll<AssessmentClauseReference>()
                .Where(x => listClauseId.Any(clsId => clsId.Equals(x.AssessmentClause_id, StringComparison.OrdinalIgnoreCase)));
            var lookPdpRepresentatives = _unitOfWork.Repository.GetAll<LookupPDPRepresentatives>()
                .Where(x => listScheduleId.Any(scheduleId => scheduleId.Equals(x.AssessmentSchedule_Id, StringComparison.OrdinalIgnoreCase)));

            //remove images
            RemoveAssessmentClauseImages(planId);

            // Schedules and clauses are removed after these dependents. listScheduleId and
            // listClauseId are read lazily, when RemoveRange enumerates the dependent queries.
            _unitOfWork.Repository.RemoveRange(assessmentReference);
            _unitOfWork.Repository.RemoveRange(visualInspection);
            _unitOfWork.Repository.RemoveRange(lookPdpRepresentatives);
            _unitOfWork.Repository.RemoveRange(listSchedule);
            _unitOfWork.Repository.RemoveRange(listClause);

            // remove by plan id
            _unitOfWork.Repository.Remove<AssessmentSampling>(x => x.AssessmentPlan_Id.Equals(planId, StringComparison.OrdinalIgnoreCase));
            _unitOfWork.Repository.Remove<AssessmentCriteria>(x => x.AssessmentPlan_Id.Equals(planId, StringComparison.OrdinalIgnoreCase));
            _unitOfWork.Repository.Remove<AssessmentLocation>(x => x.AssessmentPlan_Id.Equals(planId, StringComparison.OrdinalIgnoreCase));
            _unitOfWork.Repository.Remove<TORTELIOObserver>(x => x.AssessmentPlan_Id.Equals(planId, StringComparison.OrdinalIgnoreCase));
            _unitOfWork.Repository.Remove<AssessmentPlan>(x => x.Id.Equals(planId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Each AddClauseImages call runs up to its first await before the next one starts. Old
        /// rows and files are therefore removed in list order while the downloads overlap.
        /// Task.WhenAll waits for every download and then rethrows any failure, so the caller skips
        /// its commit.
        /// </summary>
        private async Task ParallelAddAssessmentClauseImages(Dictionary<string, string> dict)
        {
            var key = typeof(AssessmentClauseImage).Name;
            var json = dict.GetValue(key);
            var listObj = JsonConvert.DeserializeObject<List<AssessmentClauseImage>>(json);
            // Unlike the table readers, this method skips a JSON null instead of iterating it.
            if (listObj != null)
            {
                var listTask = new List<Task>();
                foreach (var obj in listObj)
                {
                    listTask.Add(AddClauseImages(obj));
                }
                await Task.WhenAll(listTask);
            }

        }

        /// <summary>
        /// Replaces one image by Id. The stored rows with that Id and their files are deleted, the
        /// file is downloaded again, and the row is re-added under its new local name.
        /// </summary>
        private async Task AddClauseImages(AssessmentClauseImage obj)
        {
            var storagePath = FileHelper.GetFileStoragePath(FileStoragePath.Images);
            var listImage = _unitOfWork.Repository.Get<AssessmentClauseImage>(x => x.Id.Equals(obj.Id, StringComparison.OrdinalIgnoreCase));
            // remove local images first
            foreach (var image in listImage)
            {
                FileHelper.DeleteFile(Path.Combine(storagePath, image.MobileImagePath));
            }
            _unitOfWork.Repository.RemoveRange(listImage);

            // download image in mobile
            // The image's id keeps the names of a clause's images apart when they start in the
            // same millisecond.
            var mobileImgName = $"{obj.AssessmentClause_Id}_{DateTime.UtcNow:ddMMyyHHmmssfff}_{obj.Id}";
            // The timestamp has 15 digits, so clause C1 and image I9 give a name like C1_<15
            // digits>_I9. The extension, dot included, comes from ImageName and is empty when it
            // has none.
            var ext = Path.GetExtension(obj.ImageName);
            var imagePath = await FileHelper.DownloadFile(obj.ImagePath, mobileImgName, ext, FileStoragePath.Images);

            obj.MobileImageName = mobileImgName;
            // Only the file name is stored. RemoveAssessmentClauseImages and AddClauseImages join
            // it with the images storage path before deleting.
            obj.MobileImagePath = Path.GetFileName(imagePath);
            _unitOfWork.Repository.Add(obj);
        }

        /// <summary>
        /// References are replaced by their own Id, not by plan. A JSON null adds nothing.
        /// </summary>
        private void AddAssessmentClauseReferences(Dictionary<string,string> dict)
        {
            var key = typeof(AssessmentClauseReference).Name;
            var json = dict.GetValue(key);
            var listObj = JsonConvert.DeserializeObject<List<AssessmentClauseReference>>(json);
            if (listObj != null)
            {
                foreach (var obj in listObj)
                {
                    var listAssessmentReferences = _unitOfWork.Repository.Get<AssessmentClauseReference>(x =>
                        x.Id.Equals(obj.Id, StringComparison.OrdinalIgnoreCase));

                    _unitOfWork.Repository.RemoveRange(listAssessmentReferences);
                }

                _unitOfWork.Repository.AddRange(listObj);
            }
        }

        /// <summary>
        /// Matches images on the plan id, deletes each file under the images storage path, then
        /// removes the rows.
        /// </summary>
        private void RemoveAssessmentClauseImages(string planId)
        {
            var storagePath = FileHelper.GetFileStoragePath(FileStoragePath.Images);
            var listImages = _unitOfWork.Repository.Get<AssessmentClauseImage>(x => x.AssessmentPlan_Id.Equals(planId, StringComparison.OrdinalIgnoreCase));
            foreach (var image in listImages)
            {
                FileHelper.DeleteFile(Path.Combine(storagePath, image.MobileImagePath));
            }
            _unitOfWork.Repository.RemoveRange(listImages);
        }

        /// <summary>
        /// Fills LocalReference on clause references that lack one. It copies LocalUrl from the
        /// first maintenance Reference whose Url equals ReferenceUrl, ignoring case. References
        /// with no match, or whose match has no LocalUrl, stay empty and are picked up again on the
        /// next call.
        /// </summary>
        public void UpdateAssessmentReferences()
        {
            using (var trans = _unitOfWork.DbTransaction)
            {
                var listAssessmentRef = _unitOfWork.Repository.Get<AssessmentClauseReference>(x => string.IsNullOrEmpty(x.LocalReference));
                foreach (var aReference in listAssessmentRef)
                {
                    if (!string.IsNullOrEmpty(aReference.ReferenceUrl))
                    {
                        var reference = _unitOfWork.Repository.Get<Repository.Entities.Maintenance.Reference>(x =>
                                !string.IsNullOrEmpty(x.Url) &&
                                x.Url.Equals(aReference.ReferenceUrl, StringComparison.OrdinalIgnoreCase))
                            .FirstOrDefault();

                        if (reference != null)
                        {
                            aReference.LocalReference = reference.LocalUrl;
                        }
                    }
                }
                trans.Commit();
            }
        }
    }
}
