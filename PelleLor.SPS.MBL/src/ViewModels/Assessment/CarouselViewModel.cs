/*
 * Backs an image carousel: it holds the images as SelectedImageViewModel items, tracks the shown
 * position, and lets the user upload, delete or close. Upload and delete only broadcast the
 * current image through MessagingCenter as "UploadImage" or "DeleteImage", and the storage work is
 * left to subscribers. Changing the position recomputes IsUploadEnable from the current image's
 * IsNew flag, and uploading clears that flag. Deleting also trims the local collection, and
 * removing the last image pops the page.
 */
using PelleLor.SPS.MBL.Business.AssessmentClauseImages;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using MvvmHelpers;
using PelleLor.SPS.MBL.Views.Shared;

namespace PelleLor.SPS.MBL.ViewModels.Assessment
{
    public class CarouselViewModel : BaseViewModel
    {
        private IAssessmentClauseImageComponent _assessmentClauseImageComponent;
        public ObservableCollection<SelectedImageViewModel> _ImageCollection;
        private int _PositionIndex;

        public ObservableCollection<SelectedImageViewModel> ImageCollection
        {
            get { return _ImageCollection; }
            set
            {
                _ImageCollection = value;
                OnPropertyChanged(nameof(ImageCollection));
            }
        }

        /// <summary>
        /// Every position change rechecks the upload button, so for a non-empty ImageCollection the
        /// index must be in range or the indexer in CurrentSelectedImage throws.
        /// </summary>
        public int PositionIndex
        {
            get { return _PositionIndex; }
            set
            {
                _PositionIndex = value;
                OnPropertyChanged(nameof(PositionIndex));
                EnableDisableUpload();
            }
        }

        private void EnableDisableUpload()
        {
            if (CurrentSelectedImage.IsNew)
            {
                IsUploadEnable = true;
            }
            else
            {
                IsUploadEnable = false;
            }
        }

        /// <summary>
        /// An empty or missing collection yields a fresh SelectedImageViewModel, so reads made
        /// before any images are added don't index into an empty list.
        /// </summary>
        public SelectedImageViewModel CurrentSelectedImage
        {
            get
            {
                if (ImageCollection is null || ImageCollection.Count <= 0) { return new SelectedImageViewModel(); }
                return ImageCollection[PositionIndex];
            }
        }

        private bool _isUploadEnable { get; set; }

        public bool IsUploadEnable
        {
            get
            {
                return _isUploadEnable;
            }
            set
            {
                _isUploadEnable = value;
                OnPropertyChanged(nameof(IsUploadEnable));
            }
        }

        public string AssessmentClauseId { get; set; }

        /// <summary>
        /// The backing fields are assigned directly, so no change notice or upload check runs
        /// during construction.
        /// </summary>
        public CarouselViewModel()
        {
            _assessmentClauseImageComponent = new AssessmentClauseImageComponent(Views.Shared.App.UnitOfWork);
            _PositionIndex = 0;
            _ImageCollection = new ObservableCollection<SelectedImageViewModel>();
        }

        public ICommand UploadCommand
        {
            get
            {
                return new Command(
                    () =>
                    {
                        UploadSelectedImage();
                    });
            }
        }

        private void UploadSelectedImage()
        {
            // MessagingCenter delivers synchronously and the message goes out before IsNew is
            // cleared, so subscribers still see the image as new. Clearing the flag afterwards
            // disables upload for this image.
            MessagingCenter.Send(this, "UploadImage", CurrentSelectedImage);
            CurrentSelectedImage.IsNew = false;
            EnableDisableUpload();
        }

        public ICommand DeleteCommand
        {
            get
            {
                return new Command(
                    async () =>
                    {
                        await DeleteSelectedImage();
                    });
            }
        }

        private async Task DeleteSelectedImage()
        {
            if (await DialogBox.ConfirmAsync("Confirm", "Are you sure you want to delete selected {0}? This action cannot be undone.".Replace("{0}", "image"), "OK", "Cancel"))
            {
                // The delete message goes out before the local list changes, so subscribers
                // receive the image that was on screen.
                MessagingCenter.Send(this, "DeleteImage", CurrentSelectedImage);

                if (ImageCollection.Count > 1)
                {
                    // The list is copied, changed and wrapped in a new collection so the setter
                    // raises a single change notice. After deleting the last item the position
                    // moves back onto the new last one.
                    List<SelectedImageViewModel> list = new List<SelectedImageViewModel>(ImageCollection);

                    list.RemoveAt(PositionIndex);
                    // For example, with three images at position 2, removal leaves two and the
                    // position becomes 1, while deleting at position 0 keeps position 0.
                    if (PositionIndex >= list.Count) PositionIndex = list.Count - 1;

                    ImageCollection = new ObservableCollection<SelectedImageViewModel>(list);
                }
                else
                {
                    // With one image left, the collection is emptied and the page is closed, since
                    // there is nothing more to show.
                    ImageCollection = new ObservableCollection<SelectedImageViewModel>();
                    await BackTo();
                }
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return new Command(
                    async () =>
                    {
                        await BackTo();
                    });
            }
        }

        private async Task BackTo()
        {
            // Closes the carousel by popping the top page of the master-detail navigation stack;
            // both the close command and deleting the last image use this.
            await (Views.Shared.App.MasterDetail.Detail as Xamarin.Forms.NavigationPage).PopAsync();
        }
    }
}
