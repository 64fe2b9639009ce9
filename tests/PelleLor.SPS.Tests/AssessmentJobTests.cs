/*
 * Drives the assessment screens through an AppSession. The session takes text commands such as
 * "row 1", "tab 2", "tap Save", "type", "pick" and "y", and returns the resulting screen as text,
 * so each test asserts on substrings of that text. Every test signs in first and works on the
 * plans the session has seeded. Some steps go past the screens with Phone.Main.Invoke to write to
 * or read App.UnitOfWork on the main thread. CompletePlanOne leaves plan 1 waiting on the submit
 * confirmation, so the two submission tests differ only in what the server does when "y" answers
 * it.
 */
using System;
using System.Linq;
using System.Net.Http;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Views.Shared;
using SpsDevice;
using Xunit;

namespace PelleLor.SPS.Tests
{
    /// <summary>Opening an assessment: its overview, details, locations, criteria, samplings and submission.</summary>
    public class AssessmentJobTests
    {
        [Fact]
        public void OpeningAPlanShowsItsTabsAndWebOpensItsAddress()
        {
            // Each test opens its own AppSession in a using block, so the session is disposed when
            // the test ends, even after a failed assertion.
            using (var s = new AppSession())
            {
                s.SignIn();
                // The due date is cleared and committed inside a DbTransaction before "row 1"
                // opens the plan, so the details screen reads the cleared value. The lambda
                // returns 0 only because Invoke takes a function that has a result.
                Phone.Main.Invoke(() =>
                {
                    using (App.UnitOfWork.DbTransaction)
                    {
                        App.UnitOfWork.Repository.FindBy<AssessmentPlan>("a5e55000-0000-4000-8000-000000000001").ReportSubmissionDueDate = null;
                        App.UnitOfWork.Commit();
                    }
                    return 0;
                });
                var screen = s.Do("row 1");
                Assert.Contains("tabs: 1 Assessment Details (shown)  2 Location", screen);
                // A null due date is rendered as "-" on the line under its label.
                Assert.Contains("label: Report Submission Due Date\nlabel: -\n", screen);
                Assert.Contains("Dave Wong, Alice Tan (Lead)", screen);
                // "tap Web" asks for confirmation first, and only the "y" answer yields the Open
                // line. Its query string carries the plan id together with processId and taskId.
                Assert.Contains("? Confirm", s.Do("tap Web"));
                Assert.Contains("Open: https://assessments.example/sps/AssessmentPlan/Overview?assessmentPlanId=a5e55000-0000-4000-8000-000000000001&processId=101&taskId=201", s.Do("y"));
            }
        }

        [Fact]
        public void DetailsRefuseBadValuesAndKeepWhatIsSaved()
        {
            using (var s = new AppSession())
            {
                s.SignIn();
                s.Do("row 1");
                // Frank Yap is ticked in the observer list, and "row 2" picks a second name. Going
                // back then lists both chosen observers on the details screen, followed by the tap
                // hint.
                Assert.Contains("1. Frank Yap | \u2713", s.Do("tap Frank Yap"));
                s.Do("row 2");
                Assert.Contains("Frank Yap, Grace Chan (tap)", s.Do("back"));
                // Entry 1 keeps its stored 40 both when 150 is typed and when "abc" is typed, so
                // neither value replaces it. The later 55.5 is accepted.
                Assert.Contains("entry 1: 40", s.Do("type 1 150"));
                Assert.Contains("entry 1: 40", s.Do("type 1 abc"));
                s.Do("type 1 55.5");
                s.Do("type 2 Carol Lim, Dan Ho");
                s.Do("pick 3 2");
                // Entry 4 is left blank so that Save fails. The required-field message appears and
                // no Success alert is shown.
                s.Do("type 4 ");
                var screen = s.Do("tap Save");
                Assert.Contains("The TSS Reading field is required.", screen);
                Assert.DoesNotContain("Success", screen);
                // A malformed number is reported as soon as it is typed, without waiting for Save.
                Assert.Contains("TSS Reading must be a number.", s.Do("type 4 2.x"));
                s.Do("type 4 2.5");
                Assert.Contains("Alert: Success: Assessment details have been successfully updated.", s.Do("tap Save"));
                // Leaving and reopening row 1 shows the values again after the screen is rebuilt.
                s.Do("back");
                screen = s.Do("row 1");
                foreach (var shown in new[] { "entry 1: 55.5", "Frank Yap, Grace Chan (tap)", "entry 2: Carol Lim, Dan Ho", "picker 3: NTU", "entry 4: 2.5" })
                    Assert.Contains(shown, screen);
                // The observers are also read from the repository for plan 1, sorted by name. The
                // test expects exactly the two picked names, so a duplicate or leftover row would
                // fail it.
                Assert.Equal(new[] { "Frank Yap", "Grace Chan" }, Phone.Main.Invoke(() => App.UnitOfWork.Repository
                    .Get<TORTELIOObserver>(x => x.AssessmentPlan_Id == "a5e55000-0000-4000-8000-000000000001").Select(x => x.Name).OrderBy(x => x).ToArray()));
            }
        }

