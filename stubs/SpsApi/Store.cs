// Stand-in for the SPS web API (not available here): the state of one run, loaded from data.json and
// kept in memory: users and their tokens, push tokens, maintenance lists, plans and uploaded pictures.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace SpsApi
{
    public class Store
    {
        static readonly string[] MaintenanceKeys = { "SPSLocation", "Criteria", "Clause", "VisualInspection", "Reference" };
        static readonly string[] PlanKeys = { "AssessmentSchedule", "LookupPDPRepresentatives", "TORTELIOObserver", "AssessmentLocation", "AssessmentCriteria",
            "AssessmentSampling", "AssessmentClause", "AssessmentClauseVisualInspection", "AssessmentClauseReference", "AssessmentClauseImage" };
        // The lists of an uploaded plan graph and the table each one fills.
        static readonly Dictionary<string, string> GraphLists = new Dictionary<string, string>
        {
            ["AssessmentSchedule"] = "AssessmentSchedule", ["Observers"] = "TORTELIOObserver", ["AssessmentLocation"] = "AssessmentLocation",
            ["AssessmentCriteria"] = "AssessmentCriteria", ["AssessmentSampling"] = "AssessmentSampling", ["AssessmentClause"] = "AssessmentClause",
            ["AssessmentClauseImage"] = "AssessmentClauseImage", ["VisualInspections"] = "AssessmentClauseVisualInspection", ["References"] = "AssessmentClauseReference"
        };
        static readonly string[] ProfileFields = { "Id", "Username", "FullName", "Email", "MobileNo", "OfficeNo", "Designation", "LastLogin", "AuthUser_Id" };

        class Plan { public JsonObject Row; public Dictionary<string, List<JsonObject>> Rows; }
        class Token { public string UserId; public DateTime Expires; }

        readonly object _lock = new object();
        readonly List<JsonObject> _users, _notifiers;
        readonly Dictionary<string, List<JsonObject>> _maintenance = new Dictionary<string, List<JsonObject>>();
        readonly List<Plan> _plans = new List<Plan>();
        readonly Dictionary<string, Token> _accessTokens = new Dictionary<string, Token>(), _refreshTokens = new Dictionary<string, Token>();
        readonly Dictionary<string, (string UserId, Guid Id)> _pushTokens = new Dictionary<string, (string, Guid)>();
        readonly Dictionary<string, byte[]> _uploads = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly string _fileDir;
        readonly string _baseUrl;
        public readonly int TokenSeconds;

        public Store(string dataPath, int? tokenSeconds)
        {
            var root = JsonNode.Parse(File.ReadAllText(dataPath)).AsObject();
            _fileDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataPath)), "files");
            TokenSeconds = tokenSeconds ?? (int)root["accessTokenSeconds"];
            _baseUrl = (string)root["apiBaseUrl"];
            _users = Objects(root["users"]);
            _notifiers = Objects(root["emailNotifiers"]);
            foreach (var key in MaintenanceKeys) _maintenance[key] = Objects(root[key]);
            var template = root["planTemplate"];
            foreach (var entry in Objects(root["plans"]))
            {
                var plan = new Plan { Row = (JsonObject)template["Plan"].DeepClone(), Rows = PlanKeys.ToDictionary(k => k, k => new List<JsonObject>()) };
                foreach (var p in entry) plan.Row[p.Key] = p.Value?.DeepClone();
                string planId = Id(plan.Row), scheduleId = Derive(planId, "schedule");
                var schedule = (JsonObject)template["Schedule"].DeepClone();
                schedule["Id"] = scheduleId;
                plan.Rows["AssessmentSchedule"].Add(schedule);
                foreach (string userId in template["PDPRepresentatives"].AsArray())
                    plan.Rows["LookupPDPRepresentatives"].Add(new JsonObject { ["Id"] = Derive(planId, userId), ["UserProfile_Id"] = userId });
                foreach (string notifierId in template["Observers"].AsArray())
                {
                    var notifier = _notifiers.First(n => Same(Id(n), notifierId));
                    plan.Rows["TORTELIOObserver"].Add(new JsonObject { ["Id"] = Derive(planId, notifierId), ["Name"] = (string)notifier["Name"],
                        ["Email"] = (string)notifier["Email"], ["EmailNotifier_Id"] = notifierId });
                }
                if (root["planRows"]?[planId] is JsonObject rows)
                    foreach (var table in rows) plan.Rows[table.Key].AddRange(Objects(table.Value));
                foreach (var table in plan.Rows)
                    foreach (var row in table.Value)
                    {
                        row["AssessmentPlan_Id"] = planId;
                        if (table.Key is "LookupPDPRepresentatives" or "TORTELIOObserver" or "AssessmentLocation") row["AssessmentSchedule_Id"] ??= scheduleId;
                    }
                _plans.Add(plan);
            }
        }

        public JsonObject SignIn(string username, string password, string pushToken)
        {
            lock (_lock)
            {
                var user = _users.FirstOrDefault(u => u["Password"] != null && Same((string)u["Username"], username) && (string)u["Password"] == password);
                if (user == null) return null;
                user["LastLogin"] = DateTimeOffset.UtcNow.ToString("o");
                if (!string.IsNullOrEmpty(pushToken)) RegisterPush(Id(user), pushToken);
                return Issue(user);
            }
        }

        public JsonObject Refresh(string refreshToken)
        {
            lock (_lock)
                return refreshToken != null && _refreshTokens.TryGetValue(refreshToken, out var token) ? Issue(User(token.UserId)) : null;
        }

        JsonObject Issue(JsonObject user)
        {
            var now = DateTimeOffset.UtcNow;
            string access = NewToken(), refresh = NewToken();
            _accessTokens[access] = new Token { UserId = Id(user), Expires = now.AddSeconds(TokenSeconds).UtcDateTime };
            _refreshTokens[refresh] = new Token { UserId = Id(user) };
            var reply = new JsonObject { ["Id"] = Id(user), ["access_token"] = access, ["token_type"] = "bearer", ["expires_in"] = TokenSeconds,
                ["RoleId"] = (string)user["RoleId"] ?? "", ["IssuedOnTimeSpan"] = now.ToUnixTimeSeconds(),
                ["ExpiresOnTimeSpan"] = now.ToUnixTimeSeconds() + TokenSeconds, ["refresh_token"] = refresh };
            foreach (var key in new[] { "Username", "FullName", "MobileNo", "Designation", "Roles", "Privileges" }) reply[key] = user[key]?.DeepClone();
            return reply;
        }

        /// <summary>The user id of a known access token that has not expired, else null.</summary>
        public string UserOfAccessToken(string token)
        {
            lock (_lock)
                return token != null && _accessTokens.TryGetValue(token, out var t) && t.Expires > DateTime.UtcNow ? t.UserId : null;
        }

        public string UserOfRefreshToken(string token)
        {
            lock (_lock) return token != null && _refreshTokens.TryGetValue(token, out var t) ? t.UserId : null;
        }

        /// <summary>Revokes every token of the user and forgets the device's push token.</summary>
        public void SignOut(string userId, string pushToken)
        {
            lock (_lock)
            {
                foreach (var tokens in new[] { _accessTokens, _refreshTokens })
                    foreach (var key in tokens.Where(t => t.Value.UserId == userId).Select(t => t.Key).ToList()) tokens.Remove(key);
                if (pushToken != null && _pushTokens.TryGetValue(pushToken, out var push) && push.UserId == userId) _pushTokens.Remove(pushToken);
            }
        }

        public Guid RegisterPush(string userId, string pushToken)
        {
            lock (_lock)
            {
                var id = _pushTokens.TryGetValue(pushToken, out var known) ? known.Id : Guid.NewGuid();
                _pushTokens[pushToken] = (userId, id);
                return id;
            }
        }

        /// <summary>The user a push token is registered for, else null.</summary>
        public string UserOfPushToken(string pushToken)
        {
            lock (_lock) return _pushTokens.TryGetValue(pushToken, out var push) ? push.UserId : null;
        }

        /// <summary>Gives the user with this email a reset token; false when no user has it.</summary>
        public bool ForgotPassword(string email)
        {
            lock (_lock)
            {
                var user = _users.FirstOrDefault(u => !string.IsNullOrEmpty(email) && Same((string)u["Email"], email));
                if (user != null) user["ResetToken"] = NewToken();
                return user != null;
            }
        }

        public List<string> ChangePassword(string userId, string current, string newPassword)
        {
            lock (_lock)
            {
                var user = User(userId);
                var errors = new List<string>();
                if ((string)user["Password"] != current) errors.Add("Current password is incorrect.");
                if (string.IsNullOrEmpty(newPassword)) errors.Add("New password is required.");
                if (errors.Count == 0) user["Password"] = newPassword;
                return errors;
            }
        }

        /// <summary>
        /// The dictionary reply of the sync calls: the user's pending plans in (or, with inPlanIds
        /// false, not in) planIds; with excluded set, the maintenance rows of their list instances
        /// other than the excluded ones, all user profiles and notifiers; with assessments, the rows
        /// of those plans (schedules: the user's only) and, with submittedKey, listSubmittedPlan: the
        /// ids in planIds of plans held here that are no longer pending for the user.
        /// </summary>
        public Dictionary<string, string> Lists(string userId, string[] planIds, bool inPlanIds, string[] excluded, bool assessments, bool submittedKey)
        {
            lock (_lock)
            {
                var plans = _plans.Where(p => PendingFor(p, userId) && planIds.Any(id => Same(id, Id(p.Row))) == inPlanIds).ToList();
                var dict = new Dictionary<string, string>();
                if (excluded != null)
                {
                    var instances = plans.Select(p => (string)p.Row["MaintenanceListInstance_Id"])
                        .Where(i => !string.IsNullOrEmpty(i) && !excluded.Any(e => Same(e, i))).ToList();
                    foreach (var key in MaintenanceKeys)
                        dict[key] = Json(_maintenance[key].Where(r => instances.Any(i => Same(i, (string)r["MaintenanceListInstance_Id"]))));
                    dict["UserProfile"] = Json(_users.Select(u => new JsonObject(ProfileFields.Where(u.ContainsKey)
                        .Select(f => KeyValuePair.Create(f, u[f]?.DeepClone())))));
                    dict["EmailNotifier"] = Json(_notifiers);
                }
                if (assessments)
                {
                    dict["AssessmentPlan"] = Json(plans.Select(p => p.Row));
                    foreach (var key in PlanKeys)
                        dict[key] = Json(plans.SelectMany(p => key == "AssessmentSchedule" ? Schedules(p, userId) : p.Rows[key]));
                    if (submittedKey)
                        dict["listSubmittedPlan"] = new JsonArray(planIds.Where(id => _plans.Any(p => Same(id, Id(p.Row)) && !PendingFor(p, userId)))
                            .Select(id => (JsonNode)id).ToArray()).ToJsonString();
                }
                return dict;
            }
        }

        /// <summary>The last-modified time and plan status of the user's schedule, or null when it is unknown.</summary>
        public JsonObject LastModified(string userId, string scheduleId)
        {
            lock (_lock)
                foreach (var plan in _plans)
                    foreach (var schedule in Schedules(plan, userId).Where(s => Same(Id(s), scheduleId)))
                        return new JsonObject { ["Key"] = schedule["LastModifiedDate"] is JsonNode date ? DateTimeOffset.Parse((string)date).UtcDateTime.ToString("o") : null,
                            ["Value"] = (int)plan.Row["Status"] };
            return null;
        }

        /// <summary>
        /// Stores a plan graph posted by the phone: 3 when the plan is not pending for the user, 2 when
        /// the graph holds none of the user's schedules, else 1. Submitting completes the schedule and
        /// moves the plan on to Pending Compilation.
        /// </summary>
        public int Upload(string userId, JsonObject graph, bool submit)
        {
            lock (_lock)
            {
                var plan = _plans.FirstOrDefault(p => Same(Id(p.Row), Id(graph)));
                if (plan == null || !PendingFor(plan, userId)) return 3;
                var rows = PlanKeys.ToDictionary(k => k, k => new List<JsonObject>());
                Walk(graph, rows, Id(plan.Row));
                var schedules = Schedules(plan, userId).Where(s => rows["AssessmentSchedule"].Any(r => Same(Id(r), Id(s)))).ToList();
                if (schedules.Count == 0) return 2;
                var now = DateTimeOffset.UtcNow.ToString("o");
                foreach (var schedule in schedules)
                {
                    foreach (var p in rows["AssessmentSchedule"].First(r => Same(Id(r), Id(schedule))))
                        if (p.Key is not ("Id" or "Status" or "UserProfile_Id")) schedule[p.Key] = p.Value?.DeepClone();
                    schedule["LastModifiedDate"] = now;
                    if (submit) { schedule["Status"] = 2; schedule["CompletedDate"] = now; }
                }
                foreach (var p in Flat(graph))
                    if (p.Key is not ("Id" or "Status")) plan.Row[p.Key] = p.Value?.DeepClone();
                if (submit) plan.Row["Status"] = 3;
                rows["AssessmentClauseImage"] = rows["AssessmentClauseImage"].Select(i => StoreImage(i, plan)).Where(i => i != null).ToList();
                foreach (var key in PlanKeys.Except(new[] { "AssessmentSchedule", "LookupPDPRepresentatives" })) plan.Rows[key] = rows[key];
                return 1;
            }
        }

        /// <summary>Keeps the picture's bytes under its name (with extension); a deleted picture, or one without bytes or a stored copy, is dropped.</summary>
        JsonObject StoreImage(JsonObject image, Plan plan)
        {
            if ((int?)image["Status"] == 3) return null;
            var data = (string)image["OriginalImage"];
            if (string.IsNullOrEmpty(data)) return plan.Rows["AssessmentClauseImage"].FirstOrDefault(i => Same(Id(i), Id(image)));
            var name = Path.GetFileName((string)image["ImageName"] ?? Id(image));
            if (!Path.HasExtension(name)) name += (string)image["OriginalImageExtension"];
            _uploads[name] = Convert.FromBase64String(data);
            foreach (var key in new[] { "OriginalImage", "OriginalImageExtension", "MobileImageName", "MobileImagePath" }) image.Remove(key);
            image["ImageName"] = name;
            image["ImagePath"] = "files/" + Uri.EscapeDataString(name);
            return image;
        }

        /// <summary>A page (from 1) of the user's pending tasks.</summary>
        public JsonObject PendingTasks(string userId, int pageSize, int currentPage)
        {
            lock (_lock)
            {
                var plans = _plans.Where(p => PendingFor(p, userId)).ToList();
                var results = new JsonArray(plans.Skip((currentPage - 1) * pageSize).Take(pageSize).Select(p =>
                {
                    var task = new JsonObject { ["AssigneeLogin"] = userId, ["AssessmentSchedule"] = new JsonArray(Schedules(p, userId).Select(s => s.DeepClone()).ToArray()) };
                    foreach (var key in new[] { "Id", "Status", "ReportSubmissionDueDate", "InternalReferenceNo", "WorkPackageTitle", "WorkPackageCode", "DateFrom", "DateTo", "WorkflowProcessId", "WorkflowTaskId" })
                        task[key] = p.Row[key]?.DeepClone();
                    return (JsonNode)task;
                }).ToArray());
                return new JsonObject { ["Results"] = results, ["CurrentPage"] = currentPage, ["PageSize"] = pageSize,
                    ["PageCount"] = (plans.Count + pageSize - 1) / pageSize, ["RowCount"] = plans.Count };
            }
        }

        /// <summary>An uploaded picture, else a file of the files folder beside the data file; null when neither exists.</summary>
        public byte[] ReadFile(string name)
        {
            lock (_lock)
                if (_uploads.TryGetValue(name, out var bytes)) return bytes;
            var path = Path.Combine(_fileDir, Path.GetFileName(name));
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        JsonObject User(string id) => _users.First(u => Same(Id(u), id));

        bool PendingFor(Plan plan, string userId) => (int)plan.Row["Status"] == 2 && Schedules(plan, userId).Any(s => (int)s["Status"] == 1);

        static IEnumerable<JsonObject> Schedules(Plan plan, string userId) => plan.Rows["AssessmentSchedule"].Where(s => Same((string)s["UserProfile_Id"], userId));

        static void Walk(JsonObject node, Dictionary<string, List<JsonObject>> rows, string planId)
        {
            foreach (var p in node)
                if (p.Value is JsonArray list && GraphLists.TryGetValue(p.Key, out var table))
                    foreach (var child in list.OfType<JsonObject>())
                    {
                        var row = Flat(child);
                        row["AssessmentPlan_Id"] = planId;
                        rows[table].Add(row);
                        Walk(child, rows, planId);
                    }
        }

        /// <summary>The row's own values, without the objects and lists it links to.</summary>
        static JsonObject Flat(JsonObject node)
        {
            var row = new JsonObject();
            foreach (var p in node)
                if (p.Value is not (JsonObject or JsonArray)) row[p.Key] = p.Value?.DeepClone();
            return row;
        }

        /// <summary>Rows as JSON text, nulls left out and relative file addresses made absolute.</summary>
        string Json(IEnumerable<JsonObject> rows)
        {
            var list = new JsonArray();
            foreach (var row in rows)
            {
                var copy = new JsonObject();
                foreach (var p in row.Where(p => p.Value != null))
                    copy[p.Key] = p.Key is "Url" or "ImagePath" or "ReferenceUrl" && !Uri.IsWellFormedUriString((string)p.Value, UriKind.Absolute)
                        ? _baseUrl + (string)p.Value : p.Value.DeepClone();
                list.Add(copy);
            }
            return list.ToJsonString();
        }

        static List<JsonObject> Objects(JsonNode list) => list?.AsArray().Select(n => (JsonObject)n.DeepClone()).ToList() ?? new List<JsonObject>();

        static string Id(JsonObject row) => (string)row["Id"];

        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();

        /// <summary>A fixed id for a row the data file leaves implicit, made from the plan id and a name.</summary>
        static string Derive(string planId, string name) => new Guid(MD5.HashData(Encoding.UTF8.GetBytes(planId + "/" + name))).ToString();
    }
}
