/*
 * Hosts the clause image page and hands its lifecycle events to view models: on appearing it takes
 * the bound ClauseImageViewerViewModel and forwards OnAppearing, on disappearing it refreshes the
 * clause view model given at construction, and on back it first leaves long-press mode.
 */
using PelleLor.SPS.MBL.ViewModels;
using PelleLor.SPS.MBL.ViewModels.Assessment;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelleLor.SPS.MBL.Views.AssessmentPlan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClauseImageViewer : ContentPage
    {
        private ClauseImageViewerViewModel _clauseImageViewerViewModel;
        private AssessmentClauseViewModel _assessmentClauseViewModel;

        public ClauseImageViewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The clause view model kept here is refreshed whenever this page disappears.
        /// </summary>
        public ClauseImageViewer(string pageTitle, AssessmentClauseViewModel assessmentClauseViewModel)
        {
            InitializeComponent();

            Title = pageTitle;

            _assessmentClauseViewModel = assessmentClauseViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The BindingContext must be a ClauseImageViewerViewModel by the time the page
            // appears.
            _clauseImageViewerViewModel = BindingContext as ClauseImageViewerViewModel;

            _clauseImageViewerViewModel.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _assessmentClauseViewModel.Refresh();
        }

        protected override bool OnBackButtonPressed()
        {
            _clauseImageViewerViewModel = BindingContext as ClauseImageViewerViewModel;

            // While the gallery toolbar shows, back only ends long-press mode and returning true
            // keeps the page open.
            if (_clauseImageViewerViewModel.IsGalleryToolbarVisible)
            {
                _clauseImageViewerViewModel.DisableLongPressMode();

                return true;
            }

            // On iOS, newly selected photos are deleted before the normal back navigation runs.
            if (Device.RuntimePlatform == Device.iOS)
            {
                _clauseImageViewerViewModel.DeleteIsNewSelectedPhotos();
            }

            return base.OnBackButtonPressed();
        }
    }
}
