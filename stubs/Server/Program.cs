// Stands in for the company's zone server: the backend web API the app calls under /service/json/<Service>/<method>
// (sign-in, reference data, uploads of inspections, observations, incidents, forms, issue corrections, action-item
// progress and support tickets). Seeded from seed.json; uploads are kept in memory and, with --StateFile <path>, in that file.
// Run: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 [--StateFile state.json] [--Seed other.json]
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using BraraNor.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static BraraNor.Server.ApiError;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.ConfigureKestrel(k => k.Limits.MaxRequestBodySize = null);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
var s = new Store(app.Configuration["Seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"), app.Configuration["StateFile"]);
var ssoSecret = app.Configuration["SsoSecret"] ?? "DEMO_JWT_SECRET_PLACEHOLDER";
const StringComparison NoCase = StringComparison.OrdinalIgnoreCase;
const string J = "/service/json/";

// A version segment (v1_1, v2, v2_1) or any other prefix before /service/json/ is dropped before routing.
app.Use((ctx, next) =>
{
    var at = ctx.Request.Path.Value.IndexOf(J, NoCase);
    if (at > 0)
    {
        ctx.Request.Path = ctx.Request.Path.Value.Substring(at);
    }
    return next();
});
app.UseRouting();

// Every call answers HTTP 200 with the envelope {responseCode, message, details}; auth calls need "snt-authorization: TOKEN <key>".
void On(string path, bool auth, Func<Call, object> handle) => app.MapMethods(path, new[] { "GET", "POST", "PUT" }, async (HttpContext ctx) =>
{
    var text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
    JToken reply;
    try
    {
        lock (s)
        {
            var call = new Call(string.IsNullOrWhiteSpace(text) ? null : Json.Parse(text), s.UserByHeader(ctx.Request.Headers["snt-authorization"]), $"{ctx.Request.Scheme}://{ctx.Request.Host}", ctx.Request);
            if (auth && call.User == null)
            {
                throw new ApiError(1, "Your session is not valid any more. Please sign in again.");
            }
            reply = JToken.FromObject(handle(call));
            reply["responseCode"] ??= 0;
            if (ctx.Request.Method != "GET")
            {
                s.Save();
            }
        }
    }
    catch (Exception e)
    {
        var error = e as ApiError ?? new ApiError(e is JsonException || e is InvalidCastException || e is FormatException || e is ArgumentException ? 2 : 3, "The request could not be handled: " + e.Message);
        reply = JObject.FromObject(new { responseCode = error.Code, message = error.Message, details = error.Details.Length > 0 ? error.Details : null });
    }
    Console.WriteLine($"{ctx.Request.Method} {ctx.Request.Path} -> {reply["responseCode"]} {reply["message"]}");
    return Results.Text(reply.ToString(Formatting.None), "application/json");
});

int Me(Call c) => (int)c.User["contactID"];
IEnumerable<JToken> MyProjects(Call c) => s.A("projects").Where(p => p["inspectorIDs"].Values<int>().Contains(Me(c)));
void Zone(string url) => Check(s.IsZone(url), $"Unknown zone URL '{url}'.");

// ---- account
On(J + "UserService/register", false, c =>
{
    Check(!string.IsNullOrWhiteSpace(c.Body.Str("username")) && !string.IsNullOrEmpty(c.Body.Str("password")), "User name and password are required.");
    Zone(c.Body.Str("zoneURL"));
    var user = s.User(c.Body.Str("username"));
    return user != null && (string)user["password"] == c.Body.Str("password") ? s.Register(user, c.Body.Str("deviceID")) : throw new ApiError(1, "Invalid user name or password.");
});

// Single sign-on: an HS256 token signed with the shared secret, naming the user (sso_id) and the zone (sso_zone_url).
On(J + "UserService/registerSso", false, c =>
{
    var header = c.Request.Headers["snt-authorization"].ToString();
    var parts = header.StartsWith("SSO_TOKEN ", NoCase) ? header.Substring(10).Trim().Split('.') : new string[0];
    using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(ssoSecret));
    if (parts.Length != 3 || Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]))).TrimEnd('=').Replace('+', '-').Replace('/', '_') != parts[2])
    {
        throw new ApiError(1, "The single sign-on token is not valid.");
    }
    var payload = parts[1].Replace('-', '+').Replace('_', '/');
    var claims = Json.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '='))));
    if (double.Parse(claims.Str("exp") ?? "0", CultureInfo.InvariantCulture) < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
    {
        throw new ApiError(1, "The single sign-on token has expired.");
    }
    Zone(claims.Str("sso_zone_url"));
    var user = s.User(claims.Str("sso_id")) ?? (JObject)s.A("users").FirstOrDefault(u => string.Equals((string)u["email"], claims.Str("sso_id"), NoCase))
        ?? throw new ApiError(1, $"No account in this zone for '{claims.Str("sso_id")}'.");
    return s.Register(user, c.Body.Str("deviceID"), c.Body.Int("sessionTimeout") ?? 0);
});

