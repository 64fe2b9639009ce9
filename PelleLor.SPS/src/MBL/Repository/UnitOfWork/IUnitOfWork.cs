/*
 * Bundles one Realm Context, its DbTransaction and the repositories working over it, with Commit
 * and Dispose to end the unit. CurrentAssessmentPlanId is settable state that callers share
 * through it.
 */
using PelleLor.SPS.MBL.Repository.Repositories.AssessmentPlans;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using Realms;
using PelleLor.SPS.MBL.Repository.Repositories.MaintenanceLists;

namespace PelleLor.SPS.MBL.Repository.UnitOfWork
{
    public interface IUnitOfWork 
    {
        string CurrentAssessmentPlanId { get; set; }

        /// <summary>
        /// A Realm Transaction that is disposed without being committed rolls its changes back.
        /// </summary>
        Transaction DbTransaction { get; }

        IRepository Repository { get; }
        IAssessmentPlanRepository AssessmentPlanRepository { get; }

        IMaintenanceListRepository MaintenanceListRepository { get; }

        Realm Context { get; }

        void Commit();
        /// <summary>
        /// The interface does not extend IDisposable, so a using statement cannot be applied to
        /// IUnitOfWork and Dispose must be called explicitly.
        /// </summary>
        void Dispose();
    }
}
