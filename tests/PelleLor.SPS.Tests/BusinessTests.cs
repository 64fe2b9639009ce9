/*
 * Exercises the business components directly on a UnitOfWork for user "u1", without any screens.
 * Each test instance gets its own temporary folder. The constructor points
 * InitializationObject.DbPath into that folder before building the unit of work, and Dispose
 * releases the unit of work before deleting the folder. xUnit creates a new instance for every
 * test, so each test gets a fresh database file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PelleLor.SPS.MBL.Business.AssessmentPlans;
using PelleLor.SPS.MBL.Business.Lookups;
using PelleLor.SPS.MBL.Business.SyncMaintenanceLists;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Repository.Entities.Extra;
using PelleLor.SPS.MBL.Repository.Entities.Maintenance;
using PelleLor.SPS.MBL.Repository.UnitOfWork;
using PelleLor.SPS.Repository.Entities.Maintenance;
using Xunit;

namespace PelleLor.SPS.Tests
{
    /// <summary>002's components on a unit of work over the Realm stand-in, with the database in a temporary folder.</summary>
    public class BusinessTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps the database files of separate tests apart.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "sps-business-" + Guid.NewGuid().ToString("N"));
        private readonly UnitOfWork _uow;

        public BusinessTests()
        {
            Directory.CreateDirectory(_folder);
            // DbPath is set before UnitOfWork is constructed so that the unit of work opens its
            // file inside the temporary folder.
            InitializationObject.DbPath = Path.Combine(_folder, "PelleLor.SPS.realm");
            _uow = new UnitOfWork("u1", 3);
        }

        public void Dispose()
        {
            // The unit of work is disposed first because the folder deleted next holds its
            // database file.
            _uow.Dispose();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void PlansAreListedForTheirUserBesideADraftScheduleWithNoUser()
        {
            // p1 is created through the component, and p2 is added directly with a schedule for
            // user "U1" in upper case. Only p2 is expected for "u1", so the lookup ignores the
            // case of the user id and leaves p1 out.
            var plans = new AssessmentPlanComponent(_uow);
            plans.CreateAssessmentPlan(new AssessmentPlan { Id = "p1" });
            using (_uow.DbTransaction)
            {
                _uow.Repository.Add(new AssessmentPlan { Id = "p2" });
                _uow.Repository.Add(new AssessmentSchedule { Id = "s2", AssessmentPlan_Id = "p2", UserProfile_Id = "U1" });
                _uow.Commit();
            }

            Assert.Equal(new[] { "p2" }, plans.GetListAssessmentPlanByUserId("u1").Select(x => x.Id));
        }

        [Fact]
        public void PDPRepresentativesKeepARowWhoseIdDiffersOnlyInCase()
        {
            var lookups = new LookupComponent(_uow);
            // "abc" and then "ABC" are written in separate committed transactions. A single row
            // holding "abc" is expected to remain.
            foreach (var selected in new[] { "abc", "ABC" })
                using (_uow.DbTransaction)
                {
                    lookups.UpdatePDPRepresentatives("p1", "s1", new List<string> { selected });
                    _uow.Commit();
                }

            Assert.Equal("abc", _uow.Repository.GetAll<LookupPDPRepresentatives>().Single().UserProfile_Id);
        }

        [Fact]
        public async Task MaintenanceListsAreSavedWhenNoReferencesCome()
        {
            // Every list the sync reads is given an empty JSON array except SPSLocation, and
            // Reference is the JSON literal null. The location must still be saved when no
            // references are passed.
            var dict = new[] { "SPSLocation", "Criteria", "Clause", "VisualInspection", "UserProfile", "EmailNotifier" }.ToDictionary(x => x, x => "[]");
            dict["SPSLocation"] = "[{\"Id\":\"l1\",\"Title\":\"Pier P1\"}]";
            dict["Reference"] = "null";

            await new SyncMaintenanceListComponent(_uow).AddAssessmentMaintenanceLists(dict, new List<string>());

            Assert.Equal("Pier P1", _uow.Repository.FindBy<SPSLocation>("l1").Title);
        }
    }
}
