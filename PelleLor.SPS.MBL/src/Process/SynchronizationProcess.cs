/*
 * Moves assessment data between the device's local store and the web API in both directions. The
 * constructor creates one ApiExecutor and three business components that share App.UnitOfWork.
 * Synchronization collects the locally pending plans and passes them to
 * SyncAssessmentAndAdminLists. That method downloads one dictionary of lists, stores the
 * maintenance lists, then adds or replaces assessments, and finally refreshes references. Private
 * Get* helpers build query strings of repeated keys and throw on any reply other than 200. The two
 * upload methods post a whole AssessmentPlan and return the server's integer result.
 */
using PelleLor.SPS.MBL.Business.AssessmentPlans;
using PelleLor.SPS.MBL.Business.SyncAssessments;
using PelleLor.SPS.MBL.Business.SyncMaintenanceLists;
using PelleLor.SPS.MBL.Managers;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.XamarinFramework.RestServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;

namespace PelleLor.SPS.MBL.Process
{
    public class SynchronizationProcess
    {
        /// <summary>
        /// Every HTTP call in this class goes through this single executor, which gets the token
        /// value App held when the instance was constructed.
        /// </summary>
        private readonly ApiExecutor _apiExecutor;
        private readonly ISyncMaintenanceListComponent _syncMaintenanceListComponent;
        private readonly ISyncAssessmentComponent _syncAssessmentComponent;
        private readonly IAssessmentPlanComponent _assessmentPlanComponent;

        /// <summary>
        /// Reads App.AccessToken and App.UnitOfWork once; the three components all work against
        /// that same unit of work.
        /// </summary>
        public SynchronizationProcess()
        {
            _apiExecutor = new ApiExecutor(App.AccessToken, "application/json");
            _syncMaintenanceListComponent = new SyncMaintenanceListComponent(App.UnitOfWork);
            _syncAssessmentComponent = new SyncAssessmentComponent(App.UnitOfWork);
            _assessmentPlanComponent = new AssessmentPlanComponent(App.UnitOfWork);
        }

        public async Task<KeyValuePair<DateTime?, int>> GetWebLastModifiedDateAndStatusByScheduleId(string scheduleId)
        {
            // A 404 (no such schedule on the web) returns the default pair: a null date and status
            // 0; any other non-200 reply throws.
            var result = new KeyValuePair<DateTime?, int>();

            var listQueryString = new List<KeyValuePair<string, string>>();
            listQueryString.Add(new KeyValuePair<string, string>("scheduleId", scheduleId));

            // The query string carries a single scheduleId pair; the endpoint path is appended
            // directly in front of it.
            string qString = listQueryString.ToQueryString();

            var response = await _apiExecutor.ExecuteRequest<KeyValuePair<DateTime?, int>>(HttpMethods.Get, "https://assessment-api.example/sps/api/Synchronization/GetLastModifiedDateAndStatusByScheduleId" + qString);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                result = response.Data;
            }
            else if (response.StatusCode != HttpStatusCode.NotFound)
            {
                throw new Exception($"{response.StatusCode} : {response.Description}");
            }

            return result;
        }

        /// <summary>
        /// Local counterpart of the web lookup above: it only reads the sync component and makes no
        /// network call.
        /// </summary>
        public DateTime? GetMobileLastModifiedDateByPlanId(string planId)
        {
            return _syncAssessmentComponent.GetLastModifiedDateByPlanId(planId);
        }

        public async Task Synchronization(string assessmentPlanId = null)
        {
            // Awaited before anything else, so the executor checks its token before the download
            // request in SyncAssessmentAndAdminLists is sent.
            await _apiExecutor.ValidateAccessToken();

            var myAssessments = _assessmentPlanComponent.GetAllPendingAssessments();
            // Assessments with a null or empty MaintenanceListInstance_Id are skipped, so only
            // real instance ids are sent as exclusions.
            var listExcludedMaintenanceListInstanceId = myAssessments.Where(x => !string.IsNullOrEmpty(x.MaintenanceListInstance_Id)).Select(x => x.MaintenanceListInstance_Id).ToList();
            var listPlanId = myAssessments.Select(x => x.Id).ToList();
            // With no plan Id the full sync endpoint is used; a plan Id selects the by-plan
            // endpoint for that plan alone, whose local copy is then replaced.
            bool isExcluded = string.IsNullOrEmpty(assessmentPlanId);
            // The exclusion list still comes from every pending assessment; only the plan list
            // shrinks to the one requested id, which the Single() call in
            // SyncAssessmentAndAdminLists depends on.
            if (!isExcluded) listPlanId = new List<string> { assessmentPlanId };

            await SyncAssessmentAndAdminLists(listExcludedMaintenanceListInstanceId, listPlanId, isExcluded);
        }