On(J + "ConfigService/getSsoConfig", false, c =>
{
    Zone(c.Body.Str("zoneUrl") ?? c.Request.Query["zoneUrl"]);
    Check(s.A("ssoConfig").Count > 0, "This zone does not use single sign-on.");
    return new { configs = s.A("ssoConfig").Select(k => new { key = k["key"], value = k["value"].ToString().Replace("{server}", c.BaseUrl) }) };
});

On(J + "UserService/getPasswordPolicy", false, c => new { enhancedSecurityEnabled = s.Db["passwordPolicy"].Bool("enhancedSecurityEnabled"), policies = s.Policy("").Select(p => p.Rule) });

// The new password must meet the policy; the user's other sessions end and the reply carries the new token.
On(J + "UserService/resetPassword", true, c =>
{
    var (current, next) = (c.Body.Str("currentPassword"), c.Body.Str("newPassword") ?? "");
    Check((string)c.User["password"] == current, "The current password is not correct.");
    var broken = s.Policy(next).Where(p => p.Broken).Select(p => p.Rule).Concat(next == current ? new[] { "Differs from the current password" } : new string[0]).ToArray();
    Check(broken.Length == 0, "The new password does not meet the password policy:", broken);
    c.User["password"] = next;
    s.DropSessions(c.User);
    return new { token = s.Register(c.User, null)["token"] };
});

On(J + "UserService/recoverPassword", false, c =>
{
    Zone(c.Body.Str("zoneUrl"));
    // The app asks for the user name, the e-mail address or both; given both, they must name the same account.
    var (name, mail) = (c.Body.Str("username"), c.Body.Str("emailAddress")?.Trim());
    var user = string.IsNullOrWhiteSpace(name) ? (JObject)s.A("users").FirstOrDefault(u => string.Equals((string)u["email"], mail, NoCase)) : s.User(name);
    Check(user != null && (string.IsNullOrEmpty(mail) || string.Equals((string)user["email"], mail, NoCase)), "The user name and e-mail address do not belong to the same account in this zone.");
    s.A("recoveries").Add(JObject.FromObject(new { username = user["username"], email = user["email"], requested = DateTime.UtcNow }));
    return new { message = $"Password recovery instructions were sent to {user["email"]}." };
});

// ---- reference data
On(J + "ConfigService/getLatestAppVersion/{platform}", false, c => new
{
    version = (string)s.O("appVersions")[(string)c.Request.RouteValues["platform"]] ?? throw new ApiError(2, "No version is published for this platform.")
});
On(J + "ConfigService/getAll", true, c => new
{
    configModifyDate = s.Db["configModifyDate"], dataDictionary = s.Dictionary(), handheldLabels = s.Labels(),
    handheldSettings = s.Settings("zoneSettings").Concat(s.Settings("handheldSettings"))
});
On(J + "ConfigService/getHandheldSettings", true, c => new { configModifyDate = s.Db["configModifyDate"], handheldSettings = s.Settings("handheldSettings") });
On(J + "InspectionService/getInspectionTypes", true, c => new { configModifyDate = s.Db["configModifyDate"], inspectionTypes = s.A("inspectionTypes") });
On(J + "InspectionService/getCategoryQRCodes", true, c => new { qrCodes = s.A("qrCodes") });
On(J + "IncidentService/getCustomDataInfo", true, c => new { incidentMetaData = s.A("incidentMetaData") });
On(J + "CollectService/getFormDefinitions", true, c => new { result = s.A("formDefinitions") });
On(J + "ProjectService/getMyProjects", true, c => new { results = MyProjects(c) });
On(J + "CompanyService/getMyContractors", true, c => new { results = s.A("contractors") });

