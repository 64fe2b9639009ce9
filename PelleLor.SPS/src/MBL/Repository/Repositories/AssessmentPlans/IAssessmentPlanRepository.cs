using System;
using System.Linq.Expressions;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;

namespace PelleLor.SPS.MBL.Repository.Repositories.AssessmentPlans
{
    public interface IAssessmentPlanRepository : IRepository
    {
        /// <summary>
        /// Returns null when no plan matches the filter.
        /// </summary>
        AssessmentPlan FindBy(Expression<Func<AssessmentPlan, bool>> filter);
    }
}
