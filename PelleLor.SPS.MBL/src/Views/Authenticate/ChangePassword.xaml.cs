/*
 * Runs a password-change form. The submit handler checks that all three entries are filled and
 * that the new and re-entered values match, then sends a UserModel through
 * UserControllerProcess.ChangePassword. On success it clears the stored account info and makes a
 * new Login page the app's root; on failure it shows the returned errors. An empty field shows its
 * verification label and loses its entry margin, and each TextChanged handler undoes this for its
 * own field.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.Process;
using Xamarin.Forms.Internals;
using PelleLor.SPS.MBL.XamarinFramework.Dependencies;
using PelleLor.SPS.MBL.Controls;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.XamarinFramework.Entities;
using PelleLor.SPS.MBL.ViewModels.Authenticate;

namespace PelleLor.SPS.MBL.Views.Authenticate
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChangePassword : ContentPage
	{
		public ChangePassword ()
		{
			InitializeComponent ();
		}

		async void btnSubmit_Clicked(object sender, EventArgs e)
		{
			try
			{
				// Only null and "" count as missing here, so a whitespace-only value passes this
				// check.
				if (EntryCurrentPassword.Text != null && EntryCurrentPassword.Text != string.Empty &&
					EntryNewPassword.Text != null && EntryNewPassword.Text != string.Empty &&
					EntryReenterPassword.Text != null && EntryReenterPassword.Text != string.Empty)
				{
					// String.Equals compares ordinally and is case-sensitive, so "Abc" and "abc"
					// do not match.
					if (EntryNewPassword.Text.Equals(EntryReenterPassword.Text))
					{
						UserDialogs.Instance.ShowLoading("Submitting...");

						var User = new UserModel();
						User.Password = EntryCurrentPassword.Text;
						User.NewPassword = EntryNewPassword.Text;
						User.Id = Guid.Empty.ToString();
						// Guid.Parse throws if App.UserId is not a valid GUID, and the catch below
						// handles that.
						User.UserProfileId = Guid.Parse(App.UserId);

						var UserController = new UserControllerProcess();
						var result = await UserController.ChangePassword(User);

						if (result.Succeeded)
						{
							await DialogBox.AlertAsync("Change Password",
								$"Password has been changed successfully", null, "OK");

							// The stored account info is cleared before the root page becomes
							// Login.
							DependencyService.Get<ICredential>().DeleteAccountInfo();
							Application.Current.MainPage = new Login();
						}
						else
						{
							await DialogBox.AlertAsync("Change Password",
								 string.Join(string.Empty,result.Errors), null, "OK");
							// Only the current password is cleared, and the new-password entries
							// keep their text.
							EntryCurrentPassword.Text = string.Empty;
						}

						UserDialogs.Instance.HideLoading();
					}
					else
					{
						await DialogBox.AlertAsync("Change Password",
								$"Your New password and Confirm new password do not match.", null, "OK");
						EntryNewPassword.Text = string.Empty;
						EntryReenterPassword.Text = string.Empty;
					}
				}
				else
				{
					if (EntryCurrentPassword.Text == null || EntryCurrentPassword.Text == string.Empty)
					{
						LabelVerifyCurrentPassword.IsVisible = true;
						// With the margin at 0, the shown label takes the space, and TextChanged
						// sets the bottom margin back to 20.
						EntryCurrentPassword.Margin = 0;
					}
					if (EntryNewPassword.Text == null || EntryNewPassword.Text == string.Empty)
					{
						LabelVerifyNewPassword.IsVisible = true;
						EntryNewPassword.Margin = 0;
					}
					if (EntryReenterPassword.Text == null || EntryReenterPassword.Text == string.Empty)
					{
						LabelVerifyReenterPassword.IsVisible = true;
						EntryReenterPassword.Margin = 0;
					}
				}
			}
			catch (Exception ex)
			{
				// The exception may come after ShowLoading, so the indicator is hidden here before
				// the alert.
				UserDialogs.Instance.HideLoading();
				await DialogBox.AlertAsync("Change Password",
								$"Failed to change password., please retry.\n\nIf this error persists, please report to system administrator.", null, "OK");
			}
		}

		void EntryCurrentPassword_TextChanged(object sender, TextChangedEventArgs e)
		{
			EntryCurrentPassword.Margin = new Thickness(0, 0, 0, 20);
			LabelVerifyCurrentPassword.IsVisible = false;
		}

		void EntryNewPassword_TextChanged(object sender, TextChangedEventArgs e)
		{
			EntryNewPassword.Margin = new Thickness(0, 0, 0, 20);
			LabelVerifyNewPassword.IsVisible = false;
		}

		void EntryReenterPassword_TextChanged(object sender, TextChangedEventArgs e)
		{
			EntryReenterPassword.Margin = new Thickness(0, 0, 0, 20);
			LabelVerifyReenterPassword.IsVisible = false;
		}

		async void btnClose_Clicked(object sender, EventArgs e)
		{
			await App.NavigatePage(NavigationMethod.PopAsync, null);
		}
	}
}
