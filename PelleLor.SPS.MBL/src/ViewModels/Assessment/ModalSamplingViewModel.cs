/*
 * Backs a popup that adds a sampling under an assessment criteria or renames an existing one. The
 * SamplingModel constructor opens it in edit mode and copies in the sampling's id, title and
 * criteria id. The string constructor opens it in add mode with only the criteria id. SaveCommand
 * validates the title, then updates or adds through the sampling component, shows a success alert
 * and closes the popup.
 */
using PelleLor.SPS.MBL.Business.AssessmentSamplings;
using PelleLor.SPS.MBL.Models.Assessments;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Exceptions;
using PelleLor.SPS.MBL.XamarinFramework.Validations;
using Rg.Plugins.Popup.Extensions;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.ViewModels.Assessment
{
    public class ModalSamplingViewModel : ValidatableBase
    {
        private IAssessmentSamplingComponent _assessmentSamplingComponent;
        private string _aSamplingTitle;
        /// <summary>
        /// Set only by the SamplingModel constructor. It chooses between UpdateSamplingTitle and
        /// AddSampling, and it picks the wording of the error alerts.
        /// </summary>
        private bool IsEditPage { get; set; }
        public string ACriteriaId { get; set; }
        public string ASamplingId { get; set; }
        /// <summary>
        /// Default title for add mode; the edit constructor replaces it.
        /// </summary>
        public string PageTitle { get; set; } = "Add New Sampling";
        /// <summary>
        /// Checked by ValidateProperties before any save, and the Display attribute supplies the
        /// field name "Sampling Title".
        /// </summary>
        [Required]
        [Display(Name = "Sampling Title")]
        public string ASamplingTitle
        {
            get { return _aSamplingTitle; }
            set { SetProperty(ref _aSamplingTitle, value); }
        }
        public ModalSamplingViewModel(SamplingModel sampling)
        {
            _assessmentSamplingComponent = new AssessmentSamplingComponent(App.UnitOfWork);

            // ASamplingId is set only here, so in add mode it stays null and only ACriteriaId is
            // sent.
            ASamplingId = sampling.Id;
            ASamplingTitle = sampling.Title;
            PageTitle = "Edit Sampling";
            ACriteriaId = sampling.AssessmentCriteria_Id;
            IsEditPage = true;
        }
        public ModalSamplingViewModel(string aCriteriaId)
        {
            _assessmentSamplingComponent = new AssessmentSamplingComponent(App.UnitOfWork);
            ACriteriaId = aCriteriaId;
        }
        public ICommand SaveCommand
        {
            get
            {
                return new Command(
                    execute: async () =>
                    {
                        await UpdateSampling();
                    });
            }
        }
        private async Task UpdateSampling()
        {
            try
            {
                // If validation fails, nothing is saved, no alert is shown and the popup stays
                // open.
                if (ValidateProperties())
                {
                    if (IsEditPage)
                    {
                        _assessmentSamplingComponent.UpdateSamplingTitle(ASamplingId, ASamplingTitle);
                    }
                    else
                    {
                        _assessmentSamplingComponent.AddSampling(ACriteriaId, ASamplingTitle);
                    }
                    // The popup is popped only after the success alert's task completes.
                    await DialogBox.AlertAsync("Success", "Record has been successfully saved.");
                    await App.MasterDetail.Detail.Navigation.PopPopupAsync();
                }
            }
            catch (RecordNotFoundException ex)
            {
                // A missing record and any other exception lead to the same message, and the popup
                // stays open for another try.
                await DialogBox.AlertAsync("Error", IsEditPage ? "Failed to update sampling, please retry.\n\nIf this error persists, please report to system administrator." : "Failed to add sampling, please retry.\n\nIf this error persists, please report to system administrator.", ex);
            }
            catch (Exception ex)
            {
                await DialogBox.AlertAsync("Error", IsEditPage ? "Failed to update sampling, please retry.\n\nIf this error persists, please report to system administrator." : "Failed to add sampling, please retry.\n\nIf this error persists, please report to system administrator.", ex);
            }
        }

        /// <summary>
        /// Closes the popup without saving anything.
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
