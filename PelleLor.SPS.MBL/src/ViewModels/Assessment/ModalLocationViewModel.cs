/*
 * Backs a popup that adds a location to an assessment schedule or edits an existing one. The
 * LocationViewModel constructor sets edit mode; the schedule-id constructor sets add mode. Both
 * end in LoadLocations, which fills the sorted dropdown and preselects the current location
 * through LocationSelectedIndex, whose setter copies the item into SelectedLocation. UpdateCommand
 * validates, maps the fields to an AssessmentLocation and saves it. It creates when there is no id
 * and updates otherwise, then confirms and pops the popup. Failures are shown in dialogs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using PelleLor.SPS.MBL.Business.AssessmentLocations;
using PelleLor.SPS.MBL.Business.MaintenanceLists;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Entities.Extra;
using PelleLor.SPS.MBL.XamarinFramework.Exceptions;
using PelleLor.SPS.MBL.XamarinFramework.Validations;
using PelleLor.SPS.Repository.Entities.Maintenance;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.ViewModels.Assessment
{
    public class ModalLocationViewModel : ValidatableBase
    {
        #region Private Fields
        private IMaintenanceListComponent _maintenanceListComponent;
        private IAssessmentLocationComponent _assessmentLocationComponent;
        private string _assessmentPlanId { get; set; }
        private string _assessmentScheduleId { get; set; }
        private string _assessmentLocationId { get; set; }
        private DropDownListItem _selectedLocation;
        private string _wpcRepresentative;
        /// <summary>
        /// Only chooses the wording of the failure message; whether to create or update is decided
        /// by the location id.
        /// </summary>
        private bool IsEditPage { get; set; }
        #endregion

        #region Public Property
        /// <summary>
        /// Set indirectly whenever LocationSelectedIndex becomes 0 or more; the save reads its
        /// Value and Text.
        /// </summary>
        [Display(Name = "Location")]
        [Required]
        public DropDownListItem SelectedLocation
        {
            get => _selectedLocation;
            set => SetProperty(ref _selectedLocation, value);
        }

        [Required]
        [Display(Name = "WPC Representative")]
        public string WPCRepresentative
        {
            get => _wpcRepresentative;
            set => SetProperty(ref _wpcRepresentative, value);
        }

        private List<DropDownListItem> _listLocation = new List<DropDownListItem>();
        /// <summary>
        /// Unlike the SetProperty-backed properties, this setter raises the change notification
        /// even when the same list is assigned again.
        /// </summary>
        public List<DropDownListItem> ListLocation
        {
            get => _listLocation;
            set
            {
                _listLocation = value;
                OnPropertyChanged("ListLocation");
            }
        }

        public string PageTitle { get; set; } = "Add New Location";
        #endregion

        /// <summary>
        /// Edit mode: the schedule id comes from the location being edited, and the title is
        /// overridden.
        /// </summary>
        public ModalLocationViewModel(LocationViewModel location)
        {
            _maintenanceListComponent = new MaintenanceListComponent(App.UnitOfWork);
            _assessmentLocationComponent = new AssessmentLocationComponent(App.UnitOfWork);
            _assessmentLocationId = location.Id;
            PageTitle = "Edit Location";
            _assessmentScheduleId = location.AssessmentSchedule_Id;
            IsEditPage = true;
            LoadLocations();
        }

        /// <summary>
        /// Add mode: there is no location id, so LoadLocations works from a blank
        /// AssessmentLocation.
        /// </summary>
        public ModalLocationViewModel(string aScheduleId)
        {
            _maintenanceListComponent = new MaintenanceListComponent(App.UnitOfWork);
            _assessmentLocationComponent = new AssessmentLocationComponent(App.UnitOfWork);
            _assessmentScheduleId = aScheduleId;
            LoadLocations();
        }

        /// <summary>
        /// In add mode Location_Id is null: the filter gets String.Empty, FindIndex finds no match,
        /// the index stays -1 and nothing is preselected. In edit mode the stored Location_Id is
        /// passed to the filter and looked up in the list.
        /// </summary>
        private void LoadLocations()
        {
            var assessmentLocation = new AssessmentLocation();
            if (!String.IsNullOrEmpty(_assessmentLocationId))
            {
                assessmentLocation = _assessmentLocationComponent.GetAssessmentLocationById(_assessmentLocationId);
            }

            var filteredLocations = _maintenanceListComponent.GetFilteredLocation(_assessmentScheduleId, assessmentLocation.Location_Id ?? String.Empty);

            ConvertToModel(filteredLocations.ToList());
            // Must run after ConvertToModel, because the index points into the sorted
            // ListLocation. Example: the list is [A (a1), B (b2)] and Location_Id is "B2"; the
            // case-insensitive match gives 1, so SelectedLocation becomes B.
            LocationSelectedIndex = ListLocation.FindIndex(x => x.Value.Equals(assessmentLocation.Location_Id, StringComparison.OrdinalIgnoreCase));
            WPCRepresentative = assessmentLocation.WPCRepresentative;
        }

        /// <summary>
        /// Sorting by Text means the dropdown order, and so every index, follows titles rather than
        /// the source order.
        /// </summary>
        private void ConvertToModel(IEnumerable<SPSLocation> filteredLocations)
        {
            ListLocation = filteredLocations.Select(x => new DropDownListItem
            {
                Text = x.Title,
                Value = x.Id
            }).OrderBy(x => x.Text).ToList();
        }

        #region Commands
        public ICommand UpdateCommand
        {
            // A new Command is created on each get.
            get { return new Command(async (sender) => { await CreateOrUpdateLocation(sender); }); }
        }

        private async Task CreateOrUpdateLocation(object sender)
        {
            try
            {
                // When validation fails, nothing is saved and the popup stays open without a
                // message from this method.
                if (ValidateProperties())
                {
                    // The loading dialog is disposed at the end of the using block, before the
                    // success alert appears.
                    using (IProgressDialog prog = UserDialogs.Instance.Loading("Saving...", null, null, true, null))
                    {
                        //Map UI Model to Database Model
                        var assessmentLocation = new AssessmentLocation
                        {
                            Id = _assessmentLocationId,
                            AssessmentPlan_Id = _assessmentPlanId,
                            AssessmentSchedule_Id = _assessmentScheduleId,
                            Location_Id = SelectedLocation.Value,
                            Location_Title = SelectedLocation.Text,
                            WPCRepresentative = WPCRepresentative
                        };

                        //Create or Update
                        if (String.IsNullOrEmpty(assessmentLocation.Id))
                            _assessmentLocationComponent.CreateAssessmentLocation(assessmentLocation);
                        else
                            _assessmentLocationComponent.UpdateAssessmentLocation(assessmentLocation);
                    }

                    // The popup is popped only after the user dismisses this alert.
                    await DialogBox.AlertAsync("Success", "Record has been successfully saved.", null);
                    await (App.MasterDetail.Detail as INavigation).PopPopupAsync();
                }
            }
            catch (RecordNotFoundException nrfex)
            {
                // This more specific catch comes before the general one, so its own message is
                // shown instead of the generic text.
                await DialogBox.AlertAsync("Error", nrfex.Message, null);
            }
            catch (Exception ex)
            {
                // The exception is passed with a message chosen by mode: update wording for edit,
                // add wording otherwise.
                await DialogBox.AlertAsync("Error", (IsEditPage) ? "Failed to update location, please retry.\n\nIf this error persists, please report to system administrator." : "Failed to add location, please retry.\n\nIf this error persists, please report to system administrator.", ex);
            }
        }


        public ICommand CloseCommand
        {
            get { return new Command(async (sender) => { await ClosePopup(sender); }); }
        }

        private async Task ClosePopup(object sender)
        {
            await (App.MasterDetail.Detail as INavigation).PopPopupAsync();
        }
        #endregion

        /// <summary>
        /// -1 means no selection. The setter does nothing when the value is unchanged, and a
        /// negative value leaves SelectedLocation as it was.
        /// </summary>
        private int _locationSelectedIndex = -1;
        public int LocationSelectedIndex
        {
            get => _locationSelectedIndex;
            set
            {
                if (_locationSelectedIndex != value)
                {
                    _locationSelectedIndex = value;
                    OnPropertyChanged("LocationSelectedIndex");

                    if (_locationSelectedIndex >= 0)
                    {
                        SelectedLocation = ListLocation[_locationSelectedIndex];
                    }
                }
            }
        }
    }
}
