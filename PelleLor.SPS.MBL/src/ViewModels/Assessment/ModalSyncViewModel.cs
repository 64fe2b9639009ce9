/*
 * Backs a popup that compares the web and mobile copies of one pending assessment plan and lets
 * the user keep either one. The constructor copies the pending task's display fields and reads the
 * mobile last-modified date locally. It then blocks on a web call for the web date and status, and
 * the getters turn these fields into display strings and newer-than flags. SyncToMobileCommand
 * pulls the web version down, and SyncToWebCommand pushes the mobile version up. Each sync asks
 * for confirmation first and sends the user back to login on an HttpRequestException.
 */
using Acr.UserDialogs;
using PelleLor.SPS.MBL.Business.AssessmentPlans;
using PelleLor.SPS.MBL.Helpers;
using PelleLor.SPS.MBL.Models.PendingTasks;
using PelleLor.SPS.MBL.Process;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.XamarinFramework.Extensions;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.ViewModels.Assessment
{
    /// <summary>
    /// Has no change notification, so every value is fixed once the constructor has run, and each
    /// getter recomputes from the stored fields.
    /// </summary>
    public class ModalSyncViewModel
    {
        private SynchronizationProcess _syncProcess;
        /// <summary>
        /// Both dates start null. A null date is shown as "-" and makes both newer-than flags
        /// false.
        /// </summary>
        private DateTime? _webLastModifiedDate;
        private DateTime? _mobileLastModifiedDate;
        private int _webStatus;
        /// <summary>
        /// The mobile status is fixed at PendingAssessment and is never read from the device.
        /// </summary>
        private int _mobileStatus = (int)AssessmentPlanStatus.PendingAssessment;
        public string InternalReferenceNo { get; set; }
        public string WorkPackage { get; set; }
        public string AssessmentDateRange { get; set; }
        public DateTime? ReportSubmissionDueDate { get; set; }
        public string StatusString { get; set; }
        public Color StatusColor { get; set; }
        public string AssessmentPlanId { get; set; }
        public string WebStatus
        {
            get
            {
                return StatusExtension.GetAssessmentPlanStatus(_webStatus);
            }
        }
        public string MobileStatus
        {
            get
            {
                return StatusExtension.GetAssessmentPlanStatus(_mobileStatus);
            }
        }
        public string WebLastModifiedDate
        {
            get
            {
                return LastModifiedDateString(_webLastModifiedDate);
            }
        }
        public string MobileLastModifiedDate
        {
            get
            {
                return LastModifiedDateString(_mobileLastModifiedDate);
            }
        }
        /// <summary>
        /// When either date is missing, or the two are equal, both IsWebLatest and IsMobileLatest
        /// are false, so neither side is flagged.
        /// </summary>
        public bool IsWebLatest
        {
            get
            {
                return IsNewer(_webLastModifiedDate, _mobileLastModifiedDate);
            }
        }
        public bool IsMobileLatest
        {
            get
            {
                return IsNewer(_mobileLastModifiedDate, _webLastModifiedDate);
            }
        }
        public ICommand SyncToMobileCommand
        {
            get
            {
                return new Command(
                    execute: async () =>
                    {
                        await SyncToMobile();
                    });
            }
        }
        public ICommand SyncToWebCommand
        {
            get
            {
                return new Command(
                    execute: async () =>
                    {
                        await SyncToWeb();
                    });
            }
        }

        public ModalSyncViewModel(PendingTaskModel pendingTask)
        {
            try
            {
                _syncProcess = new SynchronizationProcess();

                AssessmentPlanId = pendingTask.Id;
                InternalReferenceNo = pendingTask.InternalReferenceNo;
                WorkPackage = pendingTask.WorkPackage;
                AssessmentDateRange = pendingTask.AssessmentDateRange;
                ReportSubmissionDueDate = pendingTask.ReportSubmissionDueDate;
                StatusString = pendingTask.StatusString;
                StatusColor = pendingTask.StatusColor;

                // The mobile date comes from local data. The web date and status come from the
                // server in one call keyed by the schedule id.
                _mobileLastModifiedDate = _syncProcess.GetMobileLastModifiedDateByPlanId(AssessmentPlanId);

                // The async call runs on the thread pool and is waited on synchronously, so the
                // constructor blocks until it returns. The pair's Key is the date and its Value is
                // the status code.
                var webResult = Task.Run(async () => { return await _syncProcess.GetWebLastModifiedDateAndStatusByScheduleId(pendingTask.AssessmentSchedule_Id.ToString()); }).GetAwaiter().GetResult();
                _webLastModifiedDate = webResult.Key;
                _webStatus = webResult.Value;
            }
            catch (HttpRequestException)
            {
                // Network failures leave the constructor and reach whoever creates the view model.
                throw;
            }
            catch (Exception ex)
            {
                // Other failures only show an alert; the object is still returned, and any field
                // not yet set keeps its default.
                DialogBox.Alert("Error", "Failed to open the page, please retry.\n\nIf this error persists, please report to system administrator.", ex);
            }
        }
        /// <summary>
        /// Null gives "-". Otherwise the value is converted through ToTimeZone to the named zone
        /// and formatted as day, short month, year and 12-hour time with an AM/PM marker.
        /// </summary>
        private string LastModifiedDateString(DateTime? date)
        {
            var result = "-";
            if (date.HasValue)
            {
                result = date.Value.ToTimeZone("Asia/Kuala_Lumpur").ToString("dd MMM yyyy hh:mm tt");
            }
            return result;
        }
        /// <summary>
        /// True only when both dates exist and date is strictly later. For example, web 10:00 and
        /// mobile 09:00 make IsWebLatest true and IsMobileLatest false, while equal times make both
        /// false.
        /// </summary>
        private bool IsNewer(DateTime? date, DateTime? dateToCompare)
        {
            var result = false;
            if (date.HasValue && dateToCompare.HasValue)
            {
                result = date > dateToCompare;
            }
            return result;
        }

        private async Task SyncToMobile()
        {
            try
            {
                // Cancelling ends here with no change and no navigation.
                if (await DialogBox.ConfirmAsync("Confirm - Keep Web version", "Are you sure you want to overwrite the Mobile version of this assessment? This action cannot be undone.", "OK", "Cancel"))
                {
                    // The loading dialog is disposed when Synchronization finishes or throws.
                    using (UserDialogs.Instance.Loading("Synchronizing assessment(s) from Web application. Please wait a moment..."))
                    {
                        await _syncProcess.Synchronization(AssessmentPlanId);
                    }

                    await DialogBox.AlertAsync("Keep Web version", "The Web version of this assessment has been successfully synced to Mobile application.");

                    // After the success alert, the popup is closed and a page is pushed through
                    // App.NavigatePage with a null argument.
                    await App.MasterDetail.Detail.Navigation.PopPopupAsync();
                    await App.NavigatePage(NavigationMethod.PushAsync, null);
                }
            }
            catch (HttpRequestException)
            {
                // An HTTP failure sends the user back to login instead of showing an alert.
                await App.BackToLogin();
            }
            catch (Exception ex)
            {
                await DialogBox.AlertAsync("Keep Web version", "Failed to synchronize assessment to Mobile application., please retry.\n\nIf this error persists, please report to system administrator.", ex);
            }
        }

        private async Task SyncToWeb()
        {
            try
            {
                if (await DialogBox.ConfirmAsync("Confirm - Keep Mobile version", "Are you sure you want to overwrite the Web version of this assessment? This action cannot be undone.", "OK", "Cancel"))
                {
                    // Shown manually rather than through using. On an exception the alert in the
                    // catch hides it.
                    UserDialogs.Instance.ShowLoading("Synchronizing assessment(s) to Web application. Please wait a moment...", MaskType.Black);

                    var assessmentPlanComponent = new AssessmentPlanComponent(App.UnitOfWork);
                    // Loads the full plan from the local store and passes it through
                    // BuildAssessmentDetailForWeb before the upload.
                    var assessmentForSync = assessmentPlanComponent.GetAssessmentPlanDetailsById(AssessmentPlanId);

                    AssessmentHelper.BuildAssessmentDetailForWeb(assessmentForSync);
                    var syncResult = await _syncProcess.SyncPartialAssessmentToWeb(assessmentForSync);

                    // On Success the pending entry is refreshed from the web. WebHasLatest means
                    // the plan is no longer pending. Any other value is treated as a failure.
                    if (syncResult == (int)SynchronizationStatus.Success)
                    {
                        await _syncProcess.SyncMyPendingAssessmentByPlanId(AssessmentPlanId);

                        await DialogBox.AlertAsync("Keep Mobile version", "The Mobile version of this assessment has been successfully synced to Web application.");
                    }
                    else if (syncResult == (int)SynchronizationStatus.WebHasLatest)
                    {
                        await DialogBox.AlertAsync("Keep Mobile version", "This assessment no longer pending your assessment. It may be submitted or cancelled through the Web application. Please pull down to refresh your pending tasks.");
                    }
                    else
                    {
                        await DialogBox.AlertAsync("Keep Mobile version", "Failed to synchronize assessment to Web application., please retry.\n\nIf this error persists, please report to system administrator.");
                    }
                    // Reached for every result code, so the loading dialog closes before the popup
                    // is popped and the page is pushed.
                    UserDialogs.Instance.HideLoading();
                    await App.MasterDetail.Detail.Navigation.PopPopupAsync();
                    await App.NavigatePage(NavigationMethod.PushAsync, null);
                }
            }
            catch (Exception ex) when (ex is HttpRequestException)
            {
                // The filter matches only HttpRequestException, which sends the user to login;
                // every other exception falls to the next handler.
                await App.BackToLogin();
            }
            catch (Exception ex)
            {
                await DialogBox.AlertAsync("Keep Mobile version", "Failed to synchronize assessment to Web application., please retry.\n\nIf this error persists, please report to system administrator.", ex);
            }
        }

        /// <summary>
        /// Closes the popup without syncing either side.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return new Command(
                    execute: async (sender) =>
                    {
                        await ClosePopup(sender);
                    });
            }
        }
        private async Task ClosePopup(object sender)
        {
            await App.MasterDetail.Detail.Navigation.PopPopupAsync();
        }
    }
}
