/*
 * Drives the clause screen of plan 1's only sampling through AppSession and checks what lies
 * behind it. That covers view model colours, clause rows in the repository, image files under the
 * session folder and the downloaded reference document. OpenClauses signs in and walks from the
 * task list down to the clauses, returning that screen. Shown reads the current page of the detail
 * NavigationPage on the main thread, and Row picks one numbered clause line out of the screen
 * text.
 */
using System;
using System.IO;
using System.Linq;
using PelleLor.SPS.MBL.Business.AssessmentClauses;
using PelleLor.SPS.MBL.Controls;
using PelleLor.SPS.MBL.ViewModels.Assessment;
using PelleLor.SPS.MBL.Views.Shared;
using SpsDevice;
using Xamarin.Forms;
using Xunit;

namespace PelleLor.SPS.Tests
{
    /// <summary>Clauses, findings, photos and reference documents of plan 1's only sampling.</summary>
    public class ClauseJobTests
    {
        /// <summary>
        /// Ids of clause 1 and clause 2. They are used to reach the repository directly and to
        /// match image file names.
        /// </summary>
        private const string Walkways = "a4000000-0000-4000-8000-000000000001", Materials = "a4000000-0000-4000-8000-000000000002";

        private static string OpenClauses(AppSession s)
        {
            s.SignIn();
            // The commands open the plan, its location tab, the location and the criterion. The
            // final "row 1" opens the sampling's clauses.
            foreach (var command in new[] { "row 1", "tab 2", "row 1", "row 1" })
                s.Do(command);
            return s.Do("row 1");
        }

        /// <summary>
        /// Pages are read through Phone.Main.Invoke so UI objects are touched only on the main
        /// thread. The cast expects the detail page to be a NavigationPage.
        /// </summary>
        private static T Shown<T>(Func<Page, T> read) => Phone.Main.Invoke(() => read(((NavigationPage)App.MasterDetail.Detail).CurrentPage));

        /// <summary>
        /// Picks the last line starting with two spaces, the number and a dot, for example "  2. "
        /// for n = 2. Last throws if no line matches and takes the latest match if there are
        /// several.
        /// </summary>
        private static string Row(string screen, int n) => screen.Split('\n').Last(l => l.StartsWith($"  {n}. "));

        [Fact]
        public void YesAndNotAvailableCompleteTheClausesAndTheStatusesRollUp()
        {
            using (var s = new AppSession())
            {
                var screen = OpenClauses(s);
                Assert.Contains("Pending | [Walkways are clear of obstruction] | Visual Inspection | : | Check walkway width | Reference | : | [Housekeeping Guideline]", screen);
                Assert.Contains("1 images(s) uploaded", Row(screen, 1));

                // Tapping the clause text copies it to the clipboard and shows a toast.
                screen = s.Do("row 1 Walkways are clear of obstruction");
                Assert.Contains("Clipboard: Walkways are clear of obstruction\nToast: Copied", screen);

                // Findings written straight through the component appear on clause 2 only after
                // "pull" refreshes the list.
                Phone.Main.Invoke(() => { new AssessmentClauseComponent(App.UnitOfWork).UpdateFindingByAssessmentClauseId(Materials, "Pallets lean"); return 0; });
                Assert.Contains("Pallets lean | [Edit Findings]", Row(s.Do("pull"), 2));

                s.Do("row 1 Yes");
                screen = s.Do("row 2 N/A");
                // Both Yes and N/A mark a clause Completed.
                Assert.StartsWith("  1. Completed", Row(screen, 1));
                Assert.StartsWith("  2. Completed", Row(screen, 2));
                var rows = Shown(p => ((AssessmentClauseViewModel)p.BindingContext).AssessmentClauses.ToList());
                // The view model rows show which button was chosen. Clause 1 (Yes) has #e5e5e5 on
                // N/A, and clause 2 (N/A) has #e5e5e5 on Yes.
                Assert.Equal((Color.FromHex("#449d44"), Color.FromHex("#e5e5e5"), Color.FromHex("#3BAF4A")), (rows[0].YesBGColor, rows[0].NABGColor, rows[0].StatusColor));
                Assert.Equal((Color.FromHex("#e5e5e5"), Color.FromHex("#4f4d4d")), (rows[1].YesBGColor, rows[1].NABGColor));

                // Completion rolls up: the sampling, then the criterion at 100.00 %. Once
                // criterion 2 is Not Assessed, the location shows Completed.
                Assert.Contains("Sampling 1 | Completed", s.Do("back"));
                Assert.Contains("Site Housekeeping | Marks: 100.00 % | Completed", s.Do("back"));
                s.Do("row 2 Not Assessed");
                s.Do("y");
                Assert.Contains("Pier P1 | Completed", s.Do("back"));
            }
        }