// The user's active inspections per inspection type over the last 7 and 30 days.
On(J + "InspectionService/getDashboard", true, c =>
{
    var mine = s.A("inspections").Where(i => (bool)i["active"] && (int)i["inspectorID"] == Me(c)).ToList();
    int Count(string code, int days) => mine.Count(i => i["typeCodes"].Values<string>().Contains(code) && i.Date("inspectionDate") >= DateTime.UtcNow.AddDays(-days));
    return new { inspector = Me(c), inspectorCount = s.InspectionTypes().Select(t => (string)t["code"]).Select(t => new { inspectionType = t, weeklyInspectionCount = Count(t, 7), monthlyInspectionCount = Count(t, 30) }) };
});

// ---- inspections, observations and open issues
JObject Inspection(Call c, int? id) => (JObject)s.A("inspections").FirstOrDefault(i => (int)i["id"] == id && (string)i["username"] == (string)c.User["username"]) ?? throw new ApiError(2, $"Unknown inspection {id}.");
int? IdOf(Call c) => c.Body?.Type == JTokenType.Integer ? (int)c.Body : c.Body.Int("id") ?? c.Body.Int("inspectionID");
JToken Segment(JToken project, int? id) => id > 0 ? project["segments"].Items().FirstOrDefault(x => (int)x["id"] == id) ?? throw new ApiError(2, $"Segment {id} is not part of project {project["id"]}.") : null;

On(J + "InspectionService/createInactive", true, c =>
{
    var b = c.Body ?? throw new ApiError(2, "The inspection is missing.");
    var project = s.Project(b.Int("projectID"));
    var segment = Segment(project, b.Int("projectSegmentID"));
    var inspectors = b.G("inspectors").Items().ToList();
    bool Secondary(JToken i) => "SECONDARY".Equals(i.Str("type"), NoCase);
    var primary = inspectors.FirstOrDefault(i => !Secondary(i))?.Int("id") ?? Me(c);
    Check(project["inspectorIDs"].Values<int>().Contains(primary), $"{Store.Name(s.Contact(primary))} is not an inspector on {project["title"]}.");
    var fields = s.InspectionTypes().SelectMany(t => t["inspectionMetadata"].Items()).Select(m => (string)m["code"]).ToHashSet();
    var unknown = b.G("customData").Items().Select(d => d.Str("code")).Where(f => !fields.Contains(f)).ToArray();
    Check(unknown.Length == 0, "Unknown inspection fields:", unknown);
    var id = s.NextId();
    s.A("inspections").Add(JObject.FromObject(new
    {
        id, projectID = project["id"], projectTitle = project["title"], inspectorID = primary, inspector = Store.Name(s.Contact(primary)),
        secondaryInspectors = inspectors.Where(Secondary).Select(i => Store.Name(s.Contact(i.Int("id")))), inspectionDate = b.Date("inspectionDate") ?? DateTime.UtcNow,
        segmentID = segment?["id"], segmentName = segment?["name"], active = false,
        typeCodes = s.InspectionTypes().Where(t => (int)t["id"] == b.Int("inspectionTypeID")).Select(t => t["code"]), username = c.User["username"], body = b
    }));
    return new { id };
});

// Marks an unsafe observation corrected (on upload, or from an open-issue update).
void Correct(Call c, JObject o, JToken u)
{
    o["correctedByCode"] = s.Dict("SAFETY_CORRECTED_BY", u.Str("correctedByCode"), "corrected by");
    o["actionTakenCode"] = s.Dict("SAFETY_ACTION_TAKEN", u.Str("actionTakenCode"), "action taken");
    o["correctedByContactID"] = u.Int("correctedByContactID") is int by ? s.Contact(by)["id"] : null;
    o["actionCompleteDate"] = u.Date("completedDate") ?? u.Date("actionCompleteDate") ?? DateTime.UtcNow;
    (o["closedByID"], o["closedByName"], o["corrected"]) = (c.User["contactID"], c.User["name"], true);
    o["correctedImages"] = new JArray(u.G("correctedImages").Items().Select(s.Keep));
}

