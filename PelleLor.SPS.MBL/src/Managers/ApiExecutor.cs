/*
 * Sends HTTP requests through HttpClientExecutor with a bearer token, refreshing that token first
 * when the session held on App has expired. ExecuteRequest awaits ValidateAccessToken before it
 * builds the client, so a token refreshed into _accessToken is the one that gets sent. A
 * successful refresh rewrites the session fields on App and replaces the stored credentials, which
 * other classes read.
 */
using PelleLor.SPS.MBL.XamarinFramework.Dependencies;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using PelleLor.SPS.MBL.XamarinFramework.RestServices;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Managers
{
	public class ApiExecutor
	{
		/// <summary>
		/// When this is null, requests go out without a token and ValidateAccessToken never tries a
		/// refresh.
		/// </summary>
		private string _accessToken;
		private string _mediaType;
		private long? _responseBufferSize;

		public ApiExecutor(string accessToken = null,
			string mediaType = "application/json", long? responseBufferSize = null)
		{
			_accessToken = accessToken;
			_mediaType = mediaType;
			_responseBufferSize = responseBufferSize;
		}

		public async Task<IHttpClientResponse<T>> ExecuteRequest<T>(
			HttpMethods method, string requestUrl, object requestContent = null)
		{
			await this.ValidateAccessToken();

			// A new client is built and disposed on each call, using the field values as they
			// stand after validation.
			using (HttpClientExecutor httpClient = new HttpClientExecutor(_accessToken, _mediaType, _responseBufferSize))
			{
				return await httpClient.ExecuteRequest<T>(method, requestUrl, requestContent);
			}
		}

		public async Task ValidateAccessToken()
		{
			// When a token is set, App.ExpiresOn must hold a value, because .Value on a null
			// throws before any request is made.
			if (
				(_accessToken != null) &&
				(DateTime.UtcNow >= Views.Shared.App.ExpiresOn.Value)
			)
			{
				List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();
				items.Add(new KeyValuePair<string, string>("grant_type", "refresh_token"));
				items.Add(new KeyValuePair<string, string>("refresh_token", Views.Shared.App.RefreshToken));

				var content = new FormUrlEncodedContent(items);

				using (HttpClientExecutor httpClient = new HttpClientExecutor(contentType: "application/json"))
				{
					var response = await httpClient.ExecuteRequest<XamarinFramework.Entities.TokenResponse>(
						HttpMethods.Post,
						"https://sps-api.example/sps/api/Token", content);

					if (response.StatusCode == HttpStatusCode.OK)
					{
						XamarinFramework.Entities.TokenResponse tokenResponse = response.Data;
						// The Id in the response is replaced with the current App.UserId, so the
						// saved credential keeps the signed-in user's id; UserId must be in GUID
						// format or this constructor throws.
						tokenResponse.Id = new Guid(Views.Shared.App.UserId);
						Views.Shared.App.Username = tokenResponse.Username;
						Views.Shared.App.Designation = tokenResponse.Designation;
						Views.Shared.App.RoleId = tokenResponse.RoleId;
						Views.Shared.App.Roles = tokenResponse.Roles;
						Views.Shared.App.MobileNo = tokenResponse.MobileNo;
						Views.Shared.App.FullName = tokenResponse.FullName;
						Views.Shared.App.Privileges = tokenResponse.Privileges;
						// Only this instance's field and App are updated here; other ApiExecutor
						// instances keep the token they were built with.
						Views.Shared.App.AccessToken = _accessToken = tokenResponse.access_token;
						Views.Shared.App.ExpiresOn = tokenResponse.ExpiresOn;
						Views.Shared.App.RefreshToken = tokenResponse.refresh_token;


						// save login info in credential
						ICredential credential = DependencyService.Get<ICredential>();
						credential.DeleteAccountInfo();
						credential.SaveAccountInfo(tokenResponse);   
					}
					else if (response.StatusCode == HttpStatusCode.Unauthorized) //Unauthorized
					{
						// A rejected refresh surfaces as HttpRequestException and any other status
						// as a plain Exception; in both cases App is left unchanged.
						throw new HttpRequestException(
							$"ApiExecutor - ValidateAccessToken : {response.StatusCode} - {response.Description}");
					}
					else
					{
						throw new Exception(
							$"ApiExecutor - ValidateAccessToken : {response.StatusCode} - {response.Description}");
					}
				}
			}
		}
	}
}
