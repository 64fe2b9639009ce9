/*
 * Owns one Realm session. The constructor publishes the user id, schema version and opened realm
 * on InitializationObject, and only then builds the repositories, which read those static values.
 * Reading DbTransaction starts a write transaction when none is open. Commit stamps
 * LastModifiedDate on the current plan's schedules and then commits that transaction, and Dispose
 * closes the realm.
 */
using System;
using PelleLor.SPS.MBL.Repository.Entities.Extra;
using PelleLor.SPS.MBL.Repository.Migration;
using PelleLor.SPS.MBL.Repository.RealmExtension;
using PelleLor.SPS.MBL.Repository.Repositories;
using PelleLor.SPS.MBL.Repository.Repositories.AssessmentPlans;
using PelleLor.SPS.MBL.Repository.Repositories.MaintenanceLists;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using Realms;

namespace PelleLor.SPS.MBL.Repository.UnitOfWork
{
    public class UnitOfWork : IUnitOfWork
    {
        private Realm _context;
        private readonly IRepository _repository;
        private readonly IAssessmentPlanRepository _assessmentPlanRepository;
        private readonly IMaintenanceListRepository _maintenanceListRepository;
        private Transaction _dbTransaction;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="userId">UserID for logging purpose.</param>
        /// <param name="schemaVersion">Current schema.</param>
        public UnitOfWork(string userId, ulong schemaVersion)
        {
            // These must be set before the repositories below are constructed, because Repository
            // reads them in its constructor.
            InitializationObject.UserId = userId;
            InitializationObject.SchemaVersion = schemaVersion;

            // A schemaVersion higher than the stored one makes Realm call RealmMigration.Migration
            // while opening the file at DbPath.
            var config = new RealmConfiguration(InitializationObject.DbPath) {
                SchemaVersion = InitializationObject.SchemaVersion,
                MigrationCallback = (migration, oldSchemaVersion) => {
                                        RealmMigration.Migration(migration, oldSchemaVersion);
                                    }
            };
            _context = RealmLoader.GetInstance(config);

            // Published before the repositories are created so that they capture this realm.
            InitializationObject.Context = Context;

            _repository = new Repositories.Repository();
            _assessmentPlanRepository = new AssessmentPlanRepository();
            _maintenanceListRepository = new Repositories.MaintenanceListRepository();
        }


        public Transaction DbTransaction
        {
            get {
                // The first read begins a transaction, and later reads during the same write
                // return the stored one. After Commit, the next read begins a new one. If a
                // transaction was begun elsewhere, the stored field is returned, which may be
                // null.
                if (Context.IsInTransaction == false){
                    _dbTransaction = Context.BeginWrite();
                }
                return _dbTransaction;
            }
        }


        public Realm Context
        {
            get { return _context; }
        }

        public IRepository Repository
        {
            get { return _repository; }
        }

        public IAssessmentPlanRepository AssessmentPlanRepository
        {
            get { return _assessmentPlanRepository; }
        }

        public IMaintenanceListRepository MaintenanceListRepository
        {
            get { return _maintenanceListRepository; }
        }




        /// <summary>
        /// Id of the plan whose schedules Commit stamps; a null or blank value skips stamping.
        /// </summary>
        public string CurrentAssessmentPlanId { get; set; }


        public void Commit()
        {
            // To update the last modified date of the assessment plan versus the last assessment in its schedules.
            if (_dbTransaction != null && _context.IsInTransaction) {
                // Stamping runs inside the still-open transaction, so the new dates are saved by
                // the same commit.
                UpdateAssessmentLastModifiedDate();
                
                _dbTransaction.Commit();
            }
        }


        // Dispose Method.
        public void Dispose()
        {
            if (_context != null) {
                _context.Dispose();
            }
        }




        // PRIVATE METHODS.
        private void UpdateAssessmentLastModifiedDate()
        {
            if (string.IsNullOrWhiteSpace(CurrentAssessmentPlanId) == false){
                // Every schedule whose plan id matches, ignoring case, is stamped.
                foreach (var assessmentPlanSchedule in Repository.Get<Entities.AssessmentSchedule>(x => x.AssessmentPlan_Id.Equals(CurrentAssessmentPlanId, StringComparison.OrdinalIgnoreCase))) {
                    // UtcNow is read once per schedule, so stamps within one loop can differ
                    // slightly.
                    assessmentPlanSchedule.LastModifiedDate = DateTime.UtcNow;
                }
            }
        }
    }
}
