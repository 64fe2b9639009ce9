/*
 * Keeps the PDP representative lookup rows stored for one assessment schedule in step with a list
 * of selected user profile ids. Stored rows whose user id is still selected are kept, the others
 * are removed, and selected ids with no stored row are added as new rows. Ids are compared
 * ignoring case. Both removal and addition go through the unit of work's repository.
 */
using System.Collections.Generic;
using System.Linq;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Repository.UnitOfWork;
using PelleLor.SPS.MBL.XamarinFramework.Entities;
namespace PelleLor.SPS.MBL.Business.Lookups
{
    public class LookupComponent : ILookupComponent
    {
        private readonly IUnitOfWork _unitOfWork;
        public LookupComponent(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }
        public bool UpdatePDPRepresentatives(string assessmentPlanId, string assessmentScheduleId, List<string> listSelectedPDPRepresentatives)
        {
            bool result = true;

            // Stored rows are matched by schedule id alone; the plan id is only used to fill in
            // new rows.
            List<LookupPDPRepresentatives> aPlanLookups = _unitOfWork.Repository.Get<LookupPDPRepresentatives>(x => x.AssessmentSchedule_Id.Equals(assessmentScheduleId, System.StringComparison.OrdinalIgnoreCase));

            List<string> toBeAdded = listSelectedPDPRepresentatives;

            if (aPlanLookups.Count > 0)
            {
                // Example: stored users A and B, selection a and C; toBeRemain is [A] because case
                // is ignored, toBeRemoved is [B], and the filter below reduces toBeAdded to [C].
                List<LookupPDPRepresentatives> toBeRemain = aPlanLookups.Where(x => toBeAdded.Any(guid => x.UserProfile_Id.Equals(guid, System.StringComparison.OrdinalIgnoreCase))).ToList();

                // Rows left out of toBeRemain are those whose user id appears nowhere in the
                // selection.
                List<LookupPDPRepresentatives> toBeRemoved = aPlanLookups.Except(toBeRemain).ToList();

                if (toBeRemain.Count > 0)
                {
                    // Compared ignoring case, as above, so a kept row is not added again.
                    toBeAdded = toBeAdded.Where(guid => toBeRemain.Any(y => guid.Equals(y.UserProfile_Id, System.StringComparison.OrdinalIgnoreCase)) == false).ToList();

                    
                }

                if (toBeRemoved.Count > 0)
                {
                    _unitOfWork.Repository.RemoveRange(toBeRemoved);
                    result = true;
                }
            }

            // With no stored rows, toBeAdded is still the caller's own list, so each selected id
            // becomes a row. An empty selection with no stored rows changes nothing.
            if (toBeAdded.Count > 0)
            {
                List<LookupPDPRepresentatives> list = new List<LookupPDPRepresentatives>();
                foreach (string guid in toBeAdded)
                {
                    list.Add(new LookupPDPRepresentatives
                    {
                        Id=string.Empty,
                        UserProfile_Id = guid, 
                        AssessmentSchedule_Id = assessmentScheduleId, 
                        AssessmentPlan_Id = assessmentPlanId
                    });
                }
                _unitOfWork.Repository.AddRange(list);
                result = true;
            }
           
            return result;

        }
    }
}
