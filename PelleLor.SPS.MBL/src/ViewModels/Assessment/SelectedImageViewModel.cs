/*
 * Describes one image in a selectable image list. Each instance gets a fresh GUID in ModelId,
 * separate from Id, and only BackgroundColor raises change notifications.
 */
using MvvmHelpers;
using System;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.ViewModels.Assessment
{
    public class SelectedImageViewModel : BaseViewModel
    {
        public string ModelId { get; set; }
        public string Id { get; set; }
        public string ImageSrcDisplay { get; set; }
        public string ImageThumbnail { get; set; }
        /// <summary>
        /// Starts white, and setting it notifies under the literal name "BackgroundColor".
        /// </summary>
        private Color _backgroundColor { get; set; } = Color.White;
        public Color BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
            set
            {
                _backgroundColor = value;
                OnPropertyChanged("BackgroundColor");
            }
        }
        public bool IsSelected { get; set; }
        public string ImageLocation { get; set; }
        public bool IsNew { get; set; }
        public SelectedImageViewModel() {
            ModelId = Guid.NewGuid().ToString();
        }
        public bool IsFromTempFolder { get; set; }
    }
}
