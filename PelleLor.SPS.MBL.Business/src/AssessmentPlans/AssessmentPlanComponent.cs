/*
 * Manages assessment plans and the tree of records under them: creating a plan with one pending
 * schedule, reading it with its nested schedules, locations, criteria, samplings and clauses,
 * deleting that whole tree, listing and paging a user's plans, and changing a plan's status.
 * LoadAssessmentDetails is the shared step: it fills each level's collection by querying the child
 * table for rows whose parent id matches, and both detailed reads and deletion depend on it
 * running first. Most writes run inside a using on _unitOfWork.DbTransaction and end with Commit,
 * while UpdateAssessmentPlan uses Context.Write instead. Detailed reads pass their result through
 * CopyFromRealm before returning it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Repository.Repositories.AssessmentPlans;
using PelleLor.SPS.MBL.Repository.UnitOfWork;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using PelleLor.SPS.MBL.XamarinFramework.Enums;

namespace PelleLor.SPS.MBL.Business.AssessmentPlans
{
    public class AssessmentPlanComponent : IAssessmentPlanComponent
    {
        /// <summary>
        /// Every method goes through this one unit of work, using both its generic Repository and
        /// its AssessmentPlanRepository.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;

        public AssessmentPlanComponent(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// The schedule takes plan.Id as it stands after AddRange, so the plan must carry its Id by
        /// then or the schedule links to no plan; the returned id is that same value.
        /// </summary>
        public string CreateAssessmentPlan(AssessmentPlan plan)
        {
            using (_unitOfWork.DbTransaction)
            {
                _unitOfWork.Repository.AddRange(new List<AssessmentPlan> { plan });

                var schedule = new AssessmentSchedule
                {
                    AssessmentPlan_Id = plan.Id,
                    Status = (int) AssessmentScheduleStatus.Pending,
                };

                // The plan, its Pending schedule and the plan update are saved together by the
                // single Commit at the end.
                _unitOfWork.Repository.Add(schedule);
                _unitOfWork.Repository.Update(plan);
                _unitOfWork.Commit();
            }

            return plan.Id;
        }

        public void DeleteAssessmentPlan(string id)
        {
            // The image folder is resolved before the transaction opens, since each clause image's
            // MobileImagePath is relative to it.
            var imageStoragePath = FileHelper.GetFileStoragePath(FileStoragePath.Images);

            using (_unitOfWork.DbTransaction)
            {
                var plan = _unitOfWork.Repository.FindBy<AssessmentPlan>(id);
                // The nested collections walked below are filled only by this call; the removal
                // order runs from the leaves up so no child is left pointing at a removed parent.
                LoadAssessmentDetails(plan);

                plan.AssessmentSchedule.ForEach(k =>
                {
                    k.AssessmentLocation.ForEach(x =>
                    {
                        x.AssessmentCriteria.ForEach(a =>
                        {
                            a.AssessmentSampling.ForEach(b =>
                            {
                                b.AssessmentClause.ForEach(c =>
                                {
                                    c.AssessmentClauseImage.ForEach(d =>
                                    {
                                        // Image files are removed from disk as they are visited,
                                        // before Commit, so this file deletion sits outside the
                                        // database transaction.
                                        FileHelper.DeleteFile(Path.Combine(imageStoragePath, d.MobileImagePath));
                                        _unitOfWork.Repository.Remove(d);
                                    });
                                    _unitOfWork.Repository.RemoveRange<AssessmentClauseVisualInspection>(c.VisualInspections);
                                    _unitOfWork.Repository.RemoveRange<AssessmentClauseReference>(c.References);

                                    _unitOfWork.Repository.Remove(c);
                                });

                                _unitOfWork.Repository.Remove(b);
                            });

                            _unitOfWork.Repository.Remove(a);
                        });

                        _unitOfWork.Repository.Remove(x);
                    });

                    // Observers are removed with their schedule, after every location under it,
                    // and the plan itself goes last before one Commit.
                    _unitOfWork.Repository.RemoveRange(k.Observers);
                    _unitOfWork.Repository.Remove(k);
                });

                _unitOfWork.Repository.Remove(plan);
                _unitOfWork.Commit();
            }
        }


        /// <summary>
        /// Issues one schedule query per plan, then keeps plans having any schedule whose
        /// UserProfile_Id equals userId ignoring case; for example two matching plans dated in
        /// March and January come out March first, and plans with equal DateFrom are ordered by
        /// InternalReferenceNo ascending.
        /// </summary>
        public List<AssessmentPlan> GetListAssessmentPlanByUserId(string userId)
        {
            var plans = _unitOfWork.Repository.GetAll<AssessmentPlan>().ToList();

            plans.ForEach(x =>
            {
                x.AssessmentSchedule = _unitOfWork.Repository.Get<AssessmentSchedule>(y => y.AssessmentPlan_Id.Equals(x.Id, StringComparison.OrdinalIgnoreCase));
            });

            return plans.Where(x => x.AssessmentSchedule.Any(y => string.Equals(y.UserProfile_Id, userId, StringComparison.OrdinalIgnoreCase))).OrderByDescending(x => x.DateFrom).ThenBy(x => x.InternalReferenceNo).ToList();
        }

        public AssessmentPlan GetAssessmentPlanById(string id)
        {
            // Matches the id ignoring case and returns only the plan's own fields, with none of
            // the nested collections filled here.
            return _unitOfWork.AssessmentPlanRepository.FindBy(x => x.Id.Equals(id, StringComparison.OrdinalIgnoreCase)).CopyFromRealm();
        }

        public AssessmentPlan GetAssessmentPlanDetailsById(string id)
        {
            // The plan is found by exact id before the transaction opens; only the loading of its
            // details runs inside it.
            var plan = _unitOfWork.Repository.FindBy<AssessmentPlan>(id);

            try
            {
                using (_unitOfWork.DbTransaction)
                {
                    LoadAssessmentDetails(plan);
                }
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged, so callers see the same failure as without
                // this block.
                throw;
            }

            return plan.CopyFromRealm();
        }

        public void UpdateAssessmentPlan(AssessmentPlan plan)
        {
            // Writes through Context.Write instead of DbTransaction and Commit, so the change is
            // saved when the write block ends.
            _unitOfWork.Context.Write(() => { _unitOfWork.Repository.Update(plan); });
        }

        /// <summary>
        /// The schedule lookup compares ids with plain Equals, which is ordinal and case-sensitive,
        /// while every level below ignores case; the schedule list and Observers are used without a
        /// null check.
        /// </summary>
        private void LoadAssessmentDetails(AssessmentPlan plan)
        {
            plan.AssessmentSchedule = _unitOfWork.Repository.Get<AssessmentSchedule>(z => z.AssessmentPlan_Id.Equals(plan.Id));
            plan.AssessmentSchedule.ForEach(k =>
            {
                k.Observers = _unitOfWork.Repository.Get<TORTELIOObserver>(x => x.AssessmentSchedule_Id.Equals(k.Id, StringComparison.OrdinalIgnoreCase));
                k.AssessmentLocation = _unitOfWork.Repository.Get<AssessmentLocation>(x => x.AssessmentSchedule_Id.Equals(k.Id, StringComparison.OrdinalIgnoreCase));
                // Deeper queries are skipped when a level is null or empty, so a schedule with no
                // locations costs no criteria, sampling or clause queries.
                if (k.AssessmentLocation != null && k.AssessmentLocation.Count() > 0)
                {
                    k.AssessmentLocation.ForEach(x =>
                    {
                        x.AssessmentCriteria = _unitOfWork.Repository.Get<AssessmentCriteria>(p => p.AssessmentLocation_Id.Equals(x.Id, StringComparison.OrdinalIgnoreCase));
                        if (x.AssessmentCriteria != null && x.AssessmentCriteria.Count() > 0)
                        {
                            x.AssessmentCriteria.ForEach(a =>
                            {
                                a.AssessmentSampling = _unitOfWork.Repository.Get<AssessmentSampling>(p => p.AssessmentCriteria_Id.Equals(a.Id, StringComparison.OrdinalIgnoreCase));
                                if (a.AssessmentSampling != null && a.AssessmentSampling.Count() > 0)
                                {
                                    a.AssessmentSampling.ForEach(b =>
                                    {
                                        b.AssessmentClause = _unitOfWork.Repository.Get<AssessmentClause>(p => p.AssessmentSampling_Id.Equals(b.Id, StringComparison.OrdinalIgnoreCase));
                                        if (b.AssessmentClause != null && b.AssessmentClause.Count() > 0)
                                        {
                                            b.AssessmentClause.ForEach(c =>
                                            {
                                                // Each clause receives three collections, images,
                                                // visual inspections and references, matched on
                                                // AssessmentClause_Id and AssessmentClause_id as the
                                                // entities name them.
                                                c.AssessmentClauseImage =
                                                    _unitOfWork.Repository.Get<AssessmentClauseImage>(
                                                        p => p.AssessmentClause_Id.Equals(c.Id, StringComparison.OrdinalIgnoreCase));

                                                c.VisualInspections =
                                                    _unitOfWork.Repository.Get<AssessmentClauseVisualInspection>(
                                                        p => p.AssessmentClause_id.Equals(c.Id, StringComparison.OrdinalIgnoreCase));

                                                c.References =
                                                    _unitOfWork.Repository.Get<AssessmentClauseReference>(
                                                        p => p.AssessmentClause_id.Equals(c.Id, StringComparison.OrdinalIgnoreCase));
                                            });
                                        }
                                    });
                                }
                            });
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Builds the user's whole sorted list in memory first and hands it to GetPagedResult, so
        /// the page reflects the order from GetListAssessmentPlanByUserId.
        /// </summary>
        public PagingHelper<AssessmentPlan> GetMyPendingTask(int currentPage, int pageSize, string userId)
        {
            var result = GetListAssessmentPlanByUserId(userId).AsQueryable();

            return PagingHelper<AssessmentPlan>.GetPagedResult(result,currentPage,pageSize);

        }

        public List<AssessmentPlan> GetAllPendingUploadAssessments()
        {
            var result = new List<AssessmentPlan>();

            try
            {
                // Selects only plans in PendingUpload status; when none match the method returns
                // an empty list rather than null.
                var pending  = _unitOfWork.Repository.Get<AssessmentPlan>(x => x.Status == (int)AssessmentPlanStatus.PendingUpload);

                if (pending != null && pending.Count() > 0)
                {
                    foreach (var plan in pending)
                    {
                        // Each plan is loaded in its own transaction scope and copied before the
                        // next one starts.
                        using (_unitOfWork.DbTransaction)
                        {
                            LoadAssessmentDetails(plan);

                            result.Add(plan.CopyFromRealm());
                        }
                    }
                }

            }
            catch (Exception)
            {
                // A failure is passed on, so the caller never takes a partial list as complete.
                throw;
            }

            return result;
        }

        /// <summary>
        /// The status change is made on the object found inside the transaction and saved by
        /// Commit; the id match ignores case.
        /// </summary>
        public void UpdateAssessmentToPendingUpload(string assessmentPlanId)
        {
            using (_unitOfWork.DbTransaction)
            {
                var plan = _unitOfWork.AssessmentPlanRepository.FindBy(a => a.Id.Equals(assessmentPlanId, StringComparison.OrdinalIgnoreCase));
                plan.Status = (int) AssessmentPlanStatus.PendingUpload;

                _unitOfWork.Commit();
            }
        }

        public void UpdateAssessmentToRemoved(string assessmentPlanId)
        {
            using (_unitOfWork.DbTransaction)
            {
                var plan = _unitOfWork.AssessmentPlanRepository.FindBy(a => a.Id.Equals(assessmentPlanId, StringComparison.OrdinalIgnoreCase));
                plan.Status = (int)AssessmentPlanStatus.Removed;
                _unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Returns true only when a plan with this id, ignoring case, exists and its Status equals
        /// the given value exactly.
        /// </summary>
        public bool CheckIsAssessmentMatchStatus(string planId, int status)
        {
            return _unitOfWork.Repository.GetExists<AssessmentPlan>(x => x.Id.Equals(planId, StringComparison.OrdinalIgnoreCase) && x.Status == status);
        }

        /// <summary>
        /// Returns plans in either PendingAssessment or PendingUpload status, without loading their
        /// nested details.
        /// </summary>
        public List<AssessmentPlan> GetAllPendingAssessments()
        {
            return _unitOfWork.Repository.Get<AssessmentPlan>(x => x.Status == (int) AssessmentPlanStatus.PendingAssessment || x.Status == (int) AssessmentPlanStatus.PendingUpload);
        }
    }
}