        [Fact]
        public void LocationsAreAddedEditedAndDeleted()
        {
            using (var s = new AppSession())
            {
                s.SignIn();
                s.Do("row 2");
                // Plan 2 starts with no locations on tab 2.
                Assert.Contains("(empty)", s.Do("tab 2"));
                s.Do("tap add_new.png");
                // Saving an empty new location reports both required fields at once.
                var screen = s.Do("tap Save");
                Assert.Contains("The Location field is required.", screen);
                Assert.Contains("The WPC Representative field is required.", screen);
                s.Do("pick 1 1");
                s.Do("type WPC Representative Ivan Koh");
                Assert.Contains("1. Pier P1 | Pending", s.Do("tap Save"));
                // After the first location is added to plan 2, the repository holds criteria for
                // that plan with exactly these two titles.
                Assert.Equal(new[] { "Document Review", "Site Housekeeping" }, Phone.Main.Invoke(() => App.UnitOfWork.Repository
                    .Get<AssessmentCriteria>(x => x.AssessmentPlan_Id == "a5e55000-0000-4000-8000-000000000002").Select(x => x.Criteria_Title).OrderBy(x => x).ToArray()));
                // The edit form opens with the saved WPC representative already filled in. Picking
                // option 2 changes the location in place, so the list still holds one row.
                Assert.Contains("entry WPC Representative: Ivan Koh", s.Do("row 1 edit_pen.png"));
                s.Do("pick 1 2");
                Assert.Contains("1. Pier P2 | Pending", s.Do("tap Save"));
                // Delete asks for confirmation first, and the list is empty only after "y".
                Assert.Contains("? Confirm: Are you sure you want to delete selected Location?", s.Do("row 1 delete_trash.png"));
                Assert.Contains("(empty)", s.Do("y"));
            }
        }

        [Fact]
        public void CriteriaToggleNotAssessedAndOpenTheirSamplings()
        {
            using (var s = new AppSession())
            {
                s.SignIn();
                s.Do("row 1");
                s.Do("tab 2");
                // In this sequence, "row 1" opens plan 1 and "tab 2" shows its locations. The next
                // "row 1" opens the location's criteria, and each criterion row shows its title,
                // marks, status and action button.
                Assert.Contains("2. Document Review | Marks: 0.00 % | New | [Not Assessed]", s.Do("row 1"));
                // Row 1's criterion is refused with a message. Row 2's criterion is set Not
                // Assessed only after "y", and its button then turns to Re-Assess.
                Assert.Contains("Unable to set criteria as Not Assessed", s.Do("row 1 Not Assessed"));
                s.Do("row 2 Not Assessed");
                Assert.Contains("2. Document Review | Marks: 0.00 % | Not Assessed | [Re-Assess]", s.Do("y"));
                // A Not Assessed criterion opens a screen labelled Audit Criterias. After
                // Re-Assess it is New again and opens Assessed Samplings.
                Assert.Contains("label: Audit Criterias", s.Do("row 2"));
                s.Do("row 2 Re-Assess");
                Assert.Contains("| New | [Not Assessed]", s.Do("y"));
                Assert.Contains("label: Assessed Samplings", s.Do("row 2"));
                // Overview leads back to the location list.
                Assert.Contains("1. Pier P1 | Pending", s.Do("tap Overview"));
            }
        }

