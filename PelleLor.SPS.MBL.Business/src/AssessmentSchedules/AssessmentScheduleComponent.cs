using System;
using System.Collections.Generic;
using PelleLor.SPS.MBL.Business.TORTELIOObservers;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Repository.UnitOfWork;
using PelleLor.SPS.MBL.XamarinFramework.Exceptions;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;

namespace PelleLor.SPS.MBL.Business.AssessmentSchedules
{
    /// <summary>
    /// Reads and saves a schedule with its plan details and TORTELIO observers. It must not build
    /// the location, criteria, sampling or maintenance-list components, which build this one.
    /// </summary>
    public class AssessmentScheduleComponent : IAssessmentScheduleComponent
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly IMRTCObserverComponent _tortelioObserverComponent;

        public AssessmentScheduleComponent(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
            _tortelioObserverComponent = new TORTELIOObserverComponent(unitOfWork);
        }

        /// <summary>
        /// Null for an unknown id; otherwise a detached copy, so the caller can edit it outside a
        /// transaction, with its plan and observers filled in.
        /// </summary>
        public AssessmentSchedule GetAssessmentScheduleById(string id)
        {
            var assessmentSchedule = _unitOfWork.Repository.FindBy<AssessmentSchedule>(x => x.Id.Equals(id, StringComparison.OrdinalIgnoreCase));
            if (assessmentSchedule == null) return null;

            var result = assessmentSchedule.CopyFromRealm();
            result.AssessmentPlan = _unitOfWork.Repository.FindBy<AssessmentPlan>(x => x.Id.Equals(result.AssessmentPlan_Id, StringComparison.OrdinalIgnoreCase)).CopyFromRealm();
            result.Observers = _unitOfWork.Repository.Get<TORTELIOObserver>(x => x.AssessmentSchedule_Id.Equals(result.Id, StringComparison.OrdinalIgnoreCase));

            return result;
        }

        /// <summary>
        /// Saves the PDP representatives, the plan's TSS reading and physical work percentage, and
        /// replaces the schedule's observers with the notifiers picked in ListObserverGuid.
        /// </summary>
        public void UpdateAssessmentSchedule(AssessmentSchedule assessmentSchedule)
        {
            if (assessmentSchedule == null)
            {
                throw new ArgumentNullException("assessmentSchedule", "assessmentSchedule must not be null.");
            }

            using (_unitOfWork.DbTransaction)
            {
                var oAssessmentSchedule = _unitOfWork.Repository.FindBy<AssessmentSchedule>(x => x.Id.Equals(assessmentSchedule.Id, StringComparison.OrdinalIgnoreCase));
                if (oAssessmentSchedule == null)
                {
                    throw new RecordNotFoundException(string.Format("Assessment Schedule with Id {0} is not found.", assessmentSchedule.Id));
                }

                oAssessmentSchedule.PDPRepresentatives = assessmentSchedule.PDPRepresentatives;

                var plan = _unitOfWork.Repository.FindBy<AssessmentPlan>(x => x.Id.Equals(oAssessmentSchedule.AssessmentPlan_Id, StringComparison.OrdinalIgnoreCase));
                if (plan != null && assessmentSchedule.AssessmentPlan != null)
                {
                    plan.TSSReading = assessmentSchedule.AssessmentPlan.TSSReading;
                    plan.TSSReadingType = assessmentSchedule.AssessmentPlan.TSSReadingType;
                    plan.PhysicalWorkPercentage = assessmentSchedule.AssessmentPlan.PhysicalWorkPercentage;
                }

                var observers = _tortelioObserverComponent.GetTORTELIOObserverByIdComparison(assessmentSchedule.ListObserverGuid ?? new List<string>());
                observers.ForEach(x =>
                {
                    x.AssessmentPlan_Id = oAssessmentSchedule.AssessmentPlan_Id;
                    x.AssessmentSchedule_Id = oAssessmentSchedule.Id;
                });

                _unitOfWork.Repository.Remove<TORTELIOObserver>(x => x.AssessmentSchedule_Id.Equals(oAssessmentSchedule.Id, StringComparison.OrdinalIgnoreCase));
                _unitOfWork.Repository.AddRange(observers);
                _unitOfWork.Commit();
            }
        }
    }
}
