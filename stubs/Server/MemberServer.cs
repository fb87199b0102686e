// Stand-in for the auth and member APIs: the routes the app's ApiService calls, answered from the seed
// and from what the app sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mime;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class MemberServer
    {
        public static WebApplication Create(int port, string seedPath, string blobConnection)
        {
            var state = new State(seedPath);
            if (!string.IsNullOrEmpty(blobConnection))
            {
                var blobClient = CloudStorageAccount.Parse(blobConnection).CreateCloudBlobClient();
                foreach (var container in new[] { "customeraudio", "customerimages" })
                {
                    blobClient.GetContainerReference(container).CreateIfNotExistsAsync().GetAwaiter().GetResult();
                }
            }

            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            var app = builder.Build();

            app.MapPost("/identity/member/token", async (HttpRequest request) =>
            {
                var login = await Read<JObject>(request);
                var account = state.Accounts.FirstOrDefault(a => string.Equals((string)a["email"], (string)login?["Email"], StringComparison.OrdinalIgnoreCase)
                    && (string)a["password"] == (string)login?["Password"]);
                if (account == null) return Refuse(400, "Invalid email or password");
                var token = Guid.NewGuid().ToString("N");
                lock (state) state.Tokens[token] = account;
                return Results.Text(token);
            });

            app.MapGet("/customer/email/{email}", (HttpRequest request, string email) =>
                Authorized(state, request, string.Equals((string)Account(state, request)?["email"], email, StringComparison.OrdinalIgnoreCase) ? CustomerId(Account(state, request)) : null,
                    account => Json(account["customer"])));

            app.MapGet("/customer/{id:int}/jobs/active", (HttpRequest request, int id) =>
                Authorized(state, request, id, account => Json(new JArray(((JArray)account["activeJobs"]).OrderByDescending(j => (DateTime)j["CreatedDateTime"])))));

            app.MapGet("/customer/{id:int}/jobs/complete", (HttpRequest request, int id) =>
                Authorized(state, request, id, account => Json(new JArray(((JArray)account["completedJobs"]).Select(j => Without(j, "documentFile"))))));

            app.MapGet("/customer/{id:int}/permission", (HttpRequest request, int id) =>
                Authorized(state, request, id, account => Json(account["permission"])));

            app.MapGet("/customer/{id:int}/jobtypes", (HttpRequest request, int id) =>
                Authorized(state, request, id, account => Json(new JArray(state.JobTypes.Where(t => account["jobTypeIds"].Values<int>().Contains((int)t["Id"]))))));

            app.MapGet("/customer/{id:int}/templates", (HttpRequest request, int id) =>
                Authorized(state, request, id, account => Json(new JArray(((JArray)account["templates"]).Select(t =>
                {
                    var template = Without(t, "file");
                    template["FileUrl"] = $"{request.Scheme}://{request.Host}/customer/{id}/templates/{t["Id"]}/file";
                    return template;
                })))));

            // The template files themselves, where each template's FileUrl points.
            app.MapGet("/customer/{id:int}/templates/{templateId:int}/file", (int id, int templateId) =>
            {
                var template = state.Accounts.Where(a => CustomerId(a) == id).SelectMany(a => a["templates"]).FirstOrDefault(t => (int)t["Id"] == templateId);
                return template == null ? Results.NotFound() : Results.File(state.SeedFile((string)template["file"]), "application/octet-stream", (string)template["FileName"]);
            });

            app.MapPost("/customer/{id:int}/jobs", async (HttpRequest request, int id) =>
            {
                var create = await Read<JObject>(request);
                return Authorized(state, request, id, account =>
                {
                    if (create == null || !account["jobTypeIds"].Values<int>().Contains((int?)create["JobTypeId"] ?? 0))
                        return Refuse(400, "Unknown job type");
                    var upload = create["FileUploadMetadatas"]?.FirstOrDefault();
                    var job = new JObject
                    {
                        ["Id"] = state.NextJobId(),
                        ["JobTypeId"] = create["JobTypeId"],
                        ["CustomerId"] = id,
                        ["JobStatus"] = 7,
                        ["CustomFilename"] = create["CustomFilename"],
                        ["IsUrgent"] = create["IsUrgent"],
                        ["TemplateId"] = create["TemplateId"],
                        ["JobSource"] = create["JobSource"],
                        ["CreatedDateTime"] = DateTime.Now,
                        ["SourceFileUrl"] = upload?["FileUrl"],
                        ["SourceFileName"] = upload?["FileName"]
                    };
                    job["JobIdentifier"] = $"J{job["Id"]}";
                    job["JobInstruction"] = create["JobInstruction"];
                    job["ReferenceNumber"] = create["ReferenceNumber"];
                    job["Photos"] = upload?["PhotoUploadMetaDatas"];
                    lock (state) ((JArray)account["activeJobs"]).Add(job);
                    return Json(job);
                });
            });

            app.MapPost("/customer/{id:int}/job/{jobId:int}/sendcompletedemail", (HttpRequest request, int id, int jobId) =>
                Authorized(state, request, id, account =>
                {
                    if (((JArray)account["activeJobs"]).Any(j => (int)j["Id"] == jobId)) return Refuse(400, "the job is not complete yet");
                    var job = ((JArray)account["completedJobs"]).FirstOrDefault(j => (int)j["Id"] == jobId);
                    if (job == null) return Refuse(404, "no such job for this customer");
                    lock (state) state.SentEmails.Add($"{account["email"]}: {job["JobIdentifier"]}");
                    return Results.Text("");
                }));

            // A completed job's document, with its file name in the Content-Disposition header.
            app.MapGet("/customer/{id:int}/job/{jobId:int}/document", (HttpRequest request, int id, int jobId) =>
                Authorized(state, request, id, account =>
                {
                    var job = ((JArray)account["completedJobs"]).FirstOrDefault(j => (int)j["Id"] == jobId);
                    if (job == null) return Refuse(404, "no such job for this customer");
                    var path = state.SeedFile((string)job["documentFile"]);
                    // The seed may give the document another name than its file's; the header
                    // carries the name as filename and again as filename*.
                    return Results.File(path, "application/octet-stream", (string)job["documentName"] ?? Path.GetFileName(path));
                }));

            app.MapGet("/customer/{id:int}/words", (HttpRequest request, int id) =>
                Authorized(state, request, id, account => Json(account["words"])));

            app.MapPost("/customer/{id:int}/word", async (HttpRequest request, int id) =>
            {
                var word = await Read<string>(request);
                return Authorized(state, request, id, account =>
                {
                    if (string.IsNullOrWhiteSpace(word)) return Refuse(400, "The word is empty");
                    var entry = new JObject { ["Id"] = state.NextWordId(), ["Word"] = word, ["CustomerId"] = id, ["CreatedDateTime"] = DateTime.Now };
                    lock (state) ((JArray)account["words"]).Add(entry);
                    return Json(entry);
                });
            });

            app.MapDelete("/customer/{id:int}/word/{wordId:int}", (HttpRequest request, int id, int wordId) =>
                Authorized(state, request, id, account =>
                {
                    var word = ((JArray)account["words"]).FirstOrDefault(w => (int)w["Id"] == wordId);
                    if (word == null) return Refuse(404, "no such word");
                    lock (state) word.Remove();
                    return Results.Ok();
                }));

            return app;
        }

        static JObject Account(State state, HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer ")) return null;
            lock (state) return state.Tokens.TryGetValue(header.Substring(7), out var account) ? account : null;
        }

        /// <summary>401 without a known token; 403 when the customer is not the token's own.</summary>
        static IResult Authorized(State state, HttpRequest request, int? customerId, Func<JObject, IResult> answer)
        {
            var account = Account(state, request);
            if (account == null) return Results.Unauthorized();
            if (customerId == null) return Refuse(404, "no customer for this account");
            if (customerId != CustomerId(account)) return Results.StatusCode(403);
            return answer(account);
        }

        static int? CustomerId(JObject account) => account["customer"] is JObject customer ? (int?)customer["Id"] : null;

        static async Task<T> Read<T>(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body))
            {
                try { return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync()); }
                catch (JsonException) { return default; }
            }
        }

        static JToken Without(JToken token, string property)
        {
            var copy = (JObject)token.DeepClone();
            copy.Remove(property);
            return copy;
        }

        /// <summary>A refusal whose body says why, as plain text.</summary>
        static IResult Refuse(int status, string why) => Results.Text(why, "text/plain", statusCode: status);

        static IResult Json(JToken token) => Results.Content(token.ToString(Formatting.None), MediaTypeNames.Application.Json);
    }

    /// <summary>The seeded accounts and job types, and what the app has added since.</summary>
    public class State
    {
        readonly string _seedFolder;
        int _nextJobId = 5000;
        int _nextWordId = 9000;

        public State(string seedPath)
        {
            var seed = JObject.Parse(File.ReadAllText(seedPath));
            _seedFolder = Path.GetDirectoryName(Path.GetFullPath(seedPath));
            Accounts = seed["accounts"].Cast<JObject>().ToList();
            foreach (var account in Accounts)
            {
                if (account["activeJobs"] == null) account["activeJobs"] = new JArray();
            }
            JobTypes = seed["jobTypes"].Cast<JObject>().ToList();
        }

        public List<JObject> Accounts { get; }
        public List<JObject> JobTypes { get; }
        public Dictionary<string, JObject> Tokens { get; } = new Dictionary<string, JObject>();
        public List<string> SentEmails { get; } = new List<string>();

        public string SeedFile(string relativePath) => Path.Combine(_seedFolder, relativePath);

        public int NextJobId() { lock (this) return _nextJobId++; }
        public int NextWordId() { lock (this) return _nextWordId++; }
    }
}
