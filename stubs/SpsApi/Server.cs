// Stand-in for the SPS web API (not available here): serves, on 127.0.0.1, every path the app calls
// (under /sps/api) and the files its data names (under /sps/files), from a Store.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace SpsApi
{
    public static class Server
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        /// <summary>
        /// Starts the server on url (port 0 picks a free port; app.Urls tells which) with the data
        /// file (default: data.json beside the program) and, when given, that access-token lifetime
        /// in seconds in place of the data file's.
        /// </summary>
        public static WebApplication Start(string url = DefaultUrl, string dataPath = null, int? tokenSeconds = null)
        {
            var store = new Store(dataPath ?? Path.Combine(AppContext.BaseDirectory, "data.json"), tokenSeconds);
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls(url).ConfigureKestrel(k => k.Limits.MaxRequestBodySize = null);
            builder.Services.AddSingleton(store);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            Map(app, store);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        static void Map(WebApplication app, Store store)
        {
            string user(HttpRequest r)
            {
                var header = r.Headers.Authorization.ToString();
                return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? store.UserOfAccessToken(header.Substring(7).Trim()) : null;
            }
            string[] query(HttpRequest r, string key) => r.Query[key].Where(v => !string.IsNullOrEmpty(v)).ToArray();
            IResult lists(HttpRequest r, bool inPlanIds, bool maintenance, bool assessments, bool submittedKey)
            {
                var u = user(r);
                if (u == null) return Results.Unauthorized();
                return Results.Json(store.Lists(u, query(r, "listPlanId"), inPlanIds, maintenance ? query(r, "listExcludedMaintenanceListInstanceId") : null,
                    assessments, submittedKey));
            }
            async Task<IResult> upload(HttpRequest r, bool submit)
            {
                var u = user(r);
                if (u == null) return Results.Unauthorized();
                return Results.Json(await Body(r) is JsonObject graph && graph["Id"] != null ? store.Upload(u, graph, submit) : 2);
            }

            var api = app.MapGroup("/sps/api");
            api.MapPost("/Token", async (HttpRequest r) =>
            {
                if (!r.HasFormContentType) return Results.BadRequest();
                var form = await r.ReadFormAsync();
                var grant = (string)form["grant_type"];
                if (grant != "password" && grant != "refresh_token") return Results.Json(new { error = "unsupported_grant_type" }, statusCode: 400);
                var token = grant == "password" ? store.SignIn(form["username"], form["password"], form["firebase_token"]) : store.Refresh(form["refresh_token"]);
                return token == null ? Results.Json(new { error = "invalid_grant" }, statusCode: 401) : Results.Json(token);
            });
            api.MapPost("/Account/Logout", (HttpRequest r) =>
            {
                var u = user(r) ?? store.UserOfRefreshToken(r.Query["refreshToken"]);
                if (u == null) return Results.Unauthorized();
                store.SignOut(u, r.Query["firebaseToken"]);
                return Results.Ok();
            });
            api.MapPost("/Account/ForgotPassword", async (HttpRequest r) =>
                store.ForgotPassword((string)(await Body(r))?["Email"]) ? Results.Ok() : Results.NotFound());
            api.MapPost("/Account/ChangeUserPassword", async (HttpRequest r) =>
            {
                var u = user(r);
                if (u == null) return Results.Unauthorized();
                var body = await Body(r);
                var errors = store.ChangePassword(u, (string)body?["Password"], (string)body?["NewPassword"]);
                return Results.Json(new { Succeeded = errors.Count == 0, Errors = errors, UserId = Guid.Parse(u) });
            });
            api.MapPost("/Firebase/Register", async (HttpRequest r) =>
            {
                var u = user(r);
                if (u == null) return Results.Unauthorized();
                var token = (string)(await Body(r))?["RegistrationToken"];
                return string.IsNullOrEmpty(token) ? Results.BadRequest() : Results.Json(store.RegisterPush(u, token));
            });
            api.MapGet("/Workflow/MyPendingTask", (HttpRequest r) =>
            {
                var u = user(r);
                if (u == null) return Results.Unauthorized();
                int size = int.TryParse(r.Query["pageSize"], out var s) && s > 0 ? s : 10, page = int.TryParse(r.Query["currentPage"], out var c) && c > 0 ? c : 1;
                return Results.Json(store.PendingTasks(u, size, page));
            });

            var sync = api.MapGroup("/Synchronization");
            sync.MapGet("/GetLastModifiedDateAndStatusByScheduleId", (HttpRequest r) =>
            {
                var u = user(r);
                if (u == null) return Results.Unauthorized();
                var pair = store.LastModified(u, r.Query["scheduleId"]);
                return pair == null ? Results.NotFound() : Results.Json(pair);
            });
            sync.MapGet("/SyncAssessmentAndAdminLists", (HttpRequest r) => lists(r, false, true, true, true));
            sync.MapGet("/SyncAssessmentAndAdminListsByPlan", (HttpRequest r) => lists(r, true, true, true, true));
            sync.MapGet("/GetAssessmentMaintenanceListsForMobile", (HttpRequest r) => lists(r, false, true, false, false));
            sync.MapGet("/GetMyPendingAssessments", (HttpRequest r) => lists(r, false, false, true, true));
            sync.MapGet("/GetMyPendingAssessmentByPlanId", (HttpRequest r) => lists(r, true, false, true, false));
            sync.MapPost("/SyncAssessment", (HttpRequest r) => upload(r, true));
            sync.MapPost("/SyncAssessmentHalfway", (HttpRequest r) => upload(r, false));

            var types = new FileExtensionContentTypeProvider();
            app.MapGet("/sps/files/{name}", (string name) =>
            {
                var bytes = store.ReadFile(name);
                return bytes == null ? Results.NotFound()
                    : Results.Bytes(bytes, types.TryGetContentType(name, out var type) ? type : "application/octet-stream");
            });
        }

        /// <summary>The request's JSON body, or null when it is not JSON.</summary>
        static async Task<JsonNode> Body(HttpRequest r)
        {
            try { return JsonNode.Parse(await new StreamReader(r.Body).ReadToEndAsync()); }
            catch (Exception) { return null; }
        }
    }
}