        /// <summary>
        /// Order matters: maintenance lists are stored before assessments, and references are
        /// updated last, after both writes. With isExcluded false, listPlanId must hold exactly one
        /// id, or Single() throws InvalidOperationException. Example: Synchronization("P1") gives
        /// listPlanId ["P1"] and isExcluded false, which ends in ReplaceAssessments(lists, "P1").
        /// </summary>
        public async Task SyncAssessmentAndAdminLists(List<string> listExcludedMaintenanceListInstanceId, List<string> listPlanId, bool isExcluded)
        {
            Dictionary<string, string> lists = await GetAssessmentAndAdminLists(listExcludedMaintenanceListInstanceId, listPlanId, isExcluded);
            // The same downloaded dictionary feeds both components; each one takes its own part
            // from it.
            await _syncMaintenanceListComponent.AddAssessmentMaintenanceLists(lists, listExcludedMaintenanceListInstanceId);
            if (isExcluded)
                await _syncAssessmentComponent.AddAssessments(lists, listPlanId, App.UserId);
            else
                await _syncAssessmentComponent.ReplaceAssessments(lists, listPlanId.Single());
            // Runs synchronously, and only after both the add and the replace paths have finished.
            _syncAssessmentComponent.UpdateAssessmentReferences();
        }

        /// <summary>
        /// Downloads and stores maintenance lists alone, leaving out the given instance ids; no
        /// assessments are touched.
        /// </summary>
        public async Task SyncMaintenanceLists(List<string> listExcludedMaintenanceListInstanceId)
        {
            Dictionary<string, string> lists = await GetAssessmentMaintenanceLists(listExcludedMaintenanceListInstanceId);

            await _syncMaintenanceListComponent.AddAssessmentMaintenanceLists(lists, listExcludedMaintenanceListInstanceId);
        }

        /// <summary>
        /// Adds the downloaded pending assessments for the given plans under the current
        /// App.UserId.
        /// </summary>
        public async Task SyncMyPendingAssessments(List<string> listPlanId)
        {
            Dictionary<string, string> lists = await GetMyPendingAssessments(listPlanId);
            await _syncAssessmentComponent.AddAssessments(lists, listPlanId, App.UserId);
        }

        /// <summary>
        /// Replaces the local copy of a single plan with the server's version instead of adding to
        /// it.
        /// </summary>
        public async Task SyncMyPendingAssessmentByPlanId(string planId)
        {
            Dictionary<string, string> lists = await GetMyPendingAssessmentByPlanId(planId);
            await _syncAssessmentComponent.ReplaceAssessments(lists, planId);
        }

        /// <summary>
        /// Posts the whole plan as the request body and returns the integer from the server's 200
        /// reply.
        /// </summary>
        public async Task<int> SyncAssessmentToWeb(AssessmentPlan assessmentPlan)
        {
            int result = 0;

            var response = await _apiExecutor.ExecuteRequest<int>(HttpMethods.Post, "https://assessment-api.example/sps/api/Synchronization/SyncAssessment", assessmentPlan);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                result = response.Data;
            }
            else
            {
                // Upload failures throw so the caller can tell a failed sync from a zero result.
                throw new Exception($"{response.StatusCode} : {response.Description}");
            }

