namespace PelleLor.SPS.MBL.Views.Shared
{
    using PelleLor.SPS.MBL.Views.PendingTasks;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Master : MasterDetailPage
    {
        #region -- Constructor --
        public Master()
        {
            this.InitializeComponent();
            // Pages are assigned only where the XAML left them unset, since a MasterDetailPage
            // needs both Master and Detail before it is shown.
            if (this.Master == null)
            {
                this.Master = new LeftNavigation();
            }

            if (this.Detail == null)
            {
                this.Detail = new NavigationPage(new PendingTask());
            }
            App.MasterDetail = this;
        }
        #endregion

    }
}
