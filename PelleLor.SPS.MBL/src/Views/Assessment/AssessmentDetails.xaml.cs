/*
 * Code-behind for a Xamarin.Forms page that caches its AssessmentDetailsViewModel from the binding
 * context, has it refresh whenever the page appears, and passes the picked TSS reading type value
 * to it.
 */
using PelleLor.SPS.MBL.ViewModels.Assessment;
using PelleLor.SPS.MBL.XamarinFramework.Entities.Extra;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelleLor.SPS.MBL.Views.Assessment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssessmentDetails : ContentPage
    {        
        private AssessmentDetailsViewModel _assessmentDetailViewModel;


        public AssessmentDetails()
        {
            InitializeComponent();


            // Read after InitializeComponent so a binding context set in XAML is available.
            _assessmentDetailViewModel = BindingContext as AssessmentDetailsViewModel;
        }

        private void TSSReadingType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            var senders = sender as Picker;

            int index = senders.SelectedIndex;
            DropDownListItem result = new DropDownListItem();
            // SelectedIndex is -1 when nothing is picked; the view model is then left unchanged.
            if (index != -1) {
                result = senders.ItemsSource[index] as DropDownListItem;
                _assessmentDetailViewModel.SelectedTSSReadingType = result.Value;

            }



        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Retries the binding context if the constructor found no view model there.
            _assessmentDetailViewModel = _assessmentDetailViewModel ?? BindingContext as AssessmentDetailsViewModel;
            _assessmentDetailViewModel.Refresh();
        }
    }
}