            return result;
        }

        /// <summary>
        /// Same flow as SyncAssessmentToWeb but sent to the halfway endpoint; a non-200 reply also
        /// throws here.
        /// </summary>
        public async Task<int> SyncPartialAssessmentToWeb(AssessmentPlan assessmentPlan)
        {
            int result = 0;

            var response = await _apiExecutor.ExecuteRequest<int>(HttpMethods.Post, "https://assessment-api.example/sps/api/Synchronization/SyncAssessmentHalfway", assessmentPlan);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                result = response.Data;
            }
            else
            {
                throw new Exception($"{response.StatusCode} : {response.Description}");
            }

            return result;
        }

        /// <summary>
        /// Plan ids come first, then exclusions, each as a repeated key. Example: plans [P1, P2]
        /// and exclusions [M1] give three pairs: listPlanId=P1, listPlanId=P2,
        /// listExcludedMaintenanceListInstanceId=M1. Empty lists still produce a query string from
        /// an empty pair list.
        /// </summary>
        private async Task<Dictionary<string, string>> GetAssessmentAndAdminLists(List<string> listExcludedMaintenanceListInstanceId, List<string> listPlanId, bool isExcluded)
        {
            var listQueryString = new List<KeyValuePair<string, string>>();
            string url = "api/Synchronization/SyncAssessmentAndAdminListsByPlan";

            // isExcluded true means the full sync endpoint; otherwise the by-plan endpoint stays
            // selected.
            if (isExcluded)
                url = "api/Synchronization/SyncAssessmentAndAdminLists";

            foreach (var item in listPlanId)
            {
                listQueryString.Add(new KeyValuePair<string, string>("listPlanId", item));
            }

            foreach (string instanceId in listExcludedMaintenanceListInstanceId)
            {
                listQueryString.Add(new KeyValuePair<string, string>("listExcludedMaintenanceListInstanceId", instanceId));
            }

            string qString = listQueryString.ToQueryString();

            // The relative url chosen above is joined to the fixed base address before the query
            // string.
            var response = await _apiExecutor.ExecuteRequest<Dictionary<string, string>>(HttpMethods.Get, "https://assessment-api.example/sps/" + url + qString);

            if (response.StatusCode == HttpStatusCode.OK)
                return response.Data;

            // Any non-200 reply throws with status and description, so callers never receive a
            // partial or default dictionary.
            throw new Exception($"{response.StatusCode} : {response.Description}");
        }

        /// <summary>
        /// Sends only exclusion ids; with an empty list the request carries no filters.
        /// </summary>
        private async Task<Dictionary<string, string>> GetAssessmentMaintenanceLists(List<string> listExcludedMaintenanceListInstanceId)
        {
            var listQueryString = new List<KeyValuePair<string, string>>();

            foreach (string instanceId in listExcludedMaintenanceListInstanceId)
            {
                listQueryString.Add(new KeyValuePair<string, string>("listExcludedMaintenanceListInstanceId", instanceId));
            }

            string qString = listQueryString.ToQueryString();

            var response = await _apiExecutor.ExecuteRequest<Dictionary<string, string>>(HttpMethods.Get, "https://assessment-api.example/sps/api/Synchronization/GetAssessmentMaintenanceListsForMobile" + qString);

            if (response.StatusCode == HttpStatusCode.OK)
                return response.Data;

            throw new Exception($"{response.StatusCode} : {response.Description}");
        }

        /// <summary>
        /// One listPlanId pair per plan id, the same key the combined endpoint uses.
        /// </summary>
        private async Task<Dictionary<string, string>> GetMyPendingAssessments(List<string> listPlanId)
        {
            var listQueryString = new List<KeyValuePair<string, string>>();

            foreach (string plan in listPlanId)
            {
                listQueryString.Add(new KeyValuePair<string, string>("listPlanId", plan));
            }

            string qString = listQueryString.ToQueryString();

            var response = await _apiExecutor.ExecuteRequest<Dictionary<string, string>>(HttpMethods.Get, "https://assessment-api.example/sps/api/Synchronization/GetMyPendingAssessments" + qString);

            if (response.StatusCode == HttpStatusCode.OK)
                return response.Data;

            throw new Exception($"{response.StatusCode} : {response.Description}");
        }

        /// <summary>
        /// Sends a single listPlanId pair, so this endpoint reuses the list-style key for a single
        /// plan.
        /// </summary>
        private async Task<Dictionary<string, string>> GetMyPendingAssessmentByPlanId(string planId)
        {
            List<KeyValuePair<string, string>> listQueryString = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("listPlanId", planId)
            };

            string qString = listQueryString.ToQueryString();

            var response = await _apiExecutor.ExecuteRequest<Dictionary<string, string>>(HttpMethods.Get, "https://assessment-api.example/sps/api/Synchronization/GetMyPendingAssessmentByPlanId" + qString);

            if (response.StatusCode == HttpStatusCode.OK)
                return response.Data;

            throw new Exception($"{response.StatusCode} : {response.Description}");
        }

    }
}
