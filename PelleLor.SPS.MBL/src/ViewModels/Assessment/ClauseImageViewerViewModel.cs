/*
 * Keeps the image gallery for one assessment clause in step with stored data. Stored images are
 * loaded through the clause-image component into SelectedImageViewModel entries, and new camera or
 * gallery images are appended. Entries without an Id are uploaded, and selected entries are
 * deleted. The shared SelectedImageToUploadCollection is edited in place or replaced, and a
 * ModelId on each entry identifies it for preview, selection and deletion. A long-press mode
 * switches taps from opening a preview to toggling selection. OnAppearing must run to register the
 * MessagingCenter handlers that bring in gallery picks and carousel upload or delete requests.
 */
using PelleLor.SPS.MBL.Helpers;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Views.Assessment;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Entities;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using MvvmHelpers;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.ViewModels.Assessment
{
    public class ClauseImageViewerViewModel : BaseViewModel
    {
        /// <summary>
        /// Built in the constructor from App.UnitOfWork; every read, upload and delete of stored
        /// clause images in this class goes through it.
        /// </summary>
        private Business.AssessmentClauseImages.IAssessmentClauseImageComponent _assessmentClauseImageComponent;
        private string _assessmentClauseId;
        private bool _isImageInLongPressMode { get; set; }
        private bool _IsNew;
        private bool _isGalleryToolbarVisible { get; set; }
        private bool _isAddButtonVisible { get; set; }
        private ObservableCollection<SelectedImageViewModel> _selectedImageToUploadCollection;
        private Color _pageOutlineColor { get; set; }
        private bool _isUploadEnable { get; set; }
        public string AssessmentClauseId
        {
            get { return this._assessmentClauseId; }
            set { _assessmentClauseId = value; }
        }

        /// <summary>
        /// Set once by a property initializer, which runs before the constructor body, to a quarter
        /// of the main page width; for example, a width of 360 gives 90. MainPage must already
        /// exist when the view model is created.
        /// </summary>
        public double FlowListViewHeight
        {
            get;set;
        } = (Xamarin.Forms.Application.Current.MainPage.Width / 4);

        /// <summary>
        /// Loads the clause's images synchronously, so the collection is filled before the
        /// constructor returns.
        /// </summary>
        public ClauseImageViewerViewModel(string assessmentClauseId)
        {
            _assessmentClauseId = assessmentClauseId;
            _assessmentClauseImageComponent = new Business.AssessmentClauseImages.AssessmentClauseImageComponent(PelleLor.SPS.MBL.Views.Shared.App.UnitOfWork);

            RefreshClauseImageViewer();
        }

        /// <summary>
        /// The field is replaced before long-press mode is switched off, so the DeselectAllImages
        /// call inside that setter runs over an empty list. LoadImages then assigns through the
        /// property, which raises the change notification the field assignment skipped.
        /// </summary>
        private void RefreshClauseImageViewer()
        {
            _selectedImageToUploadCollection = new ObservableCollection<SelectedImageViewModel>();
            IsEnableOtherFunctions = true;
            IsImageInLongPressMode = false;
            LoadImages();
        }

        private void LoadImages()
        {
            IEnumerable<AssessmentClauseImage> assessmentClauseImageCollection = _assessmentClauseImageComponent.GetAssessmentClauseImage(_assessmentClauseId);
            ConvertToModel(assessmentClauseImageCollection);
        }

        /// <summary>
        /// Each stored image gets a new GUID as ModelId, so ModelIds change on every reload. Id
        /// keeps the stored id, and a non-empty Id is what stops an entry from being uploaded
        /// again. Display and thumbnail share one path built from the image storage folder and
        /// MobileImagePath. Path.Combine returns MobileImagePath unchanged if it is already rooted.
        /// </summary>
        private void ConvertToModel(IEnumerable<AssessmentClauseImage> images)
        {
            string imageStoragePath = FileHelper.GetFileStoragePath(FileStoragePath.Images);
            this.SelectedImageToUploadCollection = new ObservableCollection<SelectedImageViewModel>(images
                .Select(e => new SelectedImageViewModel
                {
                    ModelId = Guid.NewGuid().ToString(),
                    Id = e.Id,
                    ImageSrcDisplay = System.IO.Path.Combine(imageStoragePath, e.MobileImagePath),
                    ImageThumbnail = System.IO.Path.Combine(imageStoragePath, e.MobileImagePath),
                }).ToList());
        }

        /// <summary>
        /// Raises no change notification for itself. Entering the mode shows the gallery toolbar,
        /// which also hides the Add button. Leaving it hides the toolbar and clears every
        /// selection. The outline colour is white in both branches.
        /// </summary>
        public bool IsImageInLongPressMode
        {
            get
            {
                return _isImageInLongPressMode;
            }
            set
            {
                _isImageInLongPressMode = value;

                if (_isImageInLongPressMode)
                {
                    IsGalleryToolbarVisible = true;
                    PageOutlineColor = Color.White;
                }
                else
                {
                    IsGalleryToolbarVisible = false;
                    PageOutlineColor = Color.White;
                    DeselectAllImages();
                }
            }
        }

        /// <summary>
        /// A new Command is built on each read of the property. A long press turns on selection
        /// mode, then handles the image like a tap, so an unselected image becomes selected.
        /// </summary>
        public ICommand LongPressImageCommand
        {
            get
            {
                return new Command(async (sender) =>
                {
                    await LongPressImage(sender);
                });
            }
        }

        /// <summary>
        /// If the mode was already on and the image was already selected, the tap handler deselects
        /// it instead. That can leave the mode again when no selection remains.
        /// </summary>
        private async Task LongPressImage(object sender)
        {
            IsImageInLongPressMode = true;
            await OpenSelectorOrSelectImage(sender);
        }

        public ICommand DisableCommand
        {
            get
            {
                return new Command(sender =>
                {
                    DisableLongPressMode();
                });
            }
        }

        public void DisableLongPressMode()
        {
            IsImageInLongPressMode = false;
        }

        /// <summary>
        /// Keeps the Add button as the exact inverse of the toolbar, so only one of the two is
        /// visible at a time.
        /// </summary>
        public bool IsGalleryToolbarVisible
        {
            get
            {
                return this._isGalleryToolbarVisible;
            }
            set
            {
                _isGalleryToolbarVisible = value;
                IsAddButtonVisible = !_isGalleryToolbarVisible;
                OnPropertyChanged("IsGalleryToolbarVisible");
            }
        }

        public bool IsAddButtonVisible
        {
            get
            {
                return this._isAddButtonVisible;
            }
            set
            {
                _isAddButtonVisible = value;
                OnPropertyChanged("IsAddButtonVisible");
            }
        }
        public Color PageOutlineColor
        {
            get
            {
                return this._pageOutlineColor;
            }
            set
            {
                _pageOutlineColor = value;
                OnPropertyChanged("PageOutlineColor");
            }
        }

        /// <summary>
        /// Set true when an image is added. After uploads and deletes it is recomputed as whether
        /// any IsNew entry remains.
        /// </summary>
        public bool IsUploadEnable
        {
            get
            {
                return this._isUploadEnable;
            }
            set
            {
                _isUploadEnable = value;
                OnPropertyChanged("IsUploadEnable");
            }
        }
        public bool IsNew
        {
            get
            {
                return this._IsNew;
            }
            set
            {
                _IsNew = value;
                OnPropertyChanged("IsNew");
            }
        }
        /// <summary>
        /// Replaced whole by ConvertToModel and DeleteSelected, and edited in place by
        /// AddImageToCollection and the selection methods.
        /// </summary>
        public ObservableCollection<SelectedImageViewModel> SelectedImageToUploadCollection
        {
            get
            {
                return _selectedImageToUploadCollection;
            }
            set
            {
                _selectedImageToUploadCollection = value;
                OnPropertyChanged("SelectedImageToUploadCollection");
            }
        }

        /// <summary>
        /// The gate read by CanExecuteCommand. UploadImage clears it while its confirmation is
        /// open, and RefreshClauseImageViewer sets it again. It raises no change notification.
        /// </summary>
        public bool IsEnableOtherFunctions
        {
            get; set;
        }

        /// <summary>
        /// Finds the tapped entry's position by ModelId. For example, with [A, B, C] and B tapped,
        /// currentIndex is 1. Single throws if no entry or several entries share that ModelId, and
        /// the caller turns that into a generic error alert.
        /// </summary>
        private async Task OpenImagePreview(SelectedImageViewModel selectedImage)
        {
            List<SelectedImageViewModel> imageCollectionToPreview = SelectedImageToUploadCollection.ToList();
            int currentIndex = imageCollectionToPreview
                .Where(x => x.ModelId == selectedImage.ModelId).Select(x => imageCollectionToPreview.IndexOf(x))
                .Single();
            RefreshImageViewer(currentIndex);
        }

        private void RefreshImageViewer(int currentIndex)
        {
            var thisIsAnIosWorkaround = SelectedImageToUploadCollection.ToList();
            string imageLocalPathPrefix = string.Empty;
            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
            {
                imageLocalPathPrefix = "file://";
            }
            var photos = thisIsAnIosWorkaround.Select(s => new Photo
            {
                Title = string.Empty,
                URL = imageLocalPathPrefix + s.ImageSrcDisplay,
                ModelId = s.ModelId
            }).ToList();

            var photoBrowser = new PhotoBrowser
            {
                Photos = photos,
                StartIndex = currentIndex,
                ActionButtonPressed = new Action<int>(async (index) =>
                {
                    // The delete button acts on one photo. It marks only the entry whose ModelId
                    // matches as selected, then reuses DeleteSelected.
                    if (await DialogBox.ConfirmAsync("Confirm", "Are you sure you want to delete selected {0}? This action cannot be undone.".Replace("{0}", "image")))
                    {
                        string modelIdToDelete = photos.ElementAt(index).ModelId;
                        SelectedImageToUploadCollection.ForEach(x =>
                        {
                            x.IsSelected = modelIdToDelete == x.ModelId ? true : false;
                        });
                        await this.DeleteSelected();
                        PhotoBrowser.Close();

                        // photos is the snapshot from before the delete, so its count includes the
                        // removed image. With 3 photos, deleting index 2 reopens at index 1 on the
                        // two that remain, and deleting index 0 reopens at 0. With a single photo
                        // the browser stays closed.
                        if (photos.Count() > 1)
                        {
                            RefreshImageViewer(index == 0 ? index : index - 1);
                        }
                    }
                })
            };
            photoBrowser.Show();
        }

        /// <summary>
        /// This is async void, so its errors never reach the caller. Every exception is caught here:
        /// a declined permission shows the camera permission message, any other the error itself.
        /// </summary>
        private async void OpenCamera()
        {
            try
            {
                var storeOptions = new StoreCameraMediaOptions
                {
                    SaveToAlbum = true,
                    RotateImage = true,
                    PhotoSize = PhotoSize.Medium,
                    Directory = "SHE Performance Scheme",
                    SaveMetaData = true
                };

                // TakePhotoAsync returns null when the user cancels, and then nothing is added.
                var file = await CrossMedia.Current.TakePhotoAsync(storeOptions);
                if (file != null)
                {
                    // The photo is uploaded at once, with no confirmation, together with any other
                    // entries that still lack an Id. The list is then rebuilt from storage.
                    AddImageToCollection(file.Path, "Camera", false);
                    UploadAssessmentPhotoAndRefreshClause();
                }
            }
            catch (MediaPermissionException)
            {
                await DialogBox.AlertAsync("Error", "You have declined permission to access Camera. Please go to phone setting and find 'SHE Performance Sheme' application and check the 'Camera' permission in order for this application to access to the camera.");
            }
            catch (Exception ex)
            {
                await DialogBox.AlertAsync("Error", "Failed to open Camera, please retry.\n\nIf this error persists, please report to system administrator.", ex);
            }
        }

        /// <summary>
        /// Only launches the picker; nothing is added to the collection here. Picked images enter
        /// the list through the ImagesSelected subscription set up in OnAppearing.
        /// </summary>
        private async void OpenGallery()
        {
            await FileHelper.OpenGallery();
        }

        /// <summary>
        /// Each Subscribe is preceded by an Unsubscribe with the same types, message and
        /// subscriber. Repeated calls therefore leave one handler per message instead of stacking
        /// them. The subscriber is Application.Current rather than this view model, so a later
        /// instance's OnAppearing replaces an earlier instance's handlers.
        /// </summary>
        public void OnAppearing()
        {
            MessagingCenter.Unsubscribe<App, List<string>>(
                    Application.Current, "ImagesSelected");
            MessagingCenter.Subscribe<App, List<string>>(
                Application.Current, "ImagesSelected",
                (s, listImagePath) =>
                {
                    try
                    {
                        if (listImagePath != null && listImagePath.Count() > 0)
                        {
                            foreach (string imageFile in listImagePath)
                            {
                                // The temp-folder flag is true only when running on iOS.
                                bool isFromTempFolder = Device.iOS.Equals(Device.RuntimePlatform);
                                AddImageToCollection(imageFile, "Gallery", isFromTempFolder);
                            }

                            // All picked paths are added first, then one upload covers every entry
                            // without an Id, followed by a reload.
                            UploadAssessmentPhotoAndRefreshClause();
                        }
                    }
                    catch (Exception ex)
                    {
                        DialogBox.Alert("Error", string.Format("Failed to display selected image(s). {0}", "\n\nIf this error persists, please report to system administrator."), ex);
                    }
                });

            MessagingCenter.Unsubscribe<CarouselViewModel, SelectedImageViewModel>(
                Application.Current, "UploadImage");
            // Selects only the entry matching the carousel's ModelId and, after confirmation,
            // uploads just that selected pending entry. Unlike the other upload paths, no reload
            // follows. The entry keeps its ModelId and gets its new Id in place.
            MessagingCenter.Subscribe<CarouselViewModel, SelectedImageViewModel>(
                 Application.Current, "UploadImage",
                 async (s, selectedImg) =>
                 {
                     SelectedImageToUploadCollection
                         .ForEach(x =>
                         {
                             x.IsSelected = selectedImg.ModelId == x.ModelId ? true : false;
                         });

                     if (await DialogBox.ConfirmAsync("Confirm", "Are you sure you want to upload {0}?".Replace("{0}", "selected image")))
                     {
                         UploadAssessmentPhotos(true);
                     }
                 });

            MessagingCenter.Unsubscribe<CarouselViewModel, SelectedImageViewModel>(
                Application.Current, "DeleteImage");
            // Uses the same single-entry selection as the upload handler, but deletes without
            // asking for confirmation.
            MessagingCenter.Subscribe<CarouselViewModel, SelectedImageViewModel>(
                 Application.Current, "DeleteImage",
                 async (s, selectedImg) =>
                 {
                     SelectedImageToUploadCollection
                         .ForEach(x =>
                         {
                             x.IsSelected = selectedImg.ModelId == x.ModelId ? true : false;
                         });

                     await this.DeleteSelected();
                 });
        }

        /// <summary>
        /// A null or empty path or location is ignored. The new entry has an empty Id, so the next
        /// upload picks it up. IsNew is true, so DeleteSelected only drops it from the list and
        /// DeleteIsNewSelectedPhotos targets its file.
        /// </summary>
        private void AddImageToCollection(string image, string location, bool isFromTempFolder = false)
        {
            if (!string.IsNullOrEmpty(image) && !string.IsNullOrEmpty(location))
            {
                var selectedImage = new SelectedImageViewModel
                {
                    ImageSrcDisplay = image,
                    ImageThumbnail = image,
                    ImageLocation = location,
                    IsNew = true,
                    Id = string.Empty,
                    IsFromTempFolder = isFromTempFolder
                };

                SelectedImageToUploadCollection.Add(selectedImage);
                IsUploadEnable = true;
            }
        }

        private void SelectImage(SelectedImageViewModel selectedImg)
        {
            selectedImg.IsSelected = true;
            selectedImg.BackgroundColor = Color.FromHex("#1B5CFF");
        }

        /// <summary>
        /// The count is read once before the loop. DeselectImage only changes entry properties, so
        /// the indexes stay valid.
        /// </summary>
        private void DeselectAllImages()
        {
            var selectedImgCount = SelectedImageToUploadCollection.Count;
            for (int i = 0; i < selectedImgCount; i++)
            {
                DeselectImage(SelectedImageToUploadCollection[i], Color.White);
            }
        }

        private void DeselectImage(SelectedImageViewModel selectedImg, Color selectedColor)
        {
            selectedImg.IsSelected = false;
            selectedImg.BackgroundColor = selectedColor;
        }

        public ICommand AddCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await OpenSelector();
                });
            }
        }

        /// <summary>
        /// The tap handler for an image. Its can-execute callback reads IsEnableOtherFunctions
        /// through CanExecuteCommand.
        /// </summary>
        public ICommand SelectedCommand
        {
            get
            {
                return new Command(async (sender) =>
                {
                    await OpenSelectorOrSelectImage(sender);
                }, (sender) =>
                {
                   return CanExecuteCommand();
                });
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await ConfirmDeleteSelected();
                }, CanExecuteCommand);
            }
        }

        public ICommand UploadCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await UploadImage();
                });
            }
        }

        /// <summary>
        /// Deletes the local file of every entry still marked IsNew, whether selected or not. The
        /// entries themselves stay in the collection.
        /// </summary>
        public void DeleteIsNewSelectedPhotos()
        {
            List<SelectedImageViewModel> imagesInTempCollection = SelectedImageToUploadCollection
                .Where(imgCol => imgCol.IsNew).ToList();
            foreach (var tempPhoto in imagesInTempCollection)
            {
                FileHelper.DeleteFile(tempPhoto.ImageSrcDisplay);
            }
        }

        /// <summary>
        /// Checks the gate itself, because this command has no can-execute callback. The gate is
        /// closed only while the confirmation dialog is open.
        /// </summary>
        private async Task UploadImage()
        {
            try
            {
                if (CanExecuteCommand())
                {
                    IsEnableOtherFunctions = false;
                    if (await DialogBox.ConfirmAsync("Confirm", "Are you sure you want to upload {0}?".Replace("{0}", "all image(s)")))
                    {
                        UploadAssessmentPhotoAndRefreshClause();
                    }
                    IsEnableOtherFunctions = true;
                }
            }
            catch (Exception ex)
            {
                await DialogBox.AlertAsync("Assessment Clause Image Upload", "Failed to upload image(s)", ex);
            }
        }

        /// <summary>
        /// Uploads all pending entries, then rebuilds the list from storage. Uploaded images come
        /// back with fresh ModelIds and stored paths, and long-press mode ends.
        /// </summary>
        private void UploadAssessmentPhotoAndRefreshClause()
        {
            UploadAssessmentPhotos(false);
            RefreshClauseImageViewer();
        }

        /// <summary>
        /// Pending means an empty Id and, when selectedOnly is true, also selected. The progress
        /// dialog is disposed by the using block before the catch runs.
        /// </summary>
        private void UploadAssessmentPhotos(bool selectedOnly = false)
        {
            string fileNameToDelete = string.Empty;
            try
            {
                using (var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Uploading...", null, null, true, Acr.UserDialogs.MaskType.Black))
                {
                    var photoToUpload = SelectedImageToUploadCollection
                            .Where(imgCol => string.IsNullOrEmpty(imgCol.Id)
                                && (selectedOnly ? imgCol.IsSelected : true))
                            .ToList();
                    // Integer division: 3 photos give steps of 33, so the bar ends at 99. With no
                    // photos the step is 0, which avoids dividing by zero.
                    var uploadPercentageInc = photoToUpload.Count > 0 ? 100 / photoToUpload.Count : 0;
                    int uploadCtr = 0;
                    for (int i = 0; i < photoToUpload.Count; i++)
                    {
                        var assessmentImage = AssessmentHelper.BuildAssessmentImageFromPhotos(photoToUpload[i], _assessmentClauseId);
                        // Recorded before the upload call, so if that call throws, this holds the
                        // failing image's MobileImagePath.
                        fileNameToDelete = assessmentImage.MobileImagePath;

                        string assessmentClauseImageId = _assessmentClauseImageComponent.UploadAssessmentClauseImage(assessmentImage);

                        // The stored id returned by the upload is written onto the entry whose
                        // ModelId matches, and the entry stops counting as new. Photos uploaded
                        // before a failure keep these updates.
                        SelectedImageToUploadCollection
                        .ForEach(x =>
                        {
                            x.IsNew = photoToUpload[i].ModelId == x.ModelId ? false : x.IsNew;
                            x.Id = photoToUpload[i].ModelId == x.ModelId ? assessmentClauseImageId : x.Id;
                        });

                        uploadCtr++;
                        progress.PercentComplete = uploadCtr * uploadPercentageInc;
                    }

                    IsUploadEnable = SelectedImageToUploadCollection.Where(x => x.IsNew).Count() > 0;
                }
            }
            catch (Exception ex)
            {
                // Empty when the failure came before any image was built, in which case no file is
                // deleted.
                if (!string.IsNullOrEmpty(fileNameToDelete))
                {
                    string path = FileHelper.GetFileStoragePath(FileStoragePath.Images);
                    FileHelper.DeleteFile(System.IO.Path.Combine(path, fileNameToDelete));
                }
                DialogBox.Alert("Error", "Failed to upload image(s), please retry.\n\nIf this error persists, please report to system administrator.", ex);
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return new Command(sender => Close(sender));
            }
        }

        private bool CanExecuteCommand()
        {
            return IsEnableOtherFunctions;
        }

        /// <summary>
        /// Leaves long-press mode first, so any selection is cleared. The action sheet returns the
        /// pressed button's text; "Cancel" or a null result matches neither branch. OpenCamera and
        /// OpenGallery are async void, so this method does not wait for them.
        /// </summary>
        private async Task OpenSelector()
        {
            DisableLongPressMode();
            string result = await Application.Current.MainPage.DisplayActionSheet("Please choose location of your image(s). Maximum 15 images selection.", "Cancel", null, "Camera", "Gallery");
            if (!string.IsNullOrEmpty(result))
            {
                if (result.Equals("Camera"))
                {
                    OpenCamera();
                }
                else if (result.Equals("Gallery"))
                {
                    OpenGallery();
                }
            }
        }


        /// <summary>
        /// In long-press mode a tap toggles selection, and deselecting the last selected image
        /// leaves the mode. Otherwise the tap opens the preview. Any failure, including a sender
        /// that is not a SelectedImageViewModel, shows the fixed gallery message without the
        /// exception.
        /// </summary>
        private async Task OpenSelectorOrSelectImage(object sender)
        {
            string message = "Failed to open Gallery, please retry.\n\nIf this error persists, please report to system administrator.";
            try
            {
                SelectedImageViewModel selectedImg = (SelectedImageViewModel)sender;
                if (IsImageInLongPressMode)
                {
                    if (selectedImg.IsSelected)
                    {
                        DeselectImage(selectedImg, Color.White);
                        CheckIfNoSelectedImage();
                    }
                    else
                    {
                        SelectImage(selectedImg);
                    }
                }
                else
                {
                    await OpenImagePreview(selectedImg);
                }
            }
            catch (Exception ex)
            {
                await DialogBox.AlertAsync("Error", message);
            }
        }

        private async Task ConfirmDeleteSelected()
        {
            if (await DialogBox.ConfirmAsync("Confirm", "Are you sure you want to delete selected {0}? This action cannot be undone.".Replace("{0}", "image(s)")))
            {
                await this.DeleteSelected();
            }
        }

        /// <summary>
        /// Works on a list copy of the selected entries, because the loop replaces the live
        /// collection.
        /// </summary>
        private async Task DeleteSelected()
        {
            List<SelectedImageViewModel> imagesInTempCollection = SelectedImageToUploadCollection
                .Where(imgCol => imgCol.IsSelected).ToList();
            if(imagesInTempCollection.Count() > 0)
            {
                using (var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Deleting...", null, null, true, Acr.UserDialogs.MaskType.Gradient))
                {
                    // Integer step, as in the upload method; the count is at least 1 inside this
                    // branch.
                    var deleteCtrPercentageInc = 100 / imagesInTempCollection.Count;
                    int deleteCtr = 0;
                    for (int i = imagesInTempCollection.Count - 1; i > -1; i--)
                    {
                        SelectedImageViewModel tempPhoto = imagesInTempCollection[i];
                        // Each pass builds a new collection without this entry, which raises a
                        // change notification every time. The entry leaves the list before its
                        // stored record is touched.
                        SelectedImageToUploadCollection = new ObservableCollection<SelectedImageViewModel>(SelectedImageToUploadCollection.Where(x => x.ModelId != tempPhoto.ModelId).ToList());
                        // Only already-stored images are deleted from the component and from disk.
                        // New entries just leave the list and keep their files.
                        if (!tempPhoto.IsNew)
                        {
                            _assessmentClauseImageComponent.DeleteAssessmentClauseImage(tempPhoto.Id);
                            FileHelper.DeleteFile(tempPhoto.ImageSrcDisplay);
                        }

                        deleteCtr++;
                        progress.PercentComplete = deleteCtr * deleteCtrPercentageInc;
                    }
                } //close progress dialog

                // When nothing is left to select, long-press mode ends, which also restores the
                // Add button.
                if (SelectedImageToUploadCollection != null && SelectedImageToUploadCollection.Count() < 1)
                {
                    DisableLongPressMode();
                }

                IsUploadEnable = SelectedImageToUploadCollection.Where(x => x.IsNew).Count() > 0;
            }
            else
            {
                await DialogBox.AlertAsync("Information", "No image selected");
            }
        }

        /// <summary>
        /// Pops the current page from the master-detail navigation stack; sender is not used.
        /// </summary>
        private async void Close(object sender)
        {
            await App.MasterDetail.Detail.Navigation.PopAsync();
        }

        /// <summary>
        /// Leaves long-press mode once no entry is selected, so the toolbar disappears with the
        /// last selection.
        /// </summary>
        private void CheckIfNoSelectedImage()
        {
            if (!SelectedImageToUploadCollection.Any(x => x.IsSelected))
            {
                DisableLongPressMode();
            }
        }
    }
}
