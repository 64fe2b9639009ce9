/*
 * Builds the app's signed-in shell. It closes any open unit of work and then opens a new one for
 * the current user and schema version. It fills the side and detail panes only when the XAML left
 * them empty: a left navigation menu and a pending-task list inside a navigation stack. Finally it
 * records itself on App.
 */
namespace PelleLor.SPS.MBL.Views.Shared
{
    using PelleLor.SPS.MBL.Repository.Entities.Extra;
    using PelleLor.SPS.MBL.Repository.UnitOfWork;
    using PelleLor.SPS.MBL.Views.PendingTasks;
    using PelleLor.SPS.MBL.XamarinFramework.Constants;
    using PelleLor.SPS.MBL.XamarinFramework.Dependencies;
    using PelleLor.SPS.MBL.XamarinFramework.Helpers;
    using System.IO;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Master : MasterDetailPage
    {
        #region -- Constructor --
        public Master()
        {
            this.InitializeComponent();
            // Both ways in (a stored account at start, and a sign-in) open the signed-in user's
            // database here, before the pages below build their components on it.
            App.UnitOfWork?.Dispose();
            // The database file is a fixed constant name inside the platform's database storage
            // folder, and its path is set before the new unit of work is created.
            InitializationObject.DbPath = Path.Combine(DependencyService.Get<IMediaService>().GetFileStoragePath(FileStoragePath.Databases), ConstantHelper.Local.Database.SCS);
            App.UnitOfWork = new UnitOfWork(App.UserId, App.DbSchemaVersion);
            if (this.Master == null)
            {
                this.Master = new LeftNavigation();
            }

            if (this.Detail == null)
            {
                this.Detail = new NavigationPage(new PendingTask());
            }
            // Registered last, so App.MasterDetail only ever points at a shell whose panes are
            // already set.
            App.MasterDetail = this;
        }
        #endregion

    }
}
