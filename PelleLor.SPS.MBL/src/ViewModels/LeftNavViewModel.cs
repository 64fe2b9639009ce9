/*
 * Backs the side navigation menu, with a main list holding the pending-tasks entry and an
 * administration list holding change password and log out. The constructor fills both lists and
 * copies the user's full name from App. A selected menu item is sent to OnSelected, which routes
 * it by its Id. Known Ids go to fixed actions, and any other item is pushed using its
 * NavigationPageType. Logging out needs a working network and a confirmation before the sign-out
 * call runs.
 */
using PelleLor.SPS.MBL.Process;
using PelleLor.SPS.MBL.Views.Authenticate;
using PelleLor.SPS.MBL.Views.PendingTasks;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.ViewModels
{
    public class LeftNavViewModel
    {
        #region Commands
        public ICommand SelectedItemCommand
        {
            get
            {
                // The command parameter is the tapped item, and it must be a MenuItemViewModel.
                return new Command<object>(async (sender) => await OnSelected(sender));
            }
        }
        #endregion

        #region Event Handlers
        private async Task OnSelected(object sender)
        {
            var selected = (MenuItemViewModel)sender;

            // Ids are lowercased before they are compared, so "Logout" and "LOGOUT" also match.
            // The strings must agree with the Ids set in RegisterMenuList and
            // RegisterAdministrationList.
            if (selected.Id.ToLower() == "logout")
            {
                await OnLogoutButtonClicked();
            }
            else if (selected.Id.ToLower() == "pendingtask")
            {
                // Passing null with PopToRootAsync resets to the default page instead of
                // pushing a new one.
                await App.NavigatePage(NavigationMethod.PopToRootAsync, null);
            }
            else if (selected.Id.ToLower() == "changepassword")
            {
                await App.NavigatePage(NavigationMethod.PushAsync, typeof(ChangePassword));
            }
            else
            {
                // This is the fallback for Ids not matched above. It pushes whatever page type the
                // item carries.
                await App.NavigatePage(NavigationMethod.PushAsync, selected.NavigationPageType);
            }
        }

        /// <summary>
        /// Shows a network alert if there is no connection, then asks for confirmation. Only if the
        /// user confirms does it sign out with the tokens held on App.
        /// </summary>
        private async Task OnLogoutButtonClicked()
        {
            try
            {
                if (await ProjectHelper.CheckNetwork(true))
                {
                    if (await DialogBox.ConfirmAsync("Confirm", "Are you sure you want to log out of your account?", "OK", "Cancel"))
                    {
                        var process = new AuthenticateProcess();
                        // On an exception the catch's alert hides the loading mask.
                        UserDialogs.Instance.ShowLoading("Logging out...", MaskType.Black);
                        await process.SignOut(App.FirebaseToken, App.RefreshToken, App.UserId);
                        // This is reached only when SignOut returns without throwing.
                        UserDialogs.Instance.HideLoading();
                    }
                }
            }
            catch (Exception exc)
            {
                await DialogBox.AlertAsync("Error", "Failed to sign out, please retry.\n\nIf this error persists, please report to system administrator.", exc);
            }
        }
        #endregion   
        
        /// <summary>
        /// These are plain auto-properties with no change notification, so a later change to
        /// App.FullName is not shown until a new instance is created.
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// The initial empty collections are replaced by the constructor through SetMasterMenu.
        /// </summary>
        public ObservableCollection<MenuItemViewModel> MenuList { get; set; } = new ObservableCollection<MenuItemViewModel>();
        public ObservableCollection<MenuItemViewModel> AdministrationList { get; set; } = new ObservableCollection<MenuItemViewModel>();
        public string Version { get { return App.Version; } }

        /// <summary>
        /// The menus are built before Username is read. Username is copied once from App.FullName.
        /// </summary>
        public LeftNavViewModel()
        {
            SetMasterMenu();
            Username = App.FullName;
        }

        #region Menu Methods
        private void SetMasterMenu()
        {
            RegisterMenuList();
            RegisterAdministrationList();
        }

        private void RegisterMenuList()
        {
            // The "pendingtask" entry carries a NavigationPageType, but OnSelected handles its Id
            // first by popping to the root instead of pushing that type.
            MenuList = new ObservableCollection<MenuItemViewModel>()
            {
                new MenuItemViewModel
                {
                    Title = "My Pending Task(s)",
                    IconSource = "assessment.png",
                    Id = "pendingtask",
                    NavigationPageType = typeof(PendingTask)
                }
            };
        }

        private void RegisterAdministrationList()
        {
            // These items have no NavigationPageType. They rely on their Ids being handled
            // explicitly in OnSelected.
            AdministrationList = new ObservableCollection<MenuItemViewModel>()
            {
                new MenuItemViewModel
                {
                    Title = "Change Password",
                    IconSource = "setting.png",
                    Id = "changepassword"
                },
                new MenuItemViewModel
                {
                    Title = "Log Out",
                    IconSource = "signout.png",
                    Id = "logout"
                }
            };
        }
        #endregion
    }
}
