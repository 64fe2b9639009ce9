using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PelleLor.SPS.MBL.Business.AssessmentClauses;
using PelleLor.SPS.MBL.Business.AssessmentCriterias;
using PelleLor.SPS.MBL.Business.AssessmentLocations;
using PelleLor.SPS.MBL.Business.AssessmentPlans;
using PelleLor.SPS.MBL.Business.AssessmentSamplings;
using PelleLor.SPS.MBL.Business.AssessmentSchedules;
using PelleLor.SPS.MBL.Business.EmailNotifiers;
using PelleLor.SPS.MBL.Business.SyncAssessments;
using PelleLor.SPS.MBL.Business.SyncMaintenanceLists;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Repository.Entities.Extra;
using PelleLor.SPS.MBL.Repository.UnitOfWork;
using PelleLor.SPS.Repository.Entities.Maintenance;
using Xunit;

namespace PelleLor.SPS.Tests
{
    /// <summary>002's components on the Realm stand-in, seeded by the two sync components from a server dictionary.</summary>
    public class BusinessTests : IDisposable
    {
        private const string PlanId = "plan-a", ScheduleId = "sched-a", UserId = "u1";
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "sps-business-" + Guid.NewGuid().ToString("N"));
        private readonly UnitOfWork _uow;

        public BusinessTests()
        {
            Directory.CreateDirectory(_folder);
            InitializationObject.DbPath = Path.Combine(_folder, "PelleLor.SPS.realm");
            _uow = new UnitOfWork(UserId, 3);
            new SyncMaintenanceListComponent(_uow).AddAssessmentMaintenanceLists(MaintenanceLists(), new List<string>()).Wait();
            new SyncAssessmentComponent(_uow).AddAssessments(Assessment("first", "N1"), new List<string>(), UserId).Wait();
        }

        public void Dispose()
        {
            _uow.Dispose();
            Directory.Delete(_folder, true);
        }

        private static string Json(params object[] rows) => JsonConvert.SerializeObject(rows);

        private static Dictionary<string, string> MaintenanceLists() => new Dictionary<string, string>
        {
            ["SPSLocation"] = Json(new { Id = "L1", WorkPackage_Id = "WP1", Title = "Pier 1", PierNo = "P1", MaintenanceListInstance_Id = "M1" }),
            ["Criteria"] = Json(new { Id = "C1", AssessmentType_Id = "T1", Title = "Housekeeping", Order = 1, MaintenanceListInstance_Id = "M1" },
                                new { Id = "C2", AssessmentType_Id = "T2", Title = "Other type", Order = 1, MaintenanceListInstance_Id = "M1" }),
            ["Clause"] = Json(new { Id = "K1", Criteria_Id = "C1", Title = "Clean deck", Order = 1, MaintenanceListInstance_Id = "M1" },
                              new { Id = "K2", Criteria_Id = "C1", Title = "Tidy store", Order = 2, MaintenanceListInstance_Id = "M1" }),
            ["VisualInspection"] = Json(new { Id = "V1", Clause_Id = "K1", Title = "Floor", MaintenanceListInstance_Id = "M1" }),
            ["Reference"] = "[]",
            ["UserProfile"] = Json(new { Id = UserId, FullName = "Ann Auditor" }),
            ["EmailNotifier"] = Json(new { Id = "N1", Name = "Obs A", Role = "TORTELIO Observer" }, new { Id = "N2", Name = "Obs B", Role = "TORTELIO Observer" },
                                     new { Id = "N3", Name = "Wpc A", Role = "WPC" }),
        };

        private static Dictionary<string, string> Assessment(string remarks, string notifierId) => new Dictionary<string, string>
        {
            ["AssessmentPlan"] = Json(new { Id = PlanId, Status = 2, Remarks = remarks, MaintenanceListInstance_Id = "M1", AssessmentType_Id = "T1", WorkPackage_MaintenanceListId = "WP1" }),
            ["AssessmentSchedule"] = Json(new { Id = ScheduleId, AssessmentPlan_Id = PlanId, UserProfile_Id = UserId }),
            ["TORTELIOObserver"] = Json(new { Id = "O" + notifierId, AssessmentPlan_Id = PlanId, AssessmentSchedule_Id = ScheduleId, EmailNotifier_Id = notifierId }),
            ["LookupPDPRepresentatives"] = "[]", ["AssessmentLocation"] = "[]", ["AssessmentCriteria"] = "[]", ["AssessmentSampling"] = "[]", ["AssessmentClause"] = "[]",
            ["AssessmentClauseVisualInspection"] = "[]", ["AssessmentClauseReference"] = "[]", ["AssessmentClauseImage"] = "[]", ["listSubmittedPlan"] = "[]",
        };

        private string NewLocation() =>
            new AssessmentLocationComponent(_uow).CreateAssessmentLocation(new AssessmentLocation { AssessmentSchedule_Id = ScheduleId, Location_Id = "L1" });

        private AssessmentCriteria CriteriaOf(string locationId) => _uow.Repository.Get<AssessmentCriteria>(x => x.AssessmentLocation_Id == locationId).Single();

        [Fact]
        public void NewLocationCopiesTheCriteriaOfItsPlansMaintenanceList()
        {
            var location = _uow.Repository.FindBy<AssessmentLocation>(NewLocation());

            Assert.Equal((1, "Pier 1", "P1", PlanId), (location.Status, location.Location_Title, location.Location_PierNo, location.AssessmentPlan_Id));
            var criteria = CriteriaOf(location.Id);
            Assert.Equal(("C1", "Housekeeping", 1, PlanId), (criteria.Criteria_Id, criteria.Criteria_Title, criteria.Status, criteria.AssessmentPlan_Id));
        }

