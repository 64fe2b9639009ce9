/*
 * Signs a user in and out, keeping the session fields on App and the stored credentials in step.
 * Authenticate exchanges a username and password for tokens and fills App, and ApiExecutor later
 * reads those fields to refresh the token. SignOut notifies the server, clears the stored
 * credentials and returns to the login page.
 */
using PelleLor.SPS.MBL.Managers;
using PelleLor.SPS.MBL.Views.Authenticate;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Dependencies;
using PelleLor.SPS.MBL.XamarinFramework.Entities;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using PelleLor.SPS.MBL.XamarinFramework.RestServices;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Process
{
	public class AuthenticateProcess
	{
		public async Task<HttpStatusCode> Authenticate(string username, string password)
		{
			List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();
			items.Add(new KeyValuePair<string, string>("grant_type", "password"));
			items.Add(new KeyValuePair<string, string>("username", username));
			items.Add(new KeyValuePair<string, string>("password", password));
			items.Add(new KeyValuePair<string, string>("firebase_token", App.FirebaseToken));

			var content = new FormUrlEncodedContent(items);

			// No access token is passed, so ValidateAccessToken skips the refresh and the token
			// request is sent without authorization.
			ApiExecutor apiExecutor = new ApiExecutor(mediaType: "application/json");

			var response = await apiExecutor.ExecuteRequest<TokenResponse>(
				HttpMethods.Post,
				"https://sps-api.example/sps/api/Token", content);

			if (response.StatusCode == HttpStatusCode.OK)
			{
				TokenResponse tokenResponse = response.Data;
				App.AccessToken = tokenResponse.access_token;
				App.UserId = tokenResponse.Id.ToString();
				// A missing role id is stored as an empty string rather than null.
				App.RoleId = tokenResponse.RoleId ?? "";
				App.Roles = tokenResponse.Roles;
				App.MobileNo = tokenResponse.MobileNo;
				App.Designation = tokenResponse.Designation;
				App.FullName = tokenResponse.FullName;
				App.ExpiresOn = tokenResponse.ExpiresOn;
				App.RefreshToken = tokenResponse.refresh_token;
				App.Username = tokenResponse.Username;
				App.Privileges = tokenResponse.Privileges;


				// save login info in credential
				ICredential credential = DependencyService.Get<ICredential>();
				credential.DeleteAccountInfo();
				credential.SaveAccountInfo(tokenResponse);
			}
			else if (response.StatusCode == HttpStatusCode.Unauthorized) //Unauthorized
			{
				// A rejected sign-in is shown to the user and returned as Unauthorized rather than
				// thrown, so callers must check the returned code before moving on.
				await DialogBox.AlertAsync("Error",
					"Username or password incorrect, please retry.");
			}
			else //unexpected error
			{
				throw new Exception(
					$"AuthenticateProcess - Authenticate: {response.StatusCode} - {response.Description}");
			}

			return response.StatusCode;
		}

		public async Task SignOut(string firebaseToken, string refreshToken, string userId)
		{
			// With no network nothing happens: credentials stay stored and the current page
			// remains.
			bool network = await ProjectHelper.CheckNetwork(true);
			if (network)
			{
				List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();
				items.Add(new KeyValuePair<string, string>("firebaseToken", firebaseToken));
				items.Add(new KeyValuePair<string, string>("refreshToken", refreshToken));
				items.Add(new KeyValuePair<string, string>("userId", userId));

				string queryString = items.ToQueryString(true);

				// If the token has expired, this call refreshes it first; a failed refresh throws
				// and skips every step below.
				ApiExecutor apiExecutor = new ApiExecutor(App.AccessToken);
				var response =
					await apiExecutor.ExecuteRequest<string>(HttpMethods.Post,
					$"https://sps-api.example/sps/api/Account/Logout{queryString}");

				// The logout response is not inspected, so credentials are deleted and the login
				// page is shown whatever status the server returns.
				ICredential credential = DependencyService.Get<ICredential>();

				credential.DeleteAccountInfo();

				Application.Current.MainPage = new Login();
			}
		}
	}
}
