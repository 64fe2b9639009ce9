/*
 * Manages assessment locations through one shared unit of work. Creating a location looks up its
 * schedule and asks the maintenance list repository for the criteria of the schedule's plan and
 * assessment type. It then stores the location together with one New criteria row per result.
 * Completing a location and recalculating its status both check whether any criteria of the
 * location is still New, and deactivating a location loads its whole child tree and cancels it.
 * Writes happen inside the unit of work's DbTransaction and are persisted by Commit. Ids that are
 * null, empty or equal to the string form of Guid.Empty are rejected before lookup in most
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelleLor.SPS.MBL.Repository.UnitOfWork;
using PelleLor.SPS.MBL.XamarinFramework.Exceptions;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Business.AssessmentSchedules;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using PelleLor.SPS.MBL.XamarinFramework.Enums;

namespace PelleLor.SPS.MBL.Business.AssessmentLocations
{
    public class AssessmentLocationComponent : IAssessmentLocationComponent
    {
        private readonly IUnitOfWork _unitOfWork;
        /// <summary>
        /// Built in the constructor from the same unit of work, so schedule lookups and this
        /// component's writes go through one repository and transaction object.
        /// </summary>
        private readonly IAssessmentScheduleComponent _assessmentScheduleComponent;

        public AssessmentLocationComponent(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
            _assessmentScheduleComponent = new AssessmentScheduleComponent(unitOfWork);
        }

        /// <summary>
        /// Marks a location Completed, but only when none of its criteria is still New.
        /// </summary>
        public void CompleteAssessmentForLocation(string id)
        {
            // The transaction is entered before the id check, so an invalid id throws inside the
            // using block and the transaction is disposed without Commit.
            using (_unitOfWork.DbTransaction)
            {

                if (string.IsNullOrEmpty(id) || id.Equals(Guid.Empty.ToString()))
                {
                    throw new ArgumentNullException("id", "Location id must not be null or empty.");
                }

                var location = _unitOfWork.Repository.FindBy<AssessmentLocation>(x => x.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));

                // Completion is refused while any criteria of this location has status New. For
                // example, with four criteria of which one is still New, this throws and the
                // location status is left unchanged.
                if (_unitOfWork.Repository.GetExists<AssessmentCriteria>(x => x.AssessmentLocation_Id.Equals(location.Id, StringComparison.InvariantCultureIgnoreCase) && x.Status == (int)AssessmentCriteriaStatus.New))
                    throw new InvalidOperationException("Unable to complete assessment as there are criterias pending assessment.");

                location.Status = (int)AssessmentLocationStatus.Completed;
                // The status change on the loaded entity is only persisted by this Commit.
                _unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Returns the newly generated Id. Nothing is written if the schedule yields no criteria,
        /// because that check throws before the transaction opens.
        /// </summary>
        public string CreateAssessmentLocation(AssessmentLocation assessmentLocation)
        {
            if (assessmentLocation == null)
            {
                throw new ArgumentNullException("assessmentLocation", "assessmentLocation must not be null.");
            }

            var schedule = _assessmentScheduleComponent.GetAssessmentScheduleById(assessmentLocation.AssessmentSchedule_Id);

            // The plan's maintenance list instance and assessment type together select which
            // criteria the location will be assessed against.
            var criterias = _unitOfWork.MaintenanceListRepository.GetCriterias(schedule.AssessmentPlan.MaintenanceListInstance_Id, schedule.AssessmentPlan.AssessmentType_Id);

            // An empty criteria result stops creation with RecordNotFoundException, so a location
            // is never stored without criteria.
            if (criterias.Count() <= 0)
            {
                throw new RecordNotFoundException("No audit criteria(s) were found for selected assessment type.");
            }

            //Get spslocation
            var spsLocation = _unitOfWork.MaintenanceListRepository.FindSPSLocation(assessmentLocation.Location_Id);

            // Any Id supplied by the caller is overwritten. It must be set before the Select below
            // is enumerated, since each criteria copies this Id into AssessmentLocation_Id.
            assessmentLocation.Id = System.Guid.NewGuid().ToString();

            //New assessment criteria(s)  
            var assessmentCriteria = criterias.Select(c => new AssessmentCriteria()
                {
                    AssessmentLocation_Id = assessmentLocation.Id,
                    Criteria_Id = c.Id,
                    Criteria_IsDocumentReview = c.IsDocumentReview,
                    Criteria_Title = c.Title,
                    Criteria_Order = c.Order,
                    Status = (int)AssessmentCriteriaStatus.New,
                    AssessmentPlan_Id = schedule.AssessmentPlan_Id,
                }
            );
            
            // The schedule's plan id is stored on the location as well as on each criteria row.
            assessmentLocation.AssessmentPlan_Id = schedule.AssessmentPlan_Id;
            assessmentLocation.AssessmentCriteria = assessmentCriteria.ToList();
            // New locations start as Pending; UpdateLocationStatus and
            // CompleteAssessmentForLocation later move them to Completed.
            assessmentLocation.Status = (int)AssessmentLocationStatus.Pending;

            // Title and pier number are copied from the maintenance list location at creation
            // time, and UpdateAssessmentLocation refreshes them when the location changes.
            assessmentLocation.Location_Title = spsLocation.Title;
            assessmentLocation.Location_PierNo = spsLocation.PierNo;

            // Only the inserts run inside the transaction; the schedule, criteria and location
            // lookups happen before it opens.
            using (_unitOfWork.DbTransaction)
            {
                _unitOfWork.Repository.Add(assessmentLocation);
                _unitOfWork.Repository.AddRange(assessmentCriteria);
                _unitOfWork.Commit();
            }

            return assessmentLocation.Id;
        }

        /// <summary>
        /// Cancels a location and cascades to its criteria, samplings and clauses, and marks clause
        /// images Deleted, all in one transaction.
        /// </summary>
        public void DeactivateAssessmentLocation(string id)
        {
            using (_unitOfWork.DbTransaction)
            {
                if (string.IsNullOrEmpty(id) || id.Equals(Guid.Empty.ToString()))
                {
                    throw new ArgumentNullException("id", "id must not be null or empty.");
                }

                // Uses the key-based FindBy overload rather than a case-insensitive predicate as
                // the other lookups do.
                var assessmentLocation = _unitOfWork.Repository.FindBy<AssessmentLocation>(id);
                // Each level of children is loaded and attached before any status changes, so the
                // loops below see the whole tree: criteria, then samplings, then clauses, then
                // clause images.
                assessmentLocation.AssessmentCriteria = _unitOfWork.Repository.Get<AssessmentCriteria>(a => a.AssessmentLocation_Id.Equals(assessmentLocation.Id, StringComparison.InvariantCultureIgnoreCase));

                assessmentLocation.AssessmentCriteria.ForEach(a =>
                {
                    a.AssessmentSampling = _unitOfWork.Repository.Get<AssessmentSampling>(y => y.AssessmentCriteria_Id.Equals(a.Id, StringComparison.InvariantCultureIgnoreCase));

                    a.AssessmentSampling.ForEach(b =>
                    {
                        b.AssessmentClause = _unitOfWork.Repository.Get<AssessmentClause>(y => y.AssessmentSampling_Id.Equals(b.Id, StringComparison.InvariantCultureIgnoreCase));

                        b.AssessmentClause.ForEach(c =>
                        {
                            c.AssessmentClauseImage = _unitOfWork.Repository.Get<AssessmentClauseImage>(y => y.AssessmentClause_Id.Equals(c.Id, StringComparison.InvariantCultureIgnoreCase));
                        });
                    });
                });

                assessmentLocation.Status = (int)AssessmentLocationStatus.Cancelled;

                // Criteria, samplings and clauses are set to Cancelled and images to Deleted, so
                // the lists leave them out. The loops iterate over
                // ToList() copies.
                assessmentLocation.AssessmentCriteria.ToList().ForEach(a =>
                    {
                        a.Status = (int)AssessmentCriteriaStatus.Cancelled;
                        a.AssessmentSampling.ToList().ForEach(b =>
                        {
                            b.Status = (int)AssessmentSamplingStatus.Cancelled;
                            b.AssessmentClause.ToList().ForEach(c =>
                                {
                                    c.Status = (int)AssessmentClauseStatus.Cancelled;

                                    c.AssessmentClauseImage.ToList().ForEach(d => {
                                        d.Status = (int)AssessmentClauseImageStatus.Deleted;
                                    });
                                });
                        });
                    }
                );

                // The location and each criteria, sampling and clause are passed to Update one by
                // one, parent before children, and then saved together by a single Commit.
                _unitOfWork.Repository.Update(assessmentLocation);

                assessmentLocation.AssessmentCriteria.ForEach(x =>
                {
                    _unitOfWork.Repository.Update(x);

                    x.AssessmentSampling.ForEach(p =>
                    {
                        _unitOfWork.Repository.Update(p);

                        p.AssessmentClause.ForEach(z =>
                        {
                            _unitOfWork.Repository.Update(z);
                        });
                    });
                }
                );
                _unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Returns every location of the schedule regardless of status, including Cancelled ones.
        /// </summary>
        public IEnumerable<AssessmentLocation> GetAssessmentLocationBy(string assessmentScheduleId)
        {
            if (string.IsNullOrEmpty(assessmentScheduleId) || assessmentScheduleId.Equals(Guid.Empty.ToString()))
            {
                throw new ArgumentNullException("assessmentScheduleId", "assessmentScheduleId must not be empty.");
            }

            return _unitOfWork.Repository.Get<AssessmentLocation>(x => x.AssessmentSchedule_Id.Equals(assessmentScheduleId, StringComparison.InvariantCultureIgnoreCase));
        }

        public AssessmentLocation GetAssessmentLocationById(string id)
        {
            if (string.IsNullOrEmpty(id) || id.Equals(Guid.Empty.ToString()))
            {
                throw new ArgumentNullException("id", "id must not be empty.");
            }

            return _unitOfWork.Repository.FindBy<AssessmentLocation>(x => x.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Changes only the location reference, the copied title and pier number, and
        /// WPCRepresentative. Every other field on the argument is ignored.
        /// </summary>
        public void UpdateAssessmentLocation(AssessmentLocation assessmentLocation)
        {
            if (assessmentLocation == null)
            {
                throw new ArgumentNullException("assessmentLocation", "assessmentLocation must not be null.");
            }

            // Unlike the id checks elsewhere, this only rejects null or empty ids and has no
            // Guid.Empty comparison.
            if (string.IsNullOrEmpty(assessmentLocation.Id))
            {
                throw new ArgumentException("Unable to perform update for assessmentLocation with empty id.");
            }

            using (_unitOfWork.DbTransaction)
            {
                var oAssessmentLocation = _unitOfWork.Repository.FindBy<AssessmentLocation>(l => l.Id.Equals(assessmentLocation.Id, StringComparison.InvariantCultureIgnoreCase));

                // A missing record aborts the update before any field is copied.
                if (oAssessmentLocation == null)
                {
                    throw new RecordNotFoundException(String.Format("Assessment Location with Id {0} is not found", assessmentLocation.Id));
                }

                // The title and pier number are re-read for the new Location_Id, so the copied
                // fields stay in step with the location reference.
                var spsLocation = _unitOfWork.MaintenanceListRepository.FindSPSLocation(assessmentLocation.Location_Id);

                oAssessmentLocation.Location_Id = assessmentLocation.Location_Id;
                oAssessmentLocation.Location_Title = spsLocation.Title;
                oAssessmentLocation.Location_PierNo = spsLocation.PierNo;
                oAssessmentLocation.WPCRepresentative = assessmentLocation.WPCRepresentative;

                _unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Recalculates a location's status from its criteria. A Cancelled location is left as it
        /// is and nothing is committed; otherwise the status is Pending while any criteria is New
        /// and Completed when none is. For example, three criteria all past New give Completed.
        /// </summary>
        public void UpdateLocationStatus(string locationId)
        {
            using (_unitOfWork.DbTransaction)
            {
                var location = _unitOfWork.Repository.FindBy<AssessmentLocation>(locationId);

                if (location.Status != (int)AssessmentLocationStatus.Cancelled)
                {
                    // Matches criteria on the passed locationId rather than on the loaded entity's
                    // Id, with case ignored.
                    if (_unitOfWork.Repository.GetExists<AssessmentCriteria>(x => x.AssessmentLocation_Id.Equals(locationId, StringComparison.InvariantCultureIgnoreCase) && x.Status == (int)AssessmentCriteriaStatus.New))
                    {
                        location.Status = (int)AssessmentLocationStatus.Pending;
                    }
                    else
                    {
                        location.Status = (int)AssessmentLocationStatus.Completed;
                    }

                    _unitOfWork.Commit();
                }
            }
        }
    }
}
