/*
 * Lets the user ask for a password reset link by email. The constructor creates a view model and
 * makes it the page's binding context. The submit handler first checks that the entry has text and
 * that the view model validates. It then shows a loading indicator, sends the email with empty ids
 * to the user process and confirms with an alert. Last, it closes the modal page. Any failure
 * hides the indicator and shows an error alert.
 */
using Acr.UserDialogs;
using PelleLor.SPS.MBL.Process;
using PelleLor.SPS.MBL.ViewModels.Authenticate;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Entities;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelleLor.SPS.MBL.Views.Authenticate
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPassword : ContentPage
    {
        /// <summary>
        /// Created once per page and also used as the binding context, so the ValidateProperties
        /// call checks the values bound from the form.
        /// </summary>
        ForgotPasswordViewModel vm;
        public ForgotPassword()
        {
            InitializeComponent();
            vm = new ForgotPasswordViewModel();

            BindingContext = vm;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Only null or empty text counts as missing, so whitespace-only input passes on to
                // view-model validation.
                if (EntryEmailAddress.Text != string.Empty && EntryEmailAddress.Text != null)
                {
                    if (vm.ValidateProperties())
                    {
                        UserDialogs.Instance.ShowLoading("Submitting");

                        var requestModel = new UserModel
                        {
                            Email = EntryEmailAddress.Text,
                            Id = Guid.Empty.ToString(),
                            UserProfileId = Guid.Empty
                        };

                        var usercontrollerprocess = new UserControllerProcess();
                        // A RecordNotFoundException from this call is caught below and shown as an
                        // invalid email rather than as a generic failure.
                        await usercontrollerprocess.ForgotPasswordAsync(requestModel);

                        await DialogBox.AlertAsync("Forgot Password", "Reset password link is sent to the email. Please check your email to continue.");

                        await Navigation.PopModalAsync();
                        // The indicator is hidden only after the alert and the modal pop succeed;
                        // if either throws, the catch blocks hide it.
                        UserDialogs.Instance.HideLoading();
                    }
                }
                else
                {
                    // Hidden again as soon as the user edits the entry.
                    LabelEnterEmailAddress.IsVisible = true;
                }
            }
            catch (PelleLor.SPS.MBL.XamarinFramework.Exceptions.RecordNotFoundException)
            {
                UserDialogs.Instance.HideLoading();
                await DialogBox.AlertAsync("Error", "Your email address is invalid. Please enter a valid email address.");
            }
            catch (Exception exception)
            {
                UserDialogs.Instance.HideLoading();
                await DialogBox.AlertAsync("Error", "Failed to send reset password link to the email., please retry.\n\nIf this error persists, please report to system administrator.", exception);
            }
        }

        private void EntryEmailAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
            LabelEnterEmailAddress.IsVisible = false;
        }

        private void btnBack(object sender, EventArgs e)
        {
            // Not awaited, so any error from the pop is not observed here.
            Navigation.PopModalAsync();           
        }
    }
}
