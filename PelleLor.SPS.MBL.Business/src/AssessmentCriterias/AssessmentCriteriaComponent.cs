/*
 * Reads and updates assessment criteria that belong to an assessment location, sharing one unit of
 * work with a location component this class builds for itself. Paged listing and single lookup
 * both fill each criteria's Percentage from the Yes and No answer totals of the clauses under its
 * samplings. Status changes follow two paths: a user toggle between Not Assessed and New, and a
 * recomputation from sampling states. The recomputation then asks the location component to update
 * the location before one commit, so criteria and location changes are saved together.
 */
using System;
using System.Linq;
using PelleLor.SPS.MBL.Business.AssessmentLocations;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Repository.UnitOfWork;
using PelleLor.SPS.MBL.XamarinFramework.Exceptions;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using PelleLor.SPS.MBL.XamarinFramework.Enums;

namespace PelleLor.SPS.MBL.Business.AssessmentCriterias
{
    public class AssessmentCriteriaComponent : IAssessmentCriteriaComponent
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly IAssessmentLocationComponent _assessmentLocationComponent;

        public AssessmentCriteriaComponent(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
            // The location component is built over this same unit of work, so its changes share
            // the transaction opened here.
            _assessmentLocationComponent = new AssessmentLocationComponent(_unitOfWork);
        }

        public PagingHelper<AssessmentCriteria> GetPagedCriterias(int currentPage, int pageSize, string assessmentLocationId)
        {
            // Cancelled criteria are left out; all other statuses are listed, ordered by
            // Criteria_Order before paging.
            var criteria = _unitOfWork.Repository.Get<AssessmentCriteria>(x => x.AssessmentLocation_Id.Equals(assessmentLocationId, StringComparison.OrdinalIgnoreCase) && x.Status != (int)AssessmentCriteriaStatus.Cancelled).OrderBy(x => x.Criteria_Order);
            
            // Percentage is computed for every matching criteria before paging, so the cost grows
            // with all criteria at the location, not with the page size.
            criteria.ForEach(
                y =>
                {
                    y.Percentage = CalculateCriteriaPercentage(y.Id);
                });

            // Paging is applied to the already ordered list, so page contents follow
            // Criteria_Order.
            return PagingHelper<AssessmentCriteria>.GetPagedResult(criteria.AsQueryable(), currentPage, pageSize);

        }

        public AssessmentCriteria GetAssessmentCriteriaId(string assessmentCriteriaId)
        {
            var assessmentCriteria = _unitOfWork.Repository.FindBy<AssessmentCriteria>(x => x.Id.Equals(assessmentCriteriaId, StringComparison.OrdinalIgnoreCase));
            // A missing id throws rather than returning null.
            if (assessmentCriteria == null) { throw new RecordNotFoundException(string.Format("Assessment criteria with id {0} is not found.", assessmentCriteriaId)); }

            assessmentCriteria.Percentage = CalculateCriteriaPercentage(assessmentCriteriaId);

            // Percentage is set before CopyFromRealm, so the returned copy carries the computed
            // value.
            return assessmentCriteria.CopyFromRealm();
        }

        /// <summary>
        /// Toggles between Not Assessed and New. New or Completed becomes Not Assessed; Not
        /// Assessed becomes New. Any other status is returned unchanged without a commit.
        /// </summary>
        public int UpdateAssessmentCriteriaStatus(string id)
        {
            // A blank id is rejected before any transaction is opened.
            if (string.IsNullOrWhiteSpace(id)) { throw new ArgumentNullException("id", "id must not be empty."); }

            using (_unitOfWork.DbTransaction)
            {
                var assessmentCriteria = _unitOfWork.Repository.FindBy<AssessmentCriteria>(id);
                if (assessmentCriteria == null) { throw new RecordNotFoundException(string.Format("Assessment criteria with id {0} is not found.", id)); }

                if (assessmentCriteria.Status.MatchAny((int)AssessmentCriteriaStatus.New, (int)AssessmentCriteriaStatus.Completed))
                {
                    // A criteria cannot be set Not Assessed while any sampling under it is Pending
                    // or Completed.
                    var hasSampling = _unitOfWork.Repository.GetExists<AssessmentSampling>(x => x.AssessmentCriteria_Id.Equals(id, StringComparison.OrdinalIgnoreCase) && (x.Status == (int)AssessmentSamplingStatus.Pending || x.Status == (int)AssessmentSamplingStatus.Completed));
                    // Throwing inside the using block disposes the transaction without a commit,
                    // so the status stays as it was.
                    if (hasSampling)
                    {
                        throw new InvalidOperationException("Unable to set criteria as Not Assessed as you had created sampling under this criteria.");
                    }

                    assessmentCriteria.Status = (int)AssessmentCriteriaStatus.NotAssessed;
                    _unitOfWork.Commit();
                }
                else if (assessmentCriteria.Status == (int) AssessmentCriteriaStatus.NotAssessed)
                {
                    // Reopening a criteria also moves its location back to Pending, when the
                    // location is found, in the same commit.
                    assessmentCriteria.Status = (int) AssessmentCriteriaStatus.New;

                    //update back the location status
                    var assessmentLocation = _unitOfWork.Repository.FindBy<AssessmentLocation>(assessmentCriteria.AssessmentLocation_Id);
                    if (assessmentLocation != null)
                    {
                        assessmentLocation.Status = (int) AssessmentLocationStatus.Pending;
                    }
                    _unitOfWork.Commit();
                }

                // Returns the new status, or the unchanged one when neither branch applied.
                return assessmentCriteria.Status;
            }
        }

