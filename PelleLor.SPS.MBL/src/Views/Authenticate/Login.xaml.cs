/*
 * Code-behind for the login page. The constructor binds a LoginViewModel and adjusts spacing on
 * iOS. The login handler checks the network, validates the bound fields and calls
 * AuthenticateProcess; on an OK status it replaces the app's root page with Master. The other
 * handlers open the forgot-password page modally and clear cached data after the user confirms.
 * Each handler is async void, so it catches its own exceptions and shows them in an alert instead
 * of letting them escape.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using PelleLor.SPS.MBL.Business;
using PelleLor.SPS.MBL.Controls;
using PelleLor.SPS.MBL.Process;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using PelleLor.SPS.MBL.ViewModels;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using PelleLor.SPS.MBL.XamarinFramework.Dependencies;
using PelleLor.SPS.MBL.Views.Shared;


namespace PelleLor.SPS.MBL.Views.Authenticate
{
    /// <summary>
    /// Auth Login
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public Login()
        {
            InitializeComponent();
            // The login handler casts BindingContext back to LoginViewModel, so a different
            // context type would make that cast throw into its catch block.
            this.BindingContext = new ViewModels.LoginViewModel();

            // dalam platform ios, inisialise semula padding page
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Thickness arguments are left, top, right, bottom, so this gives the grid 20
                // units of top padding on iOS only.
                GridLoginPage.Padding = new Thickness(10, 20, 10, 10);
                LabelTitle.Margin = new Thickness(0, 25, 0, 0);
            }
        }

        #endregion

        #region on login button event handler

        /// <summary>
        /// Login Button Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public async void OnLoginButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // If this check returns false, the handler stops here without validating or
                // showing a loading dialog.
                if (await ProjectHelper.CheckNetwork(true))
                {
                    var _authProcess = new AuthenticateProcess();

                    //validation
                    var viewModel = (LoginViewModel)BindingContext;
                    // When validation fails, nothing more happens in this handler and no loading
                    // dialog is opened.
                    if (viewModel.ValidateProperties())
                    {
                        // The loading dialog opens only after validation passes. From here on,
                        // every path must hide it: the OK branch, the non-OK branch, or the alert
                        // in the catch block.
                        UserDialogs.Instance.ShowLoading("Logging in...", MaskType.Black);

                        string username = viewModel.Username;
                        string password = viewModel.Password;

                        // Only the status code is used. For example, a 401 falls into the else
                        // branch and ends silently.
                        HttpStatusCode httpStatusCode = await _authProcess.Authenticate(username, password);

                        // Assigning MainPage replaces the whole navigation root, so back
                        // navigation cannot return to this login page.
                        if (httpStatusCode == HttpStatusCode.OK)
                        {
                            //page load on login
                            Application.Current.MainPage = new Views.Shared.Master();

                            //hide dialog
                            UserDialogs.Instance.HideLoading();
                        }
                        else
                        {
                            // The non-OK branch gives the user no message here; it only closes the
                            // loading dialog.
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Network, validation and sign-in exceptions all end here. The alert hides the
                // loading dialog.
                await DialogBox.AlertAsync("Error", "Failed to sign in, please retry.\n\nIf this error persists, please report to system administrator.", ex, "OK");
            }
        }

        #endregion


        #region Forget Pwd click event

        /// <summary>
        /// Forget Password Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public async void OnForgetPwdClicked(object sender, EventArgs e)
        {
            try
            {
                // The page is pushed modally on top of the login page, which stays in place
                // underneath.
                await Navigation.PushModalAsync(new ForgotPassword());
            }
            catch (Exception ex)
            {
                // If the modal push fails, the exception is passed to the alert instead of leaving
                // this async void handler.
                await DialogBox.AlertAsync("Error", "Failed to open the page, please retry.\n\nIf this error persists, please report to system administrator.", ex, "OK");
            }
        }

        #endregion

        #region Clear Cache clicked complete
        /// <summary>
        /// On Clear Cache Clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void OnClearCacheClicked(object sender, EventArgs e)
        {
            // Choosing "Do not clear cache" makes confirm false, and nothing is disposed or
            // deleted.
            try
            {
                // confirm box
                var confirm = await DialogBox.ConfirmAsync("Clear Cache", "Clearing cache will remove all the pending tasks in your phone. It is suggested to synchronize all the pending tasks to the Web before proceed. Are you sure you want to clear cache? This action cannot be undone.", "Proceed", "Do not clear cache");

                // if confirm
                if (confirm)
                {
                    // The unit of work is disposed only when one exists, and this happens before
                    // the storage is cleared.
                    if (App.UnitOfWork != null)
                    {
                        App.UnitOfWork.Dispose();
                    }

                    // clear storage
                    await DependencyService.Get<IMediaService>().ClearStorage();

                    // alert info
                    await DialogBox.AlertAsync("Clear Cache", "Cache successfully cleared.", null, "OK");

                }
            }
            catch (Exception ex)
            {
                //alert
                await DialogBox.AlertAsync("Error", "Failed to clear cache., please retry.\n\nIf this error persists, please report to system administrator.", ex, "OK");
            }
        }

        #endregion
    }
}
