/*
 * Drives the pending task list through AppSession, with helpers that change the store or the web
 * directly on the main thread. MarkPendingUpload flags plans, AddLocation adds a location under a
 * plan's schedule, and FinishOnWeb pushes a plan to the server as though it had been completed
 * there. Plans are addressed by number through Plan. The tests then check pull, per-row Sync and
 * Upload Now against those changes, including a server that is unreachable or restarted.
 */
using System;
using System.Linq;
using PelleLor.SPS.MBL.Business.AssessmentLocations;
using PelleLor.SPS.MBL.Business.AssessmentPlans;
using PelleLor.SPS.MBL.Helpers;
using PelleLor.SPS.MBL.Process;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Views.Shared;
using SpsDevice;
using Xunit;

namespace PelleLor.SPS.Tests
{
    /// <summary>The pending task list, syncing one plan and uploading the plans in Pending Upload, as the user drives them.</summary>
    public class PendingTaskJobTests
    {
        /// <summary>
        /// The number is padded to twelve digits and used as the last group of a seeded plan id, so
        /// 3 ends in eleven zeros followed by 3.
        /// </summary>
        private static string Plan(int n) => $"a5e55000-0000-4000-8000-{n:D12}";

        private static T OnMain<T>(Func<T> func) => Phone.Main.Invoke(func);

        private static int StoredPlans() => OnMain(() => App.UnitOfWork.Repository.GetAll<AssessmentPlan>().Count());

        private static void MarkPendingUpload(params int[] plans) =>
            OnMain(() => { foreach (var n in plans) new AssessmentPlanComponent(App.UnitOfWork).UpdateAssessmentToPendingUpload(Plan(n)); return 0; });

        /// <summary>
        /// Single throws unless the plan has exactly one schedule. Location ids use the same
        /// twelve-digit padding.
        /// </summary>
        private static string AddLocation(int plan, int location) => OnMain(() => new AssessmentLocationComponent(App.UnitOfWork).CreateAssessmentLocation(new AssessmentLocation
        {
            AssessmentSchedule_Id = App.UnitOfWork.Repository.Get<AssessmentSchedule>(x => x.AssessmentPlan_Id == Plan(plan)).Single().Id,
            Location_Id = $"10ca0000-0000-4000-8000-{location:D12}",
            WPCRepresentative = "Eddie",
        }));

        /// <summary>
        /// The plan details are first built into their web form and then sent.
        /// GetAwaiter().GetResult() blocks until the sync task finishes.
        /// </summary>
        private static void FinishOnWeb(int n) => OnMain(() =>
        {
            var plan = new AssessmentPlanComponent(App.UnitOfWork).GetAssessmentPlanDetailsById(Plan(n));
            AssessmentHelper.BuildAssessmentDetailForWeb(plan);
            return new SynchronizationProcess().SyncAssessmentToWeb(plan);
        }).GetAwaiter().GetResult();

        /// <summary>
        /// Opens the plan, captures its location tab and goes back, so the caller ends on the task
        /// list again.
        /// </summary>
        private static string Locations(AppSession s, int row)
        {
            s.Do($"row {row}");
            var screen = s.Do("tab 2");
            s.Do("back");
            return screen;
        }

        [Fact]
        public void PendingTasksDownloadOncePageByTenAndShowTheStoreOffline()
        {
            using (var s = new AppSession())
            {
                // Twelve plans are seeded but the first page lists only ten. "more" shows the
                // rest, and a pull still counts and stores 12.
                var screen = s.SignIn();
                Assert.Matches(@"Last Synced: \d\d \w{3} \d{4}", screen);
                Assert.Contains("Total Items: 12", screen);
                Assert.Contains("10. SPS/2024/010 | V201 - Elevated Guideway Section 1 | 01 Mar 2024 - 05 Mar 2024 | 15 Mar 2030 | Pending Assessment | [Sync]", screen);
                Assert.DoesNotContain("SPS/2024/011", screen);

                Assert.Contains("12. SPS/2024/012", s.Do("more"));
                screen = s.Do("pull");
                Assert.Contains("Total Items: 12", screen);
                Assert.Equal(12, StoredPlans());

                // Plan 1 is flagged locally, then pull runs against an unreachable address. The
                // screen reports Internet Unavailable but still lists all 12 from the store, with
                // plan 1 as Pending Upload.
                MarkPendingUpload(1);
                // The address is saved first so that finally can restore it whatever the pull
                // does.
                var url = Environment.GetEnvironmentVariable("SPS_API_URL");
                Environment.SetEnvironmentVariable("SPS_API_URL", "http://127.0.0.1:1");
                try
                {
                    screen = s.Do("pull");
                }
                finally
                {
                    Environment.SetEnvironmentVariable("SPS_API_URL", url);
                }
                Assert.Contains("Internet Unavailable", screen);
                Assert.Contains("1. SPS/2024/001 | V201 - Elevated Guideway Section 1 | 01 Mar 2024 - 05 Mar 2024 | 15 Mar 2030 | Pending Upload", screen);
                Assert.Contains("Total Items: 12", screen);
            }
        }