// One uploaded observation, stored in the open-issue shape; the unsafe ones not corrected are open issues.
JObject Observation(Call c, JToken o)
{
    var inspection = Inspection(c, o.Int("inspectionID"));
    var (type, top, cat) = s.Category(o.Int("categoryID") ?? o.Int("safetySubCategoryID") ?? throw new ApiError(2, "An observation needs its categoryID."));
    var isUnsafe = o.G("safe") != null ? !o.Bool("safe") : "UNSAFE".Equals(o.Str("type"), NoCase);
    var entities = o.G("companies").Items().ToList();
    var contact = entities.Where(e => "CONTACT".Equals(e.Str("type"), NoCase)).Select(e => s.Contact(e.Int("id"))).FirstOrDefault();
    var company = entities.Where(e => !"CONTACT".Equals(e.Str("type"), NoCase)).Select(e => s.Company(e.Int("id"))).FirstOrDefault()
        ?? ((int?)contact?["companyID"] > 0 ? s.Company((int)contact["companyID"]) : null);
    var segment = Segment(s.Project((int)inspection["projectID"]), o.Int("projectSegmentID"));
    var r = new JObject
    {
        ["id"] = s.NextId(), ["inspectionID"] = inspection["id"], ["safe"] = !isUnsafe, ["count"] = o.Int("count") ?? 1,
        ["contractorID"] = company?["id"], ["contractorName"] = company?["name"], ["contactID"] = contact?["id"], ["contactName"] = contact == null ? null : Store.Name(contact),
        ["safetyCategoryID"] = top["id"], ["safetyCategoryLabel"] = top["label"], ["safetySubCategoryID"] = cat["id"], ["safetySubCategoryLabel"] = cat["label"],
        ["inspectionTypeID"] = type["id"], ["inspectionTypeCode"] = type["code"], ["comments"] = o.Str("comments"), ["commentsList"] = new JArray(),
        ["segmentID"] = segment?["id"] ?? inspection["segmentID"], ["projectSegmentID"] = segment?["id"] ?? inspection["segmentID"],
        ["projectSegmentName"] = segment?["name"] ?? inspection["segmentName"], ["images"] = new JArray(o.G("attachments").Items().Select(s.Keep))
    };
    if (isUnsafe)
    {
        r["severityCode"] = s.Dict("SEVERITY", o.Str("severityCode") ?? throw new ApiError(2, "An unsafe observation needs its severityCode."), "severity");
        var antecedents = o.G("antecedentCodes")?.Values<string>() ?? new[] { o.Str("antecedentCode") };
        r["antecedentCode"] = string.Join(",", antecedents.Where(a => !string.IsNullOrEmpty(a)).Select(a => s.Dict("SAFETY_ANTECEDENT", a, "antecedent")));
        r["actionRequiredCode"] = s.Dict("SAFETY_ACTION_REQUIRED", o.Str("actionRequiredCode"), "action required");
        r["assignedToCode"] = s.Dict("SAFETY_ASSIGNED_TO", o.Str("assignedToCode"), "assigned to");
        var assignee = o.Int("assignedToContactID") is int a ? s.Contact(a) : null;
        (r["assignedToContactID"], r["assignedToContactName"]) = (assignee?["id"]?.ToString(), assignee == null ? null : Store.Name(assignee));
        (r["dueDate"], r["recommendationComments"]) = (o.Date("dueDate"), o.Str("recommendationComments"));
        if (o.Bool("corrected"))
        {
            Correct(c, r, o);
        }
    }
    // Custom values arrive as {customDataType: "CUSTOM_DATA_TEXT_1", text | number | dateTime} and go to the slot customDataText1.
    foreach (var d in o.G("customData").Items())
    {
        var m = Regex.Match(d.Str("customDataType") ?? d.Str("code") ?? "", @"^CUSTOM_?DATA_?(TEXT|DATE|NUMERIC)_?(\d+)$", RegexOptions.IgnoreCase);
        var (kind, n) = (m.Groups[1].Value.ToUpperInvariant(), m.Success ? int.Parse(m.Groups[2].Value) : 0);
        Check(n >= 1 && n <= (kind == "TEXT" ? 12 : 4), $"Unknown observation field '{d.Str("customDataType") ?? d.Str("code")}'.");
        r["customData" + kind[0] + kind.Substring(1).ToLowerInvariant() + n] = kind == "DATE" ? (JToken)d.Date("dateTime") : d.Str(kind == "TEXT" ? "text" : "number");
    }
    var types = (JArray)inspection["typeCodes"];
    if (!types.Values<string>().Contains((string)type["code"]))
    {
        types.Add(type["code"]);
    }
    return r;
}

