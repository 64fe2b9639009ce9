/*
 * Backs a popup that adds or edits the findings text of one assessment clause. The constructor
 * builds a clause component and a sampling component over App.UnitOfWork, stores the ids, and
 * picks the title and edit flag from whether the incoming findings are empty. SaveCommand writes
 * the findings, refreshes the sampling status and closes the popup, while CloseCommand only closes
 * it. For a mandatory finding, validation gates saving, and the sampling status is refreshed again
 * when the page disappears.
 */
using PelleLor.SPS.MBL.Business.AssessmentClauses;
using PelleLor.SPS.MBL.Business.AssessmentSamplings;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Validations;
using Rg.Plugins.Popup.Extensions;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.ViewModels.Assessment
{
    public class FindingsViewModel : ValidatableBase
    {
        private string _assessmentSamplingId;
        private IAssessmentClauseComponent _assessmentClauseComponent;
        private IAssessmentSamplingComponent _assessmentSamplingComponent;
        private string _assessmentClauseId;
        private string _findingPageTitle;
        private string _findings;
        public string AssessmentClauseId
        {
            get { return _assessmentClauseId; }
            set { _assessmentClauseId = value; }
        }
        public string FindingPageTitle
        {
            get { return _findingPageTitle; }
            set { _findingPageTitle = value; }
        }
        private bool IsEditPage { get; set; }
        public bool IsMandatory { get; set; }
        
        /// <summary>
        /// The Required rule only takes effect when IsMandatory is true. Only then does the value
        /// go through SetProperty, and only then is validation run before saving; otherwise the
        /// setter is a plain assignment.
        /// </summary>
        [Required]
        public string Findings
        {
            get { return _findings; }
            set
            {
                if (IsMandatory)
                {
                    SetProperty(ref _findings, value);
                }
                else
                {
                    _findings = value;
                }
            }
        }

        public FindingsViewModel(string assessmentClauseId, string assessmentSamplingId, string findings, bool isMandatory = false)
        {
            _assessmentClauseComponent = new AssessmentClauseComponent(App.UnitOfWork);
            _assessmentSamplingComponent = new AssessmentSamplingComponent(App.UnitOfWork);

            _assessmentClauseId = assessmentClauseId;
            _assessmentSamplingId = assessmentSamplingId;
            // Findings is assigned before IsMandatory, so this first value always takes the
            // plain-assignment branch.
            Findings = findings;
            IsMandatory = isMandatory;
            if (string.IsNullOrEmpty(findings))
            {
                FindingPageTitle = "Add Findings";
                IsEditPage = false;
            }
            else
            {
                FindingPageTitle = "Edit Findings";
                IsEditPage = true;
            }
        }

        /// <summary>
        /// A new Command is built on every read, and it passes its parameter through to
        /// SaveFindings.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return new Command(
                    execute: async (sender) =>
                    {
                        await SaveFindings(sender);
                    });
            }
        }
        private async Task SaveFindings(object sender)
        {
            try
            {
                // Non-mandatory findings skip validation and can be saved empty. Mandatory ones
                // must pass ValidateProperties, or nothing is written and the popup stays open.
                // The popup closes only after both updates return.
                if (!IsMandatory || ValidateProperties())
                {
                    _assessmentClauseComponent.UpdateFindingByAssessmentClauseId(_assessmentClauseId, Findings);
                    _assessmentSamplingComponent.UpdateSamplingStatus(_assessmentSamplingId);
                    await App.MasterDetail.Detail.Navigation.PopPopupAsync();
                }
            }
            catch (Exception ex)
            {
                // Any failure leaves the popup open and shows an alert whose wording follows
                // IsEditPage.
                await DialogBox.AlertAsync("Error", IsEditPage ? "Failed to update findings, please retry.\n\nIf this error persists, please report to system administrator." : "Failed to add findings, please retry.\n\nIf this error persists, please report to system administrator.", ex);
            }
        }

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

        /// <summary>
        /// For a mandatory finding, the sampling status is refreshed whenever the page goes away.
        /// This includes after a save that has already refreshed it.
        /// </summary>
        public void OnDisappearing()
        {
            if (IsMandatory)
            {
                _assessmentSamplingComponent.UpdateSamplingStatus(_assessmentSamplingId);
            }
        }
    }
}
