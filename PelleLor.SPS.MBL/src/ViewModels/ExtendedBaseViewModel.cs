/*
 * Defines a base view model that gives assessment pages two toolbar actions: going back to the
 * assessment overview and opening the same assessment in the web application. The constructor
 * stores whether the page is the overview itself and then builds the toolbar list from that flag.
 * The commands read PlanId, ScheduleId, ProcessId and TaskId only when they run, so derived pages
 * can set these after construction. Failures in either action are caught and shown in an alert
 * instead of being thrown.
 */
using PelleLor.SPS.MBL.Views.Shared;
using MvvmHelpers;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using PelleLor.SPS.MBL.Views.Assessment;

namespace PelleLor.SPS.MBL.ViewModels
{
    public class ExtendedBaseViewModel : BaseViewModel
    {
        private readonly bool _isOverviewPage;

        /// <summary>
        /// The flag must be stored before SetToolbarDefaultItems runs, because that method reads
        /// IsOverviewPage to decide whether to add the Overview item.
        /// </summary>
        public ExtendedBaseViewModel(bool isOverviewPage = false)
        {
            _isOverviewPage = isOverviewPage;
            ToolbarItems = SetToolbarDefaultItems();
        }
        public List<ToolbarItem> ToolbarItems { get; set; }
        public bool IsOverviewPage { get { return _isOverviewPage; } }

        public string PlanId { get; set; }
        public string ScheduleId { get; set; }
        public int ProcessId { get; set; }
        public int TaskId { get; set; }

        #region Commands
        /// <summary>
        /// Each read builds a new Command; the toolbar items keep the instance they received when
        /// the list was built.
        /// </summary>
        public ICommand GoToBrowserCommand
        {
            get
            {
                return new Command(async () => await GoToBrowser());
            }
        }

        public ICommand BackToOverviewCommand
        {
            get
            {
                return new Command(async () => await BackToOverview());
            }
        }
        #endregion

        #region Execute Commands
        private async Task GoToBrowser()
        {
            try
            {
                // For example, PlanId "7", ProcessId 3 and TaskId 5 give
                // "AssessmentPlan/Overview?assessmentPlanId=7&processId=3&taskId=5", which is
                // appended to the base web address.
                var urlToGo = $"AssessmentPlan/Overview?assessmentPlanId={PlanId}&processId={ProcessId}&taskId={TaskId}";
                if (await DialogBox.ConfirmAsync("Confirm", "Are you sure you want to redirect to the Web version of this asessment?", "OK", "Cancel"))
                {
                    Device.OpenUri(new System.Uri("https://assessments.example/sps/" + urlToGo));
                }
            }
            catch (Exception exc)
            {
                await DialogBox.AlertAsync("Error", "Failed to open assessment in browser, please retry.\n\nIf this error persists, please report to system administrator.", exc);
            }
        }

        private async Task BackToOverview()
        {
            try
            {
                // Pops the navigation stack back to the AssessmentOverview page, handing it PlanId
                // and ScheduleId.
                await App.NavigatePage(NavigationMethod.PopToDestinationAsync, typeof(AssessmentOverview), PlanId, ScheduleId);
            }
            catch (Exception exc)
            {
                await DialogBox.AlertAsync("Error", "Failed to open assessment in browser, please retry.\n\nIf this error persists, please report to system administrator.", exc);
            }
        }
        #endregion

        /// <summary>
        /// On the overview page only the Web item (priority 1) is returned. On any other page the
        /// list also holds the Overview item first (priority 0).
        /// </summary>
        private List<ToolbarItem> SetToolbarDefaultItems()
        {
            var list = new List<ToolbarItem>();
            
            if(!IsOverviewPage)
            {
                list.Add(new ToolbarItem
                {
                    Text = "Overview",
                    Priority = 0,
                    Order = ToolbarItemOrder.Primary,
                    Icon = "assessment.png",
                    Command = BackToOverviewCommand
                });
            }
            
            list.Add(new ToolbarItem
            {
                Text = "Web",
                Priority = 1,
                Order = ToolbarItemOrder.Primary,
                Icon = "open_browser.png",
                Command = GoToBrowserCommand
            });

            return list;
        }
    }
}