        /// <summary>
        /// Share of Yes answers over all Yes and No answers across non-cancelled clauses of every
        /// sampling under the criteria, as a fraction from 0 to 1. Example: Yes sums to 6 and No to
        /// 2, giving 6 / 8 = 0.75.
        /// </summary>
        private decimal CalculateCriteriaPercentage(string assessmentCriteriaId)
        {
            var percentage = 0.0m;
            // Samplings of every status count here, since no status filter is applied.
            var listSamplingId = _unitOfWork.Repository.Get<AssessmentSampling>(x => x.AssessmentCriteria_Id.Equals(assessmentCriteriaId, StringComparison.OrdinalIgnoreCase)).Select(x => x.Id).ToList();

            if (listSamplingId != null && listSamplingId.Count > 0)
            {
                // All non-cancelled clauses are loaded first and then matched in memory against
                // the sampling ids, case-insensitively.
                var listAuditClauses = _unitOfWork.Repository.Get<AssessmentClause>(x => x.Status != (int) AssessmentClauseStatus.Cancelled).Where(x => listSamplingId.Any(sampling => sampling.Equals(x.AssessmentSampling_Id, StringComparison.OrdinalIgnoreCase))).ToList();
                if (listAuditClauses != null && listAuditClauses.Count > 0)
                {
                    var sumAuditActionYes = Convert.ToDecimal(listAuditClauses.Sum(c => c.AuditActionYes));
                    var sumAuditActionNo = Convert.ToDecimal(listAuditClauses.Sum(c => c.AuditActionNo));
                    var totalSum = sumAuditActionYes + sumAuditActionNo;

                    // When every clause has zero Yes and zero No answers, totalSum is 0 and the
                    // result is 0 instead of a division by zero.
                    percentage = totalSum > 0 ? sumAuditActionYes/totalSum : Decimal.Zero;
                }
            }

            return percentage;
        }

        /// <summary>
        /// Recomputes status from samplings: New while any sampling is Pending, otherwise Completed.
        /// Not Assessed and Cancelled criteria are left alone.
        /// </summary>
        public void UpdateCriteriaStatus(string criteriaId)
        {
            using (_unitOfWork.DbTransaction)
            {
                var criteria = _unitOfWork.Repository.FindBy<AssessmentCriteria>(criteriaId);
                if (criteria == null) { throw new RecordNotFoundException(string.Format("Assessment criteria with id {0} is not found.", criteriaId)); }

                if (!criteria.Status.MatchAny((int)AssessmentCriteriaStatus.NotAssessed, (int)AssessmentCriteriaStatus.Cancelled))
                {
                    var hasPendingSampling = _unitOfWork.Repository.GetExists<AssessmentSampling>(x => x.AssessmentCriteria_Id.Equals(criteriaId, StringComparison.OrdinalIgnoreCase) && x.Status == (int)AssessmentSamplingStatus.Pending);

                    // Example: one sampling Pending and another Completed gives New; all
                    // Completed, or no samplings at all, gives Completed.
                    if (hasPendingSampling)
                    {
                        criteria.Status = (int)AssessmentCriteriaStatus.New;
                    }
                    else
                    {
                        criteria.Status = (int)AssessmentCriteriaStatus.Completed;
                    }
                        
                    // The location update runs before Commit, so the criteria status and location
                    // status are written in the same commit.
                    _assessmentLocationComponent.UpdateLocationStatus(criteria.AssessmentLocation_Id);
                    _unitOfWork.Commit();
                }
            }
        }
    }
}
