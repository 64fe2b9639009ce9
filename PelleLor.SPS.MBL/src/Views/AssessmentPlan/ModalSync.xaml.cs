/*
 * Popup page that shows a pending task by binding its XAML to a ModalSyncViewModel built from that
 * task.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelleLor.SPS.MBL.Models.PendingTasks;
using PelleLor.SPS.MBL.ViewModels.Assessment;
using PelleLor.SPS.MBL.Helpers;
using Rg.Plugins.Popup.Pages;

namespace PelleLor.SPS.MBL.Views.AssessmentPlan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalSync : PopupPage
    {

        public ModalSync(PendingTaskModel model)
        {
            InitializeComponent();
            // The controls from the XAML exist by now, so their bindings read from this view
            // model.
            BindingContext = new ModalSyncViewModel(model);
        }
    }
}