        [Fact]
        public void NoAsksForFindingsWhichMustNotBeEmptyAndCloseKeepsThem()
        {
            using (var s = new AppSession())
            {
                OpenClauses(s);
                // No opens the UpdateFindings popup instead of completing the clause, and saving
                // it with empty findings is refused.
                var screen = s.Do("row 2 No");
                Assert.Contains("=== popup UpdateFindings ===\nlabel: Add Findings", screen);
                Assert.Contains("The Findings field is required.", s.Do("tap Save"));

                s.Do("type Findings Boxes block the exit");
                screen = s.Do("tap Save");
                Assert.Contains("2. Completed | [Materials are stacked safely]", screen);
                Assert.Contains("Findings | Boxes block the exit | [Edit Findings]", Row(screen, 2));

                // Close drops the text typed in the edit popup, so the earlier findings stay on
                // row 2.
                Assert.Contains("label: Edit Findings", s.Do("row 2 Edit Findings"));
                s.Do("type Findings Something else");
                Assert.Contains("Boxes block the exit", Row(s.Do("tap Close"), 2));

                // The repository row holds the saved findings together with an AuditActionNo of 1
                // and a Status of 2, not the text dropped by Close.
                var stored = Phone.Main.Invoke(() => new AssessmentClauseComponent(App.UnitOfWork).GetAssessmentClauseByClauseId(Materials));
                Assert.Equal(("Boxes block the exit", 1f, 2), (stored.Findings, stored.AuditActionNo, stored.Status));
            }
        }

        [Fact]
        public void PhotosComeFromCameraAndGalleryAndAreDeletedFromTheBrowserOrBySelection()
        {
            using (var s = new AppSession())
            {
                // Three copies of one test image are placed under the session folder to be picked
                // from the camera and the gallery.
                var pictures = Path.Combine(s.Folder, "pictures");
                Directory.CreateDirectory(pictures);
                var picture = Path.Combine(AppContext.BaseDirectory, "files", "clause.png");
                foreach (var name in new[] { "a.png", "b.png", "c.png" })
                    File.Copy(picture, Path.Combine(pictures, name));

                OpenClauses(s);
                // Clause 1 already has one image listed before any photo is added.
                Assert.Contains("  1. [", s.Do("row 1 View Images"));
                s.Do("tap Add");
                // Camera asks for one path and adds a.png. Gallery takes paths joined by ';', so b
                // and c bring the total to four images.
                Assert.Contains("? Camera", s.Do("Camera"));
                s.Do(Path.Combine(pictures, "a.png"));
                s.Do("tap Add");
                s.Do("Gallery");
                var screen = s.Do(Path.Combine(pictures, "b.png") + ";" + Path.Combine(pictures, "c.png"));
                Assert.Contains("  4. [", screen);

                // "press 2" opens the photo browser, answering "2" asks to delete that image, and
                // "y" confirms. The empty answer then leaves the browser with three images.
                screen = s.Do("press 2");
                Assert.Contains("Photo browser:", screen);
                Assert.Contains("Are you sure you want to delete selected image?", s.Do("2"));
                Assert.Contains("Photo browser:", s.Do("y"));
                screen = s.Do("");
                Assert.Contains("  3. [", screen);
                Assert.DoesNotContain("  4. [", screen);

                // A long press on image 1 enters selection mode, and "press 3" selects image 3 as
                // well. Deleting removes both, so only one image is left and no "2." row remains.
                Assert.Contains("toolbar: [Cancel] [Delete]", s.Do("longpress 1"));
                s.Do("press 3");
                s.Do("tap Delete");
                screen = s.Do("y");
                Assert.DoesNotContain("  2. [", screen);
                Assert.Contains("toolbar: [Add]", s.Do("tap Cancel"));

                // One image is left, and exactly one file named with clause 1's id and an
                // underscore remains in the Images folder.
                Assert.Contains("1 images(s) uploaded", Row(s.Do("back"), 1));
                Assert.Single(Directory.GetFiles(Path.Combine(s.Folder, "Images"), Walkways + "_*"));
            }
        }

        [Fact]
        public void AReferenceOpensTheDocumentTheSyncDownloaded()
        {
            using (var s = new AppSession())
            {
                OpenClauses(s);
                // The reference opens a page titled with its name that shows the local path under
                // Documents. A "\n" is appended to the screen so the match holds even when that
                // line ends the text.
                var screen = s.Do("row 1 Housekeeping Guideline");
                var document = Path.Combine(s.Folder, "Documents", "reference.pdf");
                Assert.Contains("=== Housekeeping Guideline ===\ndocument: " + document + "\n", screen + "\n");
                Assert.Equal(document, Shown(p => ((LocalPDFReader)((ContentPage)p).Content).Path));
                // The downloaded file must be byte-for-byte the reference.pdf shipped with the
                // tests.
                Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "files", "reference.pdf")), File.ReadAllBytes(document));
            }
        }
    }
}
