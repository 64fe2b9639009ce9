/*
 * Tests a UnitOfWork and its repositories against a database file created fresh in a temporary
 * folder for each test. The constructor creates the folder and points InitializationObject.DbPath
 * at a file inside it before any UnitOfWork is opened, and Dispose deletes the folder and
 * everything in it. Each test does its writes inside a using block over DbTransaction, commits or
 * skips the commit, then queries the same UnitOfWork or disposes it and opens a second one that
 * reads back from the file.
 */
using System;
using System.IO;
using System.Linq;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Repository.Entities.Extra;
using PelleLor.SPS.MBL.Repository.Entities.Maintenance;
using PelleLor.SPS.MBL.Repository.UnitOfWork;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using PelleLor.SPS.Repository.Entities.Maintenance;
using Xunit;

namespace PelleLor.SPS.Tests
{
    /// <summary>003's UnitOfWork and repositories on the Realm stand-in, with the database in a temporary folder.</summary>
    public class RepositoryTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a class instance per test, so the new GUID gives each test its own folder
        /// and database file.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "sps-repo-" + Guid.NewGuid().ToString("N"));

        public RepositoryTests()
        {
            Directory.CreateDirectory(_folder);
            // This is a static setting and must be assigned before Open; the first test later
            // asserts that a file exists at this path after commit.
            InitializationObject.DbPath = Path.Combine(_folder, "PelleLor.SPS.realm");
        }

        public void Dispose() => Directory.Delete(_folder, true);

        /// <summary>
        /// Every UnitOfWork here gets the same arguments; the string is the value the add test
        /// expects to find in CreatedBy.
        /// </summary>
        private static UnitOfWork Open() => new UnitOfWork("user-1", 3);

        /// <summary>
        /// DateFrom carries a non-zero offset so the reopen test can check that the offset survives
        /// storage, not just the instant.
        /// </summary>
        private static AssessmentPlan Plan(string id, string instanceId) =>
            new AssessmentPlan { Id = id, MaintenanceListInstance_Id = instanceId, Remarks = "first", DateFrom = new DateTimeOffset(2024, 5, 1, 9, 30, 0, TimeSpan.FromHours(8)) };

        [Fact]
        public void CommittedDataIsReadBackAfterReopening()
        {
            var uow = Open();
            var user = new UserProfile { Id = "u1", FullName = "Jane Roe" };
            using (uow.DbTransaction)
            {
                var plan = Plan("p1", "m1");
                plan.ListAuditorGuid = new[] { "a" }.ToList();
                uow.Repository.Add(plan);
                uow.Repository.Add(new AssessmentSchedule { Id = "s1", AssessmentPlan_Id = "p1", UserProfile = user });
                uow.Repository.Add(new Reference { Id = "r1", Title = "Manual", Clause = new Clause { Id = "c1", Title = "Drainage" } });
                uow.Commit();
            }
            Assert.True(File.Exists(InitializationObject.DbPath));
            uow.Dispose();

            var reopened = Open();
            var saved = reopened.Repository.FindBy<AssessmentPlan>("p1");
            Assert.Equal(("first", "m1", new DateTimeOffset(2024, 5, 1, 9, 30, 0, TimeSpan.FromHours(8))), (saved.Remarks, saved.MaintenanceListInstance_Id, saved.DateFrom));
            Assert.Equal(TimeSpan.FromHours(8), saved.DateFrom.Offset);
            // The auditor list assigned before saving comes back null, so the test pins that this
            // property is not stored.
            Assert.Null(saved.ListAuditorGuid);
            // The user was only attached through the schedule, yet it can be found on its own, and
            // both lookups return the same object.
            Assert.Same(reopened.Repository.FindBy<UserProfile>("u1"), reopened.Repository.FindBy<AssessmentSchedule>("s1").UserProfile);
            Assert.Equal("Drainage", reopened.Repository.FindBy<Reference>("r1").Clause.Title);
            reopened.Dispose();
        }

