/*
 * Application root that restores a stored login at startup, keeps the signed-in user's session and
 * app-wide constants in static fields, and drives page navigation. The constructor reads the
 * stored account through ICredential and shows either the Login page or Master, then hooks
 * Firebase token refreshes so a new token is saved and, while a user is signed in, registered for
 * that user. NavigatePage and PopToDestination work on the NavigationPage held in
 * MasterDetail.Detail, so MasterDetail must be set before either is called. BackToLogin clears the
 * stored account and access token and returns to Login.
 */
#pragma warning disable CS0618 // Type or member is obsolete

using PelleLor.SPS.MBL.Process;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Dependencies;
using PelleLor.SPS.MBL.XamarinFramework.Entities;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using Plugin.FirebasePushNotification;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Views.Shared
{
	public partial class App : Application
	{
		public const string SPSApiUrl = "https://api.sps-app.example/sps/";
		public const string SPSWebUrl = "https://web.sps-app.example/sps/";

		public const int DbSchemaVersion = 3;
		public const string AppRootFolder = "SHE Performance Scheme";
		public const string AppIdentity = "SPS";
		public const string FirebaseIdentity = "SPSFirebaseToken";
		public const int PageSize = 10;
        public const string TimeZone = "Asia/Kuala_Lumpur";
		public const string AndroidImageStoragePath = "/storage/emulated/0/SHE Performance Scheme/Images/";
        public const string AndroidDatabaseStoragePath = "/storage/emulated/0/SHE Performance Scheme/Databases/";
        public const string AndroidDocumentStoragePath = "/storage/emulated/0/SHE Performance Scheme/Documents/";

		public static string Version = string.Empty;
        /// <summary>
        /// Page type that NavigatePage opens when no page type is passed.
        /// </summary>
        public static Type HomePage = typeof(Views.PendingTasks.PendingTask);
        public static Repository.UnitOfWork.IUnitOfWork UnitOfWork = null;
        /// <summary>
        /// Session fields below are filled by the constructor from the stored TokenResponse when it
        /// holds an access token.
        /// </summary>
        public static string AccessToken = string.Empty;
		public static string FirebaseToken = string.Empty;
        public static string UserId = string.Empty;
		public static string Username = string.Empty;
		public static string FullName = string.Empty;
        public static string MobileNo = string.Empty;
        public static string RoleId = string.Empty;
        public static string Roles = string.Empty;
        public static string Designation = string.Empty;
		public static string RefreshToken = string.Empty;
        public static DateTime? ExpiresOn = null;
        public static string Privileges = string.Empty;

		public const string RedColor = "#d50000";
        public const string BlueColor = "#5771B3";
		public const string ShinyBlueColor = "#1B5CFF";
		public const string OrangeColor = "#FE812A";
		public const string GreenColor = "#3BAF4A";
		public const string GrayColor = "#e5e5e5";
		public const string PrimaryColor = "#1C3E94";
        public const string SelectedGreenColor = "#449d44";
        public const string SelectedOrangeColor = "#ff851b";
        public const string SelectedGrayColor = "#4f4d4d";

        public static MasterDetailPage MasterDetail { get; set; }

		public async static Task Sleep(int ms)
		{
			await Task.Delay(ms);
		}
        /// <summary>
        /// Alerts the user, deletes the stored account, empties AccessToken and makes Login the
        /// main page; any exception on this path is caught and ignored.
        /// </summary>
        public async static Task BackToLogin()
        {
            try
            {
                await DialogBox.AlertAsync("Session Expired", "Your session has expired. Please login again.", null, "OK");
                ICredential credential = DependencyService.Get<ICredential>();
                credential?.DeleteAccountInfo();
                AccessToken = string.Empty;
                Application.Current.MainPage = new Views.Authenticate.Login();
            }
            catch (Exception)
            {
            }
        }
		/// <summary>
		/// Shared ListView ItemTapped handler that clears the selection after a tap; taps with a
		/// null item are left alone.
		/// </summary>
		public static void ItemTappedDeselect(object sender, ItemTappedEventArgs e)
		{
			if (e.Item == null) return;
			((ListView)sender).SelectedItem = null;
		}
		public App()
		{
			InitializeComponent();

            try
			{
				ICredential credential = DependencyService.Get<ICredential>();
				// Any exception during startup, including a missing ICredential or IPlatformAction
				// service, lands in the catch below and shows the error alert.
				TokenResponse loginResult = credential.GetAccountInfo();
				FirebaseToken = credential.GetFirebaseToken();
				AccessToken = loginResult?.access_token;
				Version = DependencyService.Get<IPlatformAction>().GetVersion();
				// AccessToken is empty without a stored account, so the else branch can read
				// loginResult fields.
				if (string.IsNullOrWhiteSpace(AccessToken))
				{
					MainPage = new Views.Authenticate.Login();
				}
				else
				{
					UserId = loginResult.Id.ToString();
					Username = loginResult.Username;
					RoleId = loginResult.RoleId.ToString();
					Roles = loginResult.Roles;
					MobileNo = loginResult.MobileNo;
					Designation = loginResult.Designation;
					FullName = loginResult.FullName;
					RefreshToken = loginResult.refresh_token;
					ExpiresOn = loginResult.ExpiresOn;
					Privileges = loginResult.Privileges;
					MainPage = new Master();
				}
				// The handler captures the credential from this constructor, so it keeps using
				// that instance for every later refresh.
				CrossFirebasePushNotification.Current.OnTokenRefresh += (s, p) =>
				{
					FirebaseToken = p.Token;
					// The old token is deleted before the new one is saved, so only the latest
					// token stays stored.
					credential.DeleteFirebaseToken();
					credential.SaveFirebaseToken(FirebaseToken);
					if (!string.IsNullOrWhiteSpace(AccessToken) && !string.IsNullOrWhiteSpace(FirebaseToken))
					{
						var firebaseProcess = new FirebaseProcess();
						// Registration runs in the background without being awaited, so the event
						// returns at once and its result is not checked.
						Task.Run(async () => {
							return await firebaseProcess.RegisterFirebaseToken(UserId, FirebaseToken);
						});
					}
				};

                CrossFirebasePushNotification.Current.OnNotificationOpened += (s, p) =>
                {
                };
			}
			catch (Exception ex)
			{
				DialogBox.Alert("Error", "Opps! Something went wrong. Please restart the application.\n\nIf this error persists, please report to system administrator.", ex);
			}
		}

        /// <summary>
        /// If Detail is not yet a NavigationPage, a new stack is built on the requested page
        /// whatever the method is. PopToRootAsync also replaces Detail with a fresh stack instead
        /// of popping pages.
        /// </summary>
        public static async Task NavigatePage(NavigationMethod method, Type pageType = null, params object[] param)
        {
            // Closes the side menu before navigating.
            if (MasterDetail.IsPresented)
            {
                MasterDetail.IsPresented = false;
            }
            pageType = pageType ?? HomePage;

            var currentPage = MasterDetail.Detail as NavigationPage;
            if (currentPage == null)
            {
                var destPage = pageType.CreateInstance(param) as Page;
                MasterDetail.Detail = new NavigationPage(destPage);
            }
            else if (method == NavigationMethod.PopAsync)
            {
                await currentPage.PopAsync();
            }
            else if (method == NavigationMethod.PopToDestinationAsync)
            {
                // This call is synchronous and is not awaited.
                PopToDestination(pageType, currentPage);
            }
            else if (method == NavigationMethod.PopToRootAsync)
            {
                var destPage = pageType.CreateInstance(param) as Page;
                MasterDetail.Detail = new NavigationPage(destPage);
            }
            else if (method == NavigationMethod.PushAsync)
            {
                var destPage = pageType.CreateInstance(param) as Page;
                await currentPage.PushAsync(destPage);
            }
        }
        /// <summary>
        /// Scans from the page just below the top down to index 1, never the root, stopping at the
        /// first page of destPageType. Every page passed on the way is counted, and startIndex ends
        /// at the lowest of them. Example: stack Root, A, B, C, D with A as destination: i=3 (C)
        /// and i=2 (B) are counted, giving startIndex 2 and pagesToNav 2, and i=1 matches A. If no
        /// page matches, every page between the root and the top is counted.
        /// </summary>
        private static void PopToDestination(Type destPageType, NavigationPage currentPage)
        {
            int startIndex = 0;
            int pagesToNav = 0;
            var navigation = currentPage.Navigation;
            var NavStack = navigation.NavigationStack;
            for (int i = NavStack.Count - 2; i > 0; i--)
            {
                if (NavStack[i].GetType().Equals(destPageType))
                    break;
                startIndex = i;
                pagesToNav++;
            }

            for (int i = 0; i < pagesToNav; i++)
            {
                // Removal always targets startIndex, the lowest counted page.
                navigation.RemovePage(NavStack[startIndex]);
            }
            // The top page is never counted above; this pop removes it.
            navigation.PopAsync();
        }
		protected override void OnStart()
		{
		}

		protected override void OnSleep()
		{
		}

		protected override void OnResume()
		{
		}
	}
}