On(J + "InspectionService/insertObservations", true, c =>
{
    var stored = (c.Body.G("observation") ?? c.Body).Items().Select(o => Observation(c, o)).ToList();
    Check(stored.Count > 0, "No observations were sent.");
    stored.ForEach(s.A("observations").Add);
    return new { id = stored[0]["id"], ids = stored.Select(o => o["id"]) };
});

On(J + "InspectionService/activate", true, c =>
{
    var inspection = Inspection(c, IdOf(c));
    inspection["active"] = true;
    return new { id = inspection["id"] };
});

On(J + "InspectionService/sendReport", true, c =>
{
    var inspection = Inspection(c, IdOf(c));
    var to = c.Body.G("emailAddress").Items().Select(e => e.ToString().Trim()).ToList();
    var bad = to.Where(e => !Regex.IsMatch(e, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")).ToArray();
    Check(bad.Length == 0, "The report was not sent; these e-mail addresses are not valid:", bad);
    s.A("reports").Add(JObject.FromObject(new { inspectionID = inspection["id"], entityType = c.Body.Str("entityType"), emailAddress = to, sent = DateTime.UtcNow }));
    return new { message = $"The report was sent to {to.Count} recipient(s)." };
});

// The user's open issues: unsafe, uncorrected observations of active inspections the user made or is assigned to.
On(J + "InspectionService/getMyOpenIssues", true, c => new
{
    results = s.A("inspections").Where(i => (bool)i["active"]).Select(i => new
    {
        id = i["id"], projectID = i["projectID"], projectTitle = i["projectTitle"], inspector = i["inspector"], inspectorID = i["inspectorID"],
        secondaryInspectors = i["secondaryInspectors"], inspectionDate = i["inspectionDate"],
        observations = s.A("observations").Where(o => (int)o["inspectionID"] == (int)i["id"] && !(bool)o["safe"] && !o.Bool("corrected")
                && ((int)i["inspectorID"] == Me(c) || o.Str("assignedToContactID") == Me(c).ToString()))
            .Select(o => new JObject((JObject)o)
            {
                ["uncorrectedImageList"] = new JArray(o["images"].Select(f => JObject.FromObject(new
                {
                    fileName = s.O("files")[f.ToString()]["fileName"], width = 0, height = 0,
                    fullResUrl = $"{c.BaseUrl}/files/{f}", reducedUrl = $"{c.BaseUrl}/files/{f}", thumbUrl = $"{c.BaseUrl}/files/{f}"
                })))
            }).ToList()
    }).Where(i => i.observations.Count > 0)
});

// Updates to open issues (one or an array): a new comment joins the history; corrected closes the issue.
On(J + "InspectionService/correctIssues", true, c =>
{
    foreach (var u in c.Body.Items())
    {
        var o = (JObject)s.A("observations").FirstOrDefault(x => (int)x["id"] == u.Int("id") && !(bool)x["safe"]) ?? throw new ApiError(2, $"Unknown issue {u.Int("id")}.");
        if (!string.IsNullOrWhiteSpace(u.Str("comments")))
        {
            ((JArray)o["commentsList"]).Add(JObject.FromObject(new { contactName = c.User["name"], createDate = DateTime.UtcNow, comments = u.Str("comments") }));
        }
        if (u.Bool("corrected"))
        {
            Correct(c, o, u);
        }
    }
    return new { ids = c.Body.Items().Select(u => u.Int("id")) };
});

// New contractors and contacts made on the phone get server ids: an existing one of the same name, the same id again
// for a uuid already seen, or a new one that the user's projects may then observe.
int Reconcile(Call c, JToken item)
{
    var name = item.Str("name").Trim();
    var isContact = item.Str("type").ToUpperInvariant() == "CONTACT";
    var companyId = item.Int("companyID") ?? (int?)s.O("reconciled")[item.Str("companyUuid") ?? ""] ?? (int.TryParse(c.Request.Query["companyID"], out var q) ? (int?)q : null);
    var list = !isContact ? s.A("contractors") : companyId is int ci ? (JArray)s.Company(ci)["contacts"] : s.A("contacts");
    var found = list.FirstOrDefault(x => string.Equals(isContact ? Store.Name(x) : (string)x["name"], name, NoCase));
    if (found != null)
    {
        return (int)found["id"];
    }
    var id = s.NextId();
    var space = name.IndexOf(' ') is var at && at > 0 ? at : name.Length;
    list.Add(isContact ? JObject.FromObject(new { id, firstName = name.Substring(0, space), lastName = name.Substring(space).Trim(), companyID = companyId ?? 0 }) : new JObject { ["id"] = id, ["name"] = name, ["contacts"] = new JArray() });
    foreach (var p in MyProjects(c))
    {
        ((JArray)p[isContact ? "observableContactIDs" : "observableCompanyIDs"]).Add(id);
    }
    return id;
}

On(J + "InspectionService/reconcile", true, c =>
{
    Check(c.Body.Items().All(i => !string.IsNullOrEmpty(i.Str("uuid")) && !string.IsNullOrWhiteSpace(i.Str("name")) && i.Str("type")?.ToUpperInvariant() is "CONTACT" or "CONTRACTOR"),
        "Each new contractor or contact needs a name, a uuid and the type CONTRACTOR or CONTACT.");
    var results = c.Body.Items().Select(i => new { uuid = i.Str("uuid"), id = (int)(s.O("reconciled")[i.Str("uuid")] ??= Reconcile(c, i)), type = i.Str("type"), name = i.Str("name") }).ToList();
    return new { id = results.FirstOrDefault()?.id, results };
});

// ---- incidents and forms
On(J + "IncidentService/insert", true, c =>
{
    var b = c.Body ?? throw new ApiError(2, "The incident is missing.");
    s.Project(b.Int("projectID"));
    _ = (b.Int("contractorID") is int company ? s.Company(company) : null, b.Int("contactID") is int contact ? s.Contact(contact) : null);
    Check(b.Date("incidentDate") != null && b.Str("statusCode") != null, "The incident date and status are required.");
    foreach (var (field, category) in new[] { ("statusCode", "INCIDENT_STATUS"), ("incidentTypeCode", "INCIDENT_TYPE"), ("injuryTypeCode", "INCIDENT_INJURY_TYPE"), ("bodyPartAffectedCode", "INCIDENT_BODY_PART_AFFECTED"),
        ("insuranceTypeCode", "INCIDENT_INSURANCE_TYPE"), ("injuryCauseCode", "INCIDENT_CAUSE_OF_INJURY"), ("mostSeriousOutcome", "MOST_SERIOUS_OUTCOME"), ("oshaInjuryTypeCode", "INCIDENT_OSHA_INJURY_TYPE") })
    {
        b.G(field).Items().ToList().ForEach(v => s.Dict(category, v.ToString(), field));
    }
    var values = b.G("customData").Items().ToDictionary(d => d.Str("customDataCodeName") ?? "", d => d.Str("value"));
    foreach (var m in s.A("incidentMetaData"))
    {
        var value = values.Remove((string)m["code"], out var v) ? v : null;
        Check(!string.IsNullOrEmpty(value) || !m.Bool("required"), $"The incident field '{m["code"]}' is required.");
        _ = string.IsNullOrEmpty(value) || m.Str("lookupCategoryCode") is not string lookup ? null : s.Dict(lookup, value, (string)m["code"]);
    }
    Check(values.Count == 0, "Unknown incident fields:", values.Keys.ToArray());
    var incident = (JObject)b.DeepClone();
    incident.Remove("attachment");
    var files = b.G("attachment").Items().SelectMany(a => a.G("data").Items()).Select(s.Keep).ToList();
    var id = s.NextId();
    s.A("incidents").Add(JObject.FromObject(new { id, username = c.User["username"], received = DateTime.UtcNow, files, incident }));
    return new { id };
});

// Filled JHA/PTT forms (one Form or an array), kept per mobileFormId; a COMPLETED form must answer each required element.
On(J + "CollectService/submitForms", true, c =>
{
    var ids = new List<int>();
    foreach (var f in c.Body.Items())
    {
        var definition = s.A("formDefinitions").FirstOrDefault(d => (string)d["formDefinitionId"] == f.Str("formDefinitionId")) ?? throw new ApiError(2, $"Unknown form definition '{f.Str("formDefinitionId")}'.");
        var formId = f.Str("mobileFormId") ?? throw new ApiError(2, "A form needs its mobileFormId.");
        var missing = definition["elements"].Values().Where(e => e.Bool("required") && f.G("responses").G((string)e["elementId"]).G("value") is var v
            && (v == null || v.ToString().Trim() == "" || v is JArray { Count: 0 })).Select(e => (string)e["label"]).ToArray();
        Check(!"COMPLETED".Equals(f.Str("status"), NoCase) || missing.Length == 0, $"The form '{definition["name"]}' is missing required answers:", missing);
        var old = s.A("forms").FirstOrDefault(x => (string)x["mobileFormId"] == formId);
        ids.Add((int?)old?["id"] ?? s.NextId());
        old?.Remove();
        s.A("forms").Add(JObject.FromObject(new { id = ids.Last(), mobileFormId = formId, type = definition["type"], username = c.User["username"], received = DateTime.UtcNow, form = f }));
    }
    return new { id = ids.FirstOrDefault(), ids };
});

// ---- action items
On(J + "ActionItemService/query", true, c =>
{
    var k = c.Body.G("actionItemSearchCriteria");
    var (who, by) = (k.G("assignee").Items().Select(x => (int)x).ToList(), k.G("createdBy").Items().Select(x => (int)x).ToList());
    if (who.Count == 0 && by.Count == 0)
    {
        who.Add(Me(c));
    }
    bool Is(string criterion, string value) => string.IsNullOrEmpty(k.Str(criterion)) || k.Str(criterion).Equals(value, NoCase);
    var list = s.A("actionItems").Where(a => (who.Count == 0 || a["assignee"].Items().Any(x => who.Contains((int)x["contactID"]))) && (by.Count == 0 || by.Contains((int)a["createdByID"]))
        && Is("status", (string)a["status"]) && a["assignee"].Items().Any(x => Is("progress", (string)x["progress"])) && ((string)a["title"] ?? "").Contains(k.Str("title") ?? "", NoCase)
        && !(a.Date("targetDate") < k.Date("targetStartDate")) && !(a.Date("targetDate") > k.Date("targetEndDate"))).ToList();
    var per = c.Body.Int("resultsPerPage") is int n && n > 0 ? n : Math.Max(list.Count, 1);
    var page = list.Skip((Math.Max(c.Body.Int("pageNumber") ?? 1, 1) - 1) * per).Take(per).ToList();
    return new { totalCount = list.Count, totalPages = (list.Count + per - 1) / per, resultCount = page.Count, actionItem = page };
});

On(J + "ActionItemService/updateProgress", true, c =>
{
    var item = s.A("actionItems").FirstOrDefault(x => (int)x["id"] == c.Body.Int("actionItemID")) ?? throw new ApiError(2, $"Unknown action item {c.Body.Int("actionItemID")}.");
    foreach (var u in c.Body.G("assignee").Items())
    {
        var assignee = item["assignee"].Items().FirstOrDefault(x => (int)x["contactID"] == u.Int("contactID")) ?? throw new ApiError(2, $"Contact {u.Int("contactID")} is not assigned to action item {item["id"]}.");
        assignee["progress"] = s.Dict("ACTION_ITEMS_PROGRESS", u.Str("progress") ?? throw new ApiError(2, "The progress is missing."), "progress");
    }
    (item["modifiedByID"], item["modifyDate"]) = (c.User["contactID"], DateTime.UtcNow);
    return new { id = item["id"] };
});

// ---- support tickets (also before sign-in)
On(J + "SupportService/createIssue", false, c =>
{
    Check(c.Body.Str("issueType") is "FEEDBACK" or "SUPPORT", "issueType must be FEEDBACK or SUPPORT.");
    Check(!string.IsNullOrWhiteSpace(c.Body.Str("summary")) && !string.IsNullOrWhiteSpace(c.Body.Str("description")), "A ticket needs a summary and a description.");
    var id = s.NextId();
    s.A("tickets").Add(JObject.FromObject(new { id, key = $"SUP-{id}", username = c.User?["username"], received = DateTime.UtcNow, request = c.Body, attachments = new JArray() }));
    return new { result = new { id, key = $"SUP-{id}", self = $"{c.BaseUrl}{J}SupportService/issue/{id}" } };
});

JToken Ticket(long? id) => s.A("tickets").FirstOrDefault(t => (long)t["id"] == id) ?? throw new ApiError(2, $"Unknown ticket {id}.");

On(J + "SupportService/issue/{id}", false, c => new { result = Ticket(long.Parse((string)c.Request.RouteValues["id"])) });

On(J + "SupportService/addAttachments", false, c =>
{
    var ticket = Ticket((long?)c.Body.G("id"));
    var files = c.Body.G("attachments").Items().Select(a => new { fileId = s.Keep(a), filename = a.Str("filename"), size = Convert.FromBase64String(a.Str("base64EncodedContentString") ?? "").Length }).ToList();
    files.ForEach(f => ((JArray)ticket["attachments"]).Add(JObject.FromObject(f)));
    return new { message = $"{files.Count} attachment(s) added to {ticket["key"]}." };
});

// ---- kept files, and operator hooks: the whole state, a new action item, the published app version
app.MapGet("/files/{id}", (string id) =>
{
    lock (s)
    {
        var file = s.O("files")[id];
        return file == null ? Results.NotFound() : Results.Bytes(Convert.FromBase64String((string)file["data"]), ((string)file["fileName"]).EndsWith(".jpg", NoCase) ? "image/jpeg" : "application/octet-stream");
    }
});
On("/admin/state", false, c => s.Db);
On("/admin/actionItems", false, c =>
{
    var item = (JObject)c.Body ?? throw new ApiError(2, "The action item is missing.");
    item["id"] = s.NextId();
    item["createDate"] ??= DateTime.UtcNow;
    (item["modifiedByID"], item["modifyDate"]) = (item["createdByID"], item["createDate"]);
    s.A("actionItems").Add(item);
    return new { id = item["id"] };
});
On("/admin/appVersion", false, c => new { version = s.O("appVersions")[c.Body.Str("platform") ?? "Android"] = c.Body.Str("version") ?? throw new ApiError(2, "The version is missing.") });
// Ends every session of the user {username}: the app's stored token is refused (responseCode 1) from then on.
On("/admin/endSessions", false, c =>
{
    s.DropSessions(s.User(c.Body.Str("username")) ?? throw new ApiError(2, "Unknown user."));
    return new { };
});

// ---- the zone's single sign-on identity provider (a plain stand-in): /oauth/authorize signs in the user the browser
// names (&username=…) and sends it back to the app's redirect link with a one-time code; /oauth/token trades a code or
// a refresh token for tokens; /oauth/userinfo names the user of an access token. Kept in memory only.
var idp = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();
string Take(string kind, string key) => key != null && idp.TryRemove(kind + ":" + key, out var user) ? user : null;
string NewKey(string kind, string user)
{
    var key = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
    idp[kind + ":" + key] = user;
    return key;
}
app.MapGet("/oauth/authorize", (HttpRequest r) =>
{
    string user = r.Query["username"], redirect = r.Query["redirect_uri"];
    // Any redirect_uri is accepted for the known client, whereas an OAuth 2.0 server redirects
    // only to the URIs registered for that client.
    if (!s.A("ssoConfig").Any(k => (string)k["key"] == "clientId" && (string)k["value"] == r.Query["client_id"]) || string.IsNullOrEmpty(redirect))
    {
        return Results.BadRequest("Unknown client or no redirect_uri.");
    }
    return string.IsNullOrWhiteSpace(user)
        ? Results.Text("Sign in: open this address again with &username=<your user name> added.")
        : Results.Redirect(redirect + (redirect.Contains('?') ? "&" : "?") + "code=" + NewKey("code", user.Trim()));
});
app.MapPost("/oauth/token", async (HttpRequest r) =>
{
    var form = await r.ReadFormAsync();
    // The code or refresh token is accepted without checking the client or the redirect_uri, which
    // an OAuth 2.0 server checks on these grants; each key still works only once, because Take
    // removes it.
    var user = form["grant_type"] == "authorization_code" ? Take("code", form["code"]) : form["grant_type"] == "refresh_token" ? Take("refresh", form["refresh_token"]) : null;
    // Access keys are never removed from idp here, so they keep working after the 3600 seconds
    // that expires_in announces, unlike an OAuth 2.0 server, which stops accepting them then.
    return user == null
        ? Results.Json(new { error = "invalid_grant" }, statusCode: 400)
        : Results.Json(new { access_token = NewKey("access", user), refresh_token = NewKey("refresh", user), token_type = "Bearer", expires_in = 3600 });
});
app.MapGet("/oauth/userinfo", (HttpRequest r) =>
{
    var bearer = r.Headers.Authorization.ToString();
    return bearer.StartsWith("Bearer ") && idp.TryGetValue("access:" + bearer.Substring(7).Trim(), out var user)
        ? Results.Json(new { preferred_username = user })
        : Results.Unauthorized();
});

app.Run();

/// <summary>
/// One API call: its JSON body (null when empty), the signed-in user (null without a valid token) and the server's base URL.
/// </summary>
record Call(JToken Body, JObject User, string BaseUrl, HttpRequest Request);
