namespace PelleLor.SPS.MBL.Business.AssessmentPlans
{
    using PelleLor.SPS.MBL.Repository.Entities;
    using PelleLor.SPS.MBL.XamarinFramework.Helpers;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Interface IAssessmentPlanComponent
    /// </summary>
    public interface IAssessmentPlanComponent
    {
        /// <summary>
        /// Gets the list assessment plan by user identifier.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns>List&lt;AssessmentPlan&gt;.</returns>
        List<AssessmentPlan> GetListAssessmentPlanByUserId(string userId);

        /// <summary>
        /// Creates the assessment plan.
        /// </summary>
        /// <param name="plan">The plan.</param>
        /// <returns>System.String.</returns>
        string CreateAssessmentPlan(AssessmentPlan plan);

        /// <summary>
        /// Deletes the assessment plan.
        /// </summary>
        /// <param name="id">The identifier.</param>
        void DeleteAssessmentPlan(string id);

        /// <summary>
        /// Updates the assessment plan.
        /// </summary>
        /// <param name="plan">The plan.</param>
        void UpdateAssessmentPlan(AssessmentPlan plan);

        /// <summary>
        /// Gets the assessment plan by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>AssessmentPlan.</returns>
        AssessmentPlan GetAssessmentPlanById(string id);

        /// <summary>
        /// Gets the assessment plan details by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>AssessmentPlan.</returns>
        AssessmentPlan GetAssessmentPlanDetailsById(string id);

        /// <summary>
        /// Gets my pending task.
        /// </summary>
        /// <param name="currentPage">The current page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="userId">The user identifier.</param>
        /// <returns>PagingHelper&lt;AssessmentPlan&gt;.</returns>
        PagingHelper<AssessmentPlan> GetMyPendingTask(int currentPage, int pageSize, string userId);

        /// <summary>
        /// Gets all pending upload assessment.
        /// </summary>
        /// <returns>List&lt;AssessmentPlan&gt;.</returns>
        List<AssessmentPlan> GetAllPendingUploadAssessments();

        /// <summary>
        /// Updates the assessment to pending upload.
        /// </summary>
        /// <param name="assessmentPlanId">The assessment plan identifier.</param>
        void UpdateAssessmentToPendingUpload(string assessmentPlanId);

        /// <summary>
        /// Updates the assessment plan to the removed state, in the same way that
        /// UpdateAssessmentToPendingUpload moves a plan to pending upload. The plan is found by its
        /// identifier, the same value that GetAssessmentPlanById and DeleteAssessmentPlan take.
        /// This is a separate member from DeleteAssessmentPlan, so callers choose between changing
        /// the plan's state and deleting it outright. The method returns nothing, so a caller gets
        /// no signal about whether a plan with that identifier existed or whether its state
        /// changed. Where that matters, the caller can afterwards call CheckIsAssessmentMatchStatus
        /// with the same plan identifier and the expected status value. It can also reload the plan
        /// through GetAssessmentPlanById before relying on the result.
        /// </summary>
        void UpdateAssessmentToRemoved(string assessmentPlanId);

        /// <summary>
        /// Checks the is assessment match status.
        /// </summary>
        /// <param name="planId">The plan identifier.</param>
        /// <param name="status">The status.</param>
        /// <returns>System.Boolean.</returns>
        bool CheckIsAssessmentMatchStatus(string planId, int status);

        /// <summary>
        /// Gets all pending assessments.
        /// </summary>
        /// <returns>List&lt;AssessmentPlan&gt;.</returns>
        List<AssessmentPlan> GetAllPendingAssessments();
    }
}
