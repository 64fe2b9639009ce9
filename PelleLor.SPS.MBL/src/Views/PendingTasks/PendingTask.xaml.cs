/*
 * Binds a page to a fresh PendingTaskViewModel, clears the unit of work's current assessment plan
 * id each time the page appears, and hands list taps to the app's shared deselect helper.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using UserDialogs = Acr.UserDialogs.UserDialogs;
using PelleLor.SPS.MBL.ViewModels;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.Views.AssessmentPlan;

namespace PelleLor.SPS.MBL.Views.PendingTasks
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PendingTask : ContentPage
    {
        public PendingTask()
        {
            InitializeComponent();
            BindingContext = new PendingTaskViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Skips the reset when no unit of work exists yet.
            if (App.UnitOfWork != null)
            {
                App.UnitOfWork.CurrentAssessmentPlanId = null;
            }
        }
        
        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Delegates deselection to the shared helper.
            App.ItemTappedDeselect(sender, e);
        }
    }
}
