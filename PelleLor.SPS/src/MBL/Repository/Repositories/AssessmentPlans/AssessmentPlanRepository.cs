using System;
using System.Linq.Expressions;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using Realms;

namespace PelleLor.SPS.MBL.Repository.Repositories.AssessmentPlans
{
    /// <summary>
    /// Reuses the generic operations, with the same shared context and user id.
    /// </summary>
    public class AssessmentPlanRepository : Repository, IAssessmentPlanRepository
    {
        // Constructor.
        public AssessmentPlanRepository()
        {
        }

        // Plans only, so callers can pass an untyped lambda; returns null when none match.
        public AssessmentPlan FindBy(Expression<Func<AssessmentPlan, bool>> filter)
        {
            return FindBy<AssessmentPlan>(filter);
        }
    }
}