        [Fact]
        public void SamplingsAreAddedEditedDeletedAndOpenTheirClauses()
        {
            using (var s = new AppSession())
            {
                s.SignIn();
                s.Do("row 1");
                s.Do("tab 2");
                s.Do("row 1");
                s.Do("row 2");
                // A new sampling needs a Sampling Title. The add, edit and delete steps follow the
                // same shape as for locations.
                s.Do("tap add_new.png");
                Assert.Contains("The Sampling Title field is required.", s.Do("tap Save"));
                s.Do("type Sampling Title Gate A");
                Assert.Contains("1. Gate A | Pending", s.Do("tap Save"));
                s.Do("row 1 edit_pen.png");
                s.Do("type Sampling Title Gate B");
                Assert.Contains("1. Gate B | Pending", s.Do("tap Save"));
                var screen = s.Do("row 1");
                // The clause screen opened from the sampling is titled with the location and the
                // sampling name.
                Assert.Contains("=== Pier P1 - Gate B ===", screen);
                Assert.Contains("[Permit to work is displayed]", screen);
                // Answering Yes on clause 1 and going back shows Marks of 100.00 %. Deleting the
                // only sampling then empties the list and brings the marks back to 0.00 %.
                s.Do("row 1 Yes");
                Assert.Contains("label: Marks: 100.00 %", s.Do("back"));
                s.Do("row 1 delete_trash.png");
                screen = s.Do("y");
                Assert.Contains("(empty)", screen);
                Assert.Contains("label: Marks: 0.00 %", screen);
            }
        }

        /// <summary>Answers plan 1's clauses and sets its other criterion Not Assessed, so its location is Completed.</summary>
        private static void CompletePlanOne(AppSession s)
        {
            // Plan 1, its location tab, then "tap Submit Assessment" confirmed with "y".
            s.Do("row 1");
            s.Do("tab 2");
            // Submitting before anything is answered is refused. The two screens are concatenated
            // so the message is found whether it appears after the tap or after the "y".
            Assert.Contains("Please complete all assessments", s.Do("tap Submit Assessment") + s.Do("y"));
            s.Do("row 1");
            // Setting criterion 2 to Not Assessed leaves criterion 1's clauses as the only ones to
            // answer.
            s.Do("row 2 Not Assessed");
            s.Do("y");
            // The first "row 1" opens criterion 1 and the second opens its sampling, which shows
            // the clause rows answered next.
            s.Do("row 1");
            s.Do("row 1");
            s.Do("row 1 Yes");
            s.Do("row 2 N/A");
            s.Do("back");
            // Clause 1 answered Yes and clause 2 answered N/A are enough for the location to show
            // Completed.
            Assert.Contains("1. Pier P1 | Completed", s.Do("tap Overview"));
            // The helper stops at the submit confirmation without answering it, so each caller
            // decides what happens when "y" is sent.
            s.Do("tap Submit Assessment");
        }

        [Fact]
        public void SubmittingOnlineSendsThePlanAndRemovesItFromThePhone()
        {
            using (var s = new AppSession())
            {
                s.SignIn();
                CompletePlanOne(s);
                // Once submitted online, the total falls to 11. Plan 001 is gone from this screen
                // and still gone after s.Start() rebuilds the app's first screen.
                var screen = s.Do("y");
                Assert.Contains("Alert: Submit Assessment: Assessment has been successfully submitted to Web application.", screen);
                Assert.Contains("Total Items: 11", screen);
                Assert.DoesNotContain("SPS/2024/001", screen);
                Assert.DoesNotContain("SPS/2024/001", s.Start());
            }
        }

        [Fact]
        public void SubmittingWithoutTheServerFailsOrMarksThePlanPendingUpload()
        {
            using (var s = new AppSession())
            {
                s.SignIn();
                CompletePlanOne(s);
                // A separate HttpClient logs the app's refresh token out on the server, using the
                // app's own access token. The submission that follows then fails to synchronize
                // instead of succeeding.
                using (var http = new HttpClient())
                {
                    http.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", App.AccessToken);
                    http.PostAsync(s.Server.Urls.First() + "/sps/api/Account/Logout?refreshToken=" + App.RefreshToken, null).Result.EnsureSuccessStatusCode();
                }
                Assert.Contains("Alert: Submit Assessment: Failed to synchronize assessment to Web application.", s.Do("y"));
                // Pointing the API at loopback port 1, where nothing is expected to listen, makes
                // submission report no internet connection, and the plan stays listed as Pending
                // Upload. The finally block restores the server address for the rest of the
                // process.
                Environment.SetEnvironmentVariable("SPS_API_URL", "http://127.0.0.1:1");
                try
                {
                    s.Do("tap Submit Assessment");
                    var screen = s.Do("y");
                    Assert.Contains("Alert: Submit Assessment: Internet connection is unavailable.", screen);
                    Assert.Contains("1. SPS/2024/001 | V201 - Elevated Guideway Section 1 | 01 Mar 2024 - 05 Mar 2024 | 15 Mar 2030 | Pending Upload", screen);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("SPS_API_URL", s.Server.Urls.First());
                }
            }
        }
    }
}