        [Fact]
        public void SyncClosesKeepsWebForTheChosenPlanOnlyAndKeepsMobileThroughTheWeb()
        {
            using (var s = new AppSession())
            {
                s.SignIn();
                MarkPendingUpload(1);
                // A location added only on the phone makes plan 2 differ from the web copy.
                AddLocation(2, 2);
                Assert.Contains("1. SPS/2024/001 | V201 - Elevated Guideway Section 1 | 01 Mar 2024 - 05 Mar 2024 | 15 Mar 2030 | Pending Upload", s.Do("pull"));

                // The Sync popup names the plan and shows a timestamp. Close leaves the local
                // location in place.
                var screen = s.Do("row 2 Sync");
                Assert.Contains("=== popup ModalSync ===", screen);
                Assert.Contains("SPS/2024/002", screen);
                Assert.Contains("01 Mar 2024 08:00 AM", screen);
                Assert.DoesNotContain("popup", s.Do("tap Close"));
                Assert.Contains("Pier P2", Locations(s, 2));

                s.Do("row 2 Sync");
                // Keep Web version replaces plan 2 with the server copy, which drops the local
                // location. Plan 1 stays Pending Upload, so only the chosen plan is touched.
                s.Do("tap Keep Web version");
                screen = s.Do("y");
                Assert.Contains("The Web version of this assessment has been successfully synced to Mobile application.", screen);
                Assert.Contains("1. SPS/2024/001 | V201 - Elevated Guideway Section 1 | 01 Mar 2024 - 05 Mar 2024 | 15 Mar 2030 | Pending Upload", screen);
                Assert.Contains("(empty)", Locations(s, 2));

                // Keep Mobile version sends the local plan to the server. Afterwards the popup no
                // longer shows the earlier timestamp, and the new location remains.
                AddLocation(2, 3);
                s.Do("row 2 Sync");
                s.Do("tap Keep Mobile version");
                Assert.Contains("The Mobile version of this assessment has been successfully synced to Web application.", s.Do("y"));
                Assert.DoesNotContain("01 Mar 2024 08:00 AM", s.Do("row 2 Sync"));
                s.Do("tap Close");
                Assert.Contains("Pier P3", Locations(s, 2));
            }
        }

        [Fact]
        public void PullAndSyncMarkRemovedOnlyAPlanTheWebNoLongerHasPending()
        {
            using (var s = new AppSession())
            {
                s.SignIn();
                // Once plan 1 is finished on the web, the first pull marks it Removed and the
                // second drops it, bringing the total from 12 to 11.
                FinishOnWeb(1);
                var screen = s.Do("pull");
                Assert.Contains("1. SPS/2024/001 | V201 - Elevated Guideway Section 1 | 01 Mar 2024 - 05 Mar 2024 | 15 Mar 2030 | Removed | [Removed]", screen);
                Assert.Contains("2. SPS/2024/002 | V201 - Elevated Guideway Section 1 | 01 Mar 2024 - 05 Mar 2024 | 15 Mar 2030 | Pending Assessment | [Sync]", screen);
                screen = s.Do("pull");
                Assert.Contains("Total Items: 11", screen);
                Assert.DoesNotContain("SPS/2024/001", screen);

                // Syncing a plan the web has finished reports that it is no longer pending and
                // marks it Removed. Row 1 then no longer opens an overview.
                FinishOnWeb(2);
                screen = s.Do("row 1 Sync");
                Assert.Contains("This assessment no longer pending your assessment.", screen);
                Assert.Contains("1. SPS/2024/002 | V201 - Elevated Guideway Section 1 | 01 Mar 2024 - 05 Mar 2024 | 15 Mar 2030 | Removed | [Removed]", screen);
                Assert.DoesNotContain("=== Overview", s.Do("row 1"));

                // A web that no longer knows the session answers 401: an error, not a removal.
                var url = s.Server.Urls.First();
                // A new server is started on the same address after the old one stops. It is
                // stopped in finally so it does not outlive the test.
                s.Server.StopAsync().GetAwaiter().GetResult();
                var fresh = SpsApi.Server.Start(url);
                try
                {
                    screen = s.Do("row 2 Sync");
                }
                finally
                {
                    fresh.StopAsync().GetAwaiter().GetResult();
                }
                Assert.Contains("Failed to get assessment information", screen);
                // Plan 3 is left as Pending Assessment after the failed sync.
                Assert.Contains("2. SPS/2024/003 | V201 - Elevated Guideway Section 1 | 01 Mar 2024 - 05 Mar 2024 | 15 Mar 2030 | Pending Assessment", screen);
            }
        }

        [Fact]
        public void UploadSendsThePendingUploadPlansAndRemovesThemFromThePhone()
        {
            using (var s = new AppSession())
            {
                s.SignIn();
                // With no plan flagged, Upload Now only says nothing is pending.
                s.Do("tap Upload Now");
                Assert.Contains("No assessment(s) are pending upload.", s.Do("y"));

                // Plans 1 and 3 are uploaded and removed, bringing the total from 12 to 10, so
                // plan 004 now sits in row 2. A pull and the store both agree on 10.
                MarkPendingUpload(1, 3);
                s.Do("tap Upload Now");
                var screen = s.Do("y");
                Assert.Contains("Successful upload for following assessment(s) : SPS/2024/001, SPS/2024/003", screen);
                Assert.Contains("Total Items: 10", screen);
                Assert.Contains("2. SPS/2024/004", screen);
                Assert.Contains("Total Items: 10", s.Do("pull"));
                Assert.Equal(10, StoredPlans());
            }
        }
    }
}
