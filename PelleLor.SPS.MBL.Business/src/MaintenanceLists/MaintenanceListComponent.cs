/*
 * Supplies list data for maintenance screens: all user profiles, a fixed pair of TSS reading
 * units, and the locations that can be picked within an assessment schedule. The location filter
 * loads the schedule through an assessment schedule component that shares this unit of work. It
 * then takes the locations of the plan's maintenance list instance and work package. From those it
 * drops any location already used by a not-completed assessment location of the schedule. The
 * current location is added back from its own assessment location record, so the caller's present
 * choice stays selectable.
 */
using System.Collections.Generic;
using System.Linq;
using PelleLor.SPS.MBL.Repository.UnitOfWork;
using PelleLor.SPS.MBL.XamarinFramework.Entities.Extra;
using PelleLor.SPS.MBL.Business.AssessmentSchedules;
using PelleLor.SPS.MBL.XamarinFramework.Exceptions;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.Repository.Entities.Maintenance;
using PelleLor.SPS.MBL.XamarinFramework.Enums;

namespace PelleLor.SPS.MBL.Business.MaintenanceLists
{
    public class MaintenanceListComponent : IMaintenanceListComponent
    {
        private IUnitOfWork _unitOfWork;
        private IAssessmentScheduleComponent _assessmentScheduleComponent;
        public MaintenanceListComponent(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
            // Built here rather than passed in, so both components work on the same unit of work.
            _assessmentScheduleComponent = new AssessmentScheduleComponent(_unitOfWork);
        }
        public IEnumerable<UserProfile> GetAllUsers()
        {
            return _unitOfWork.Repository.GetAll<UserProfile>();
        }
        /// <summary>
        /// Text and Value carry the same unit string, and a new list is built on every call.
        /// </summary>
        public IEnumerable<DropDownListItem> GetTSSReadingTypeDDL()
        {
            List<DropDownListItem> dListItem = new List<DropDownListItem>();
            dListItem.Add(new DropDownListItem { Text = "mg/L", Value = "mg/L" });
            dListItem.Add(new DropDownListItem { Text = "NTU", Value = "NTU" });
            return dListItem;
        }
        public IEnumerable<SPSLocation> GetFilteredLocation(string assessmentScheduleId, string currentLocationId)
        {
            List<SPSLocation> result = new List<SPSLocation>();
            AssessmentSchedule aSchedule = _assessmentScheduleComponent.GetAssessmentScheduleById(assessmentScheduleId);
            // A missing schedule is an error, not an empty result.
            if (aSchedule == null)
            {
                throw new RecordNotFoundException(string.Format("Assessment Schedule with Id {0} is not found.", assessmentScheduleId));
            }
            // The schedule's AssessmentPlan is dereferenced, so it must come loaded with the
            // schedule. The instance id is compared exactly, the work package ignoring case, and
            // the current location is left out by exact id.
            List<SPSLocation> allLocations = _unitOfWork.Repository.Get<SPSLocation>(x => x.MaintenanceListInstance_Id == aSchedule.AssessmentPlan.MaintenanceListInstance_Id && x.WorkPackage_Id.Equals(aSchedule.AssessmentPlan.WorkPackage_MaintenanceListId, System.StringComparison.OrdinalIgnoreCase) && x.Id != currentLocationId);

            IEnumerable<AssessmentLocation> notCompletedLocations = _unitOfWork.Repository.Get<AssessmentLocation>(x => x.AssessmentSchedule_Id.Equals(assessmentScheduleId, System.StringComparison.OrdinalIgnoreCase) && x.Status != (int)AssessmentLocationStatus.Completed);

            IEnumerable<string> listSelectedALocationId = notCompletedLocations.Select(x=>x.Location_Id);

            // Example: candidates L1, L2, L3 (current L4 already left out); not-completed rows
            // exist for L2 and L4, so the result is L1, L3, and then L4 is appended below.
            // Location ids here are compared case-sensitively.
            result = allLocations.Where(x => listSelectedALocationId.Any(y => y == x.Id) == false).ToList(); 

            // SingleOrDefault throws if two not-completed rows share the current location id. If
            // the current location has no such row, it is not in the result at all. The appended
            // entry carries only Id and Title.
            AssessmentLocation current = notCompletedLocations.SingleOrDefault(x => x.Location_Id == currentLocationId);
            if (current != null)
            {
                result.Add(new SPSLocation { Id = current.Location_Id, Title = current.Location_Title });
            }
            return result;
        }

    }
}