        [Fact]
        public void AuditActionsAndFindingSetClauseStatusAndRollUp()
        {
            var locationId = NewLocation();
            var criteriaId = CriteriaOf(locationId).Id;
            var samplings = new AssessmentSamplingComponent(_uow);
            samplings.AddSampling(criteriaId, "Berth 2");
            var samplingId = samplings.GetAssessmentSamplingByCriteria(criteriaId).Single().Id;
            var clauses = new AssessmentClauseComponent(_uow);
            var listed = clauses.GetAssessmentClauseBySamplingId(samplingId);
            Assert.All(listed, x => Assert.Empty(x.AssessmentClauseImage));
            Assert.Equal("Floor", listed.Single(x => x.Clause_Id == "K1").VisualInspections.Single().VisualInspectionName);
            string yes = listed.Single(x => x.Clause_Id == "K1").Id, no = listed.Single(x => x.Clause_Id == "K2").Id;

            clauses.UpdateAssessmentClauseAuditAction(yes, 1);
            samplings.UpdateSamplingStatus(samplingId);
            clauses.UpdateAssessmentClauseAuditAction(no, 3);
            samplings.UpdateSamplingStatus(samplingId);
            Assert.Equal((1, 1, 1), (_uow.Repository.FindBy<AssessmentClause>(no).Status, _uow.Repository.FindBy<AssessmentSampling>(samplingId).Status,
                _uow.Repository.FindBy<AssessmentCriteria>(criteriaId).Status));

            clauses.UpdateFindingByAssessmentClauseId(no, "Debris by the bollard");
            samplings.UpdateSamplingStatus(samplingId);
            var clause = clauses.GetAssessmentClauseByClauseId(no.ToUpperInvariant());
            Assert.Equal((2, 1f, "Debris by the bollard"), (clause.Status, clause.AuditActionNo, clause.Findings));
            Assert.Equal((2, 2, 2), (_uow.Repository.FindBy<AssessmentSampling>(samplingId).Status, _uow.Repository.FindBy<AssessmentCriteria>(criteriaId).Status,
                _uow.Repository.FindBy<AssessmentLocation>(locationId).Status));
            Assert.Throws<InvalidOperationException>(() => clauses.UpdateAssessmentClauseAuditAction(yes, 5));
        }

        [Fact]
        public void NotAssessedAndReAssessToggleACriteria()
        {
            var locationId = NewLocation();
            var criteriaId = CriteriaOf(locationId).Id;
            var criterias = new AssessmentCriteriaComponent(_uow);
            var locations = new AssessmentLocationComponent(_uow);

            Assert.Equal(3, criterias.UpdateAssessmentCriteriaStatus(criteriaId));
            locations.UpdateLocationStatus(locationId);
            Assert.Equal(2, _uow.Repository.FindBy<AssessmentLocation>(locationId).Status);

            Assert.Equal(1, criterias.UpdateAssessmentCriteriaStatus(criteriaId));
            Assert.Equal(1, _uow.Repository.FindBy<AssessmentLocation>(locationId).Status);

            new AssessmentSamplingComponent(_uow).AddSampling(criteriaId, "Berth 2");
            Assert.Throws<InvalidOperationException>(() => criterias.UpdateAssessmentCriteriaStatus(criteriaId));
        }

        [Fact]
        public void SavingAScheduleReplacesItsObservers()
        {
            var schedules = new AssessmentScheduleComponent(_uow);
            Assert.Null(schedules.GetAssessmentScheduleById("missing"));
            var schedule = schedules.GetAssessmentScheduleById(ScheduleId.ToUpperInvariant());
            Assert.Equal(("N1", "M1"), (schedule.Observers.Single().EmailNotifier_Id, schedule.AssessmentPlan.MaintenanceListInstance_Id));

            schedule.PDPRepresentatives = "Bob, Cy";
            schedule.ListObserverGuid = new List<string> { "n2", "N3" };
            schedule.AssessmentPlan.TSSReading = 12.5f;
            schedules.UpdateAssessmentSchedule(schedule);

            var saved = schedules.GetAssessmentScheduleById(ScheduleId);
            var observer = Assert.Single(saved.Observers);
            Assert.Equal(("N2", "Obs B", PlanId), (observer.EmailNotifier_Id, observer.Name, observer.AssessmentPlan_Id));
            Assert.Equal(("Bob, Cy", 12.5f), (saved.PDPRepresentatives, saved.AssessmentPlan.TSSReading));
        }

        [Fact]
        public async Task SyncStoresTheServerDictionaryAndReplacesOnePlan()
        {
            var sync = new SyncAssessmentComponent(_uow);
            Assert.NotNull(sync.GetLastSyncDate());
            Assert.Equal(new[] { "C1", "C2" }, _uow.Repository.GetAll<Criteria>().Select(x => x.Id).OrderBy(x => x));
            Assert.Equal(new[] { "N1", "N2" }, new EmailNotifierComponent(_uow).GetTORTELIOObserverNotifier().Select(x => x.Id).OrderBy(x => x));
            Assert.Equal(PlanId, new AssessmentPlanComponent(_uow).GetAllPendingAssessments().Single().Id);
            NewLocation();
            SpsDevice.Phone.Init(_folder);

            await sync.ReplaceAssessments(Assessment("second", "N2"), PlanId);

            Assert.Equal("second", _uow.Repository.FindBy<AssessmentPlan>(PlanId).Remarks);
            Assert.Empty(_uow.Repository.GetAll<AssessmentLocation>());
            Assert.Equal("N2", _uow.Repository.GetAll<TORTELIOObserver>().Single().EmailNotifier_Id);
        }
    }
}
