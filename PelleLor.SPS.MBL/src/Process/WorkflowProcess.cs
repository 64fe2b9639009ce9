/*
 * Fetches the signed-in user's pending tasks one page at a time through a single ApiExecutor built
 * with the session token at construction.
 */
using PelleLor.SPS.MBL.Managers;
using PelleLor.SPS.MBL.Models.PendingTasks;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using PelleLor.SPS.MBL.XamarinFramework.RestServices;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace PelleLor.SPS.MBL.Process
{
	public class WorkflowProcess
	{
		private readonly ApiExecutor _apiExecutor;

		public WorkflowProcess()
		{
			// The token is read once here; a later refresh by another executor is not seen, though
			// a refresh by this one updates its own copy.
			this._apiExecutor = new ApiExecutor(App.AccessToken, "application/json", null);
		}

		public async Task<PagingHelper<PendingTaskModel>> GetMyPendingTask(int currentPage)
		{
			PagingHelper<PendingTaskModel> result = null;

			List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();
			// The page size comes from App, so every request uses the same size.
			items.Add(new KeyValuePair<string, string>("pageSize", App.PageSize.ToString()));
			items.Add(new KeyValuePair<string, string>("currentPage", currentPage.ToString()));
			string queryString = items.ToQueryString(true);

			var response = await this._apiExecutor.ExecuteRequest<PagingHelper<PendingTaskModel>>(
				HttpMethods.Get,
				$"https://sps-api.example/sps/api/Workflow/MyPendingTask{queryString}");

			if (response.StatusCode == HttpStatusCode.OK)
			{
				result = response.Data;
			}
			else
			{
				// Any status other than OK shows an alert and returns null, so callers must handle
				// a null page; exceptions, including a failed token refresh, propagate.
				await DialogBox.AlertAsync("Error",
					"Failed to retrieve {0} information, please retry.\n\nIf this error persists, please report to system administrator."
					.Replace("{0}", "Pending Tasks"));
			}

			return result;
		}
	}
}