        [Fact]
        public void RepositoryAddsFindsGetsUpdatesAndRemoves()
        {
            var uow = Open();
            using (uow.DbTransaction)
            {
                var plan = Plan(new Guid().ToString(), "m1");
                uow.Repository.Add(plan);
                uow.Repository.Add(Plan("p2", null));

                Assert.NotEqual(new Guid().ToString(), plan.Id);
                Assert.Equal(("user-1", plan.CreatedOn), (plan.CreatedBy, plan.ModifiedOn));
                Assert.Same(plan, uow.Repository.FindBy<AssessmentPlan>(plan.Id));
                // The lookup compares an upper-cased copy of the id case-insensitively and still
                // yields the one added plan.
                Assert.Same(plan, uow.AssessmentPlanRepository.FindBy(x => x.Id.Equals(plan.Id.ToUpperInvariant(), StringComparison.OrdinalIgnoreCase)));
                Assert.Equal(new[] { plan }, uow.Repository.Get<AssessmentPlan>(x => x.MaintenanceListInstance_Id.Equals("M1", StringComparison.OrdinalIgnoreCase)));
                // A second Add with an Id that is already present throws rather than overwriting
                // p2.
                Assert.Throws<InvalidOperationException>(() => uow.Repository.Add(Plan("p2", "m2")));

                // Update and Remove are given a detached copy, and the effects show up through
                // FindBy on the stored plan.
                var copy = plan.CopyFromRealm();
                copy.Remarks = "edited";
                uow.Repository.Update(copy);
                Assert.Equal("edited", uow.Repository.FindBy<AssessmentPlan>(plan.Id).Remarks);

                uow.Repository.Remove(copy);
                Assert.Null(uow.Repository.FindBy<AssessmentPlan>(plan.Id));
                // Of the two plans added, only p2 remains.
                Assert.Single(uow.Repository.GetAll<AssessmentPlan>());
            }
            uow.Dispose();
        }

        [Fact]
        public void CommitSavesAndStampsTheCurrentPlansSchedules()
        {
            var uow = Open();
            using (uow.DbTransaction)
            {
                // The two schedules differ only in the case of the plan id, and both are stamped
                // later, so the match is case-insensitive.
                uow.Repository.Add(new AssessmentSchedule { Id = "s1", AssessmentPlan_Id = "P1" });
                uow.Repository.Add(new AssessmentSchedule { Id = "s2", AssessmentPlan_Id = "p1" });
                uow.Commit();
            }
            var schedule = uow.Repository.FindBy<AssessmentSchedule>("s1");
            // With no current plan set, the first commit leaves the stamp empty.
            Assert.Null(schedule.LastModifiedDate);

            uow.CurrentAssessmentPlanId = "p1";
            // Taken before the commit, this time bounds the stamp from below, and the current time
            // taken after the commit bounds it from above.
            var before = DateTimeOffset.UtcNow;
            using (uow.DbTransaction)
            {
                schedule.Status = 2;
                uow.Commit();
            }
            Assert.InRange(schedule.LastModifiedDate.Value, before, DateTimeOffset.UtcNow);
            Assert.InRange(uow.Repository.FindBy<AssessmentSchedule>("s2").LastModifiedDate.Value, before, DateTimeOffset.UtcNow);
            uow.Dispose();

            var reopened = Open();
            var saved = reopened.Repository.FindBy<AssessmentSchedule>("s1");
            // After reopening, both the status change and the stamp are read back from the file.
            Assert.Equal((2, schedule.LastModifiedDate), (saved.Status, saved.LastModifiedDate));
            reopened.Dispose();
        }

        [Fact]
        public void TransactionDisposedWithoutCommitLeavesTheSavedState()
        {
            var uow = Open();
            using (uow.DbTransaction)
            {
                uow.Repository.Add(Plan("p1", "m1"));
                uow.Commit();
            }
            var plan = uow.Repository.FindBy<AssessmentPlan>("p1");

            using (var transaction = uow.DbTransaction)
            {
                // Reading DbTransaction again inside the block returns the already open
                // transaction, not a new one.
                Assert.Same(transaction, uow.DbTransaction);
                plan.Remarks = "unsaved";
                uow.Repository.Add(Plan("p2", "m1"));
                uow.Repository.Remove(plan);
            }

            // Leaving the block without Commit discards the added plan, the removal and the edit
            // to Remarks on the plan object still in use.
            Assert.False(uow.Context.IsInTransaction);
            Assert.Equal(new[] { "p1" }, uow.Repository.GetAll<AssessmentPlan>().Select(x => x.Id));
            Assert.Same(plan, uow.Repository.FindBy<AssessmentPlan>("p1"));
            Assert.Equal("first", plan.Remarks);
            uow.Dispose();
        }
    }
}
