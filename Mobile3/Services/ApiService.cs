/*
 * Talks to the app's remote services: it signs in to the auth API for a bearer token, calls the
 * member API for customer data, jobs, job types, templates, permissions and personal words, and
 * uploads files to Azure Blob storage. Endpoint URLs and the blob connection string come from
 * SetEnviroment, which the constructor calls with Prod and which also copies two URLs into the
 * shared CachingService. Each authorized member API call first runs RefreshToken, which signs in
 * again with stored credentials when the cached token is missing or near expiry, then places the
 * token on the shared HttpClient. Read calls turn any failure into null or an empty list, and
 * write calls return a ServiceResponse carrying a message.
 */
using Microsoft.AppCenter.Crashes;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage.Core.Util;
using Mobile3.Interfaces;
using Mobile3.Models;
using Mobile3.Repositories;
using Mobile3.Utils;
using Mobile3.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Mobile3.Services
{
    public class ApiService
    {
        private string _authApiServiceUrl;
        private string _memberApiServiceUrl;
        private string _azureBlobConnection;
        /// <summary>
        /// One HttpClient serves every request; the Bearer header is set on its default headers
        /// before each authorized call, so every later request on it carries the latest token.
        /// </summary>
        private HttpClient _httpClient;
        private CachingService _cachingService;
        private UserMetadataRepository _userMetadataRepository;
        private IDeviceService _deviceService;
        private int _uploadToAzureProgress;

        public ApiService()
        {
            var httpClientHandler = new HttpClientHandler();
            _httpClient = new HttpClient(httpClientHandler);
            // These services come from the Xamarin.Forms DependencyService, so this CachingService
            // is the same instance the rest of the app reads and writes.
            _cachingService = DependencyService.Get<CachingService>();
            _userMetadataRepository = DependencyService.Get<UserMetadataRepository>();
            _deviceService = DependencyService.Get<IDeviceService>();
            SetEnviroment(EvlaLinEnvironment.Prod);

            // These ServicePointManager settings are process-wide: with 4 cores up to 32
            // connections per endpoint are allowed, and request bodies are sent without first
            // waiting for a 100-Continue reply.
            ServicePointManager.DefaultConnectionLimit = Environment.ProcessorCount * 8;
            ServicePointManager.Expect100Continue = false;
        }

        /// <summary>
        /// Only Dev and Prod are handled; any other value leaves the previously selected URLs in
        /// place.
        /// </summary>
        public void SetEnviroment(EvlaLinEnvironment environment)
        {
            switch (environment)
            {
                case EvlaLinEnvironment.Dev:
                    _authApiServiceUrl = AppConstants.AuthApiDevServiceUrl;
                    _memberApiServiceUrl = AppConstants.MemberApiDevServiceUrl;
                    _azureBlobConnection = AppConstants.AzureBlobConnectionDev;
                    // The member and auth URLs are also written to the cache, so code holding the
                    // CachingService sees the selected environment.
                    _cachingService.MemberUrl = AppConstants.MemberDevUrl;
                    _cachingService.AuthUrl = AppConstants.AuthApiDevServiceUrl;
                    break;
                case EvlaLinEnvironment.Prod:
                    _authApiServiceUrl = AppConstants.AuthApiProdServiceUrl;
                    _memberApiServiceUrl = AppConstants.MemberApiProdServiceUrl;
                    _azureBlobConnection = AppConstants.AzureBlobConnectionProd;
                    _cachingService.MemberUrl = AppConstants.MemberProdUrl;
                    _cachingService.AuthUrl = AppConstants.AuthApiProdServiceUrl;
                    break;
            }
        }

        /// <summary>
        /// Uploads the file under a random blob name and returns its name and URL, plus a read-only
        /// signed URL when generateSasToken is set. Any failure is reported to App Center and gives
        /// null, so callers must check.
        /// </summary>
        public async Task<FileUploadMetadata> UploadFileToAzure(string containerName, string filePath, bool generateSasToken = false)
        {
            try
            {
                var cloudStorageAccount = CloudStorageAccount.Parse(_azureBlobConnection);
                var blobClient = cloudStorageAccount.CreateCloudBlobClient();
                var blobContainer = blobClient.GetContainerReference(containerName);

                // Only the file name part is kept; after the ASCII filter below, for example,
                // café.m4a is stored as caf.m4a.
                var filename = Path.GetFileName(filePath);
                // Remove any non-ascii chars from filename because we are going to set metadata as well.
                filename = Regex.Replace(filename, @"[^\u0000-\u007F]+", string.Empty);

                // A random blob name means two uploads with the same file name get separate blobs;
                // the readable name survives only in Content-Disposition and metadata.
                var blobName = Path.GetRandomFileName();
                var destinationCloudBlockBlob = blobContainer.GetBlockBlobReference(blobName);
                destinationCloudBlockBlob.Properties.ContentType = "application/octet-stream";
                destinationCloudBlockBlob.Properties.ContentDisposition = $"filename=\"{filename}\"";
                destinationCloudBlockBlob.Metadata["filename"] = filename;
                destinationCloudBlockBlob.Metadata["contenttype"] = "application/octet-stream";

                var fileInfo = new FileInfo(filePath);
                IProgress<StorageProgress> progressHandler = new Progress<StorageProgress>((StorageProgress progress) =>
                {
                    // Progress is a whole percentage, e.g. 512000 of 1024000 bytes gives 50; a
                    // zero-length file is whole at once.
                    _uploadToAzureProgress = fileInfo.Length == 0 ? 100 : (int)((progress.BytesTransferred / (double)fileInfo.Length) * 100);
                });
                using (var fileStream = File.OpenRead(filePath))
                {
                    // The nulls keep the default access condition, request options and operation
                    // context; the progress handler receives byte counts during the transfer.
                    await destinationCloudBlockBlob.UploadFromStreamAsync(fileStream, null, null, null, progressHandler, CancellationToken.None);
                }

                var fileUploadMetaData = new FileUploadMetadata
                {
                    FileName = filename,
                    FileUrl = destinationCloudBlockBlob.Uri.AbsoluteUri
                };
                
                if (generateSasToken)
                {
                    // The signature grants read permission only and expires 336 hours, that is 14
                    // days, after it is made.
                    var sasConstraints = new SharedAccessBlobPolicy()
                    {
                        SharedAccessExpiryTime = DateTimeOffset.UtcNow.AddHours(336),
                        Permissions = SharedAccessBlobPermissions.Read
                    };

                    var sasBlobToken = destinationCloudBlockBlob.GetSharedAccessSignature(sasConstraints);
                    // SasToken holds the full blob URI with the signature query appended, so it
                    // works as a direct download link.
                    fileUploadMetaData.SasToken = destinationCloudBlockBlob.Uri + sasBlobToken;
                }

                return fileUploadMetaData;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>
                {
                    { "Email", _cachingService.Email }
                });
            }

            return null;
        }

        /// <summary>
        /// Returns the last value the upload progress handler stored, 0 before any upload has
        /// reported; polling it while UploadFileToAzure runs gives 0 to 100.
        /// </summary>
        public int GetUploadToAzureProgress()
        {
            return _uploadToAzureProgress;
        }

        /// <summary>
        /// Posts the credentials as JSON to the auth API and takes the whole response body as the
        /// token; null means the sign-in failed.
        /// </summary>
        public async Task<AuthToken> GetAuthToken(string email, string password)
        {
            var payload = new
            {
                Email = email,
                Password = password
            };

            ServiceResponse response = await HttpHelper.Post(_httpClient, (_authApiServiceUrl + $"/identity/member/token"), payload);
            // HttpHelper.Post failures set only Message, so the empty-payload test catches them
            // whatever value Result holds by default.
            if (response.Result == (int)ApiResultEnum.Error || string.IsNullOrEmpty(response.Payload))
            {
                return null;
            }

            // Expiry is set locally to one hour from now rather than read from the token, and
            // RefreshToken decides on this value.
            return new AuthToken
            {
                Token = response.Payload,
                ExpirationDateTime = DateTime.Now.AddSeconds(3600)
            };
        }

        public async Task<CustomerFullViewModel> GetCustomerByEmail(string email)
        {
            string url = _memberApiServiceUrl + $"/customer/email/{email}";
            return await HttpGet<CustomerFullViewModel>(url);
        }

        public async Task<List<JobFullViewModel>> GetActiveJobs()
        {
            // Customer-scoped routes use the cached CustomerId, which is still 0 until something
            // sets it; a null result from HttpGet becomes an empty list.
            string url = _memberApiServiceUrl + $"/customer/{_cachingService.CustomerId}/jobs/active";
            var response = await HttpGet<List<JobFullViewModel>>(url);
            if (response == null)
            {
                return new List<JobFullViewModel>();
            }

            return response;
        }

        public async Task<List<JobFullViewModel>> GetCompletedJobs()
        {
            string url = _memberApiServiceUrl + $"/customer/{_cachingService.CustomerId}/jobs/complete";
            var response = await HttpGet<List<JobFullViewModel>>(url);
            if (response == null)
            {
                return new List<JobFullViewModel>();
            }

            return response;
        }

        public async Task<PermissionFullViewModel> GetPermission()
        {
            string url = _memberApiServiceUrl + $"/customer/{_cachingService.CustomerId}/permission";
            return await HttpGet<PermissionFullViewModel>(url);
        }

        public async Task<List<JobTypeFullViewModel>> GetJobTypes()
        {
            string url = _memberApiServiceUrl + $"/customer/{_cachingService.CustomerId}/jobtypes";
            var response = await HttpGet<List<JobTypeFullViewModel>>(url);
            if (response == null)
            {
                return new List<JobTypeFullViewModel>();
            }

            return response;
        }

        public async Task<List<TemplateFullViewModel>> GetTemplates()
        {
            string url = _memberApiServiceUrl + $"/customer/{_cachingService.CustomerId}/templates";
            var response = await HttpGet<List<TemplateFullViewModel>>(url);
            if (response == null)
            {
                return new List<TemplateFullViewModel>();
            }

            return response;
        }

        public async Task<ServiceResponse> CreateJob(JobsCreateViewModel viewModel)
        {
            string url = _memberApiServiceUrl + $"/customer/{_cachingService.CustomerId}/jobs";
            return await HttpPost(url, viewModel);
        }

        public async Task<ServiceResponse> SendCompletedJobEmail(int jobId)
        {
            string url = _memberApiServiceUrl + $"/customer/{_cachingService.CustomerId}/job/{jobId}/sendcompletedemail";
            return await HttpPost(url, "");
        }

        public async Task<List<PersonalWordViewModel>> GetPersonalWords()
        {
            string url = _memberApiServiceUrl + $"/customer/{_cachingService.CustomerId}/words";
            var response = await HttpGet<List<PersonalWordViewModel>>(url);
            if (response == null)
            {
                return new List<PersonalWordViewModel>();
            }

            return response;
        }

        public async Task<ServiceResponse> CreatePersonalWord(string word)
        {
            string url = _memberApiServiceUrl + $"/customer/{_cachingService.CustomerId}/word";
            // The word is serialized as a JSON string, so cat is sent as "cat".
            return await HttpPost(url, word);
        }

        public async Task<ServiceResponse> DeletePersonalWord(int personalWordId)
        {
            string url = _memberApiServiceUrl + $"/customer/{_cachingService.CustomerId}/word/{personalWordId}";
            return await HttpDelete(url);
        }

        /// <summary>
        /// Opens the download of a completed job's document (documentId is the job, targetId its
        /// customer); the content headers carry its file name. A refusal throws.
        /// </summary>
        public async Task<RalviVik.Services.Http.DeserializedHttpResponse<Stream>> GetFileDownloadStreamForDocumentAsync(CachingService account, int documentId, string targetId, CancellationToken cancellationToken)
        {
            // RefreshToken updates the cached token first, but the header below reads the token
            // from the account argument.
            await RefreshToken();
            var request = new HttpRequestMessage(HttpMethod.Get, _memberApiServiceUrl + $"/customer/{targetId}/job/{documentId}/document");
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", account.AuthToken?.Token);
            // ResponseHeadersRead returns once headers arrive, so the body is streamed rather than
            // buffered, and the returned stream stays tied to the open response.
            var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
            // Unlike the helpers below, a non-success status throws HttpRequestException here
            // instead of returning a value.
            response.EnsureSuccessStatusCode();
            return new RalviVik.Services.Http.DeserializedHttpResponse<Stream>
            {
                Content = await response.Content.ReadAsStreamAsync(),
                ContentHeaders = response.Content.Headers
            };
        }

        /// <summary>
        /// Shared path for reads: it refreshes, returns default(T), which is null for the reference
        /// types used here, when no token could be obtained, and otherwise sets the bearer header
        /// and calls HttpHelper.Get.
        /// </summary>
        private async Task<T> HttpGet<T>(string url)
        {
            await RefreshToken();
            if (_cachingService.AuthToken == null)
            {
                return default(T);
            }

            _httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _cachingService.AuthToken.Token);
            return await HttpHelper.Get<T>(_httpClient, url);
        }

        /// <summary>
        /// A missing token yields a ServiceResponse with only Message set, so Result keeps its
        /// default; HttpPost below follows the same steps.
        /// </summary>
        private async Task<ServiceResponse> HttpDelete(string url)
        {
            await RefreshToken();
            if (_cachingService.AuthToken == null)
            {
                return new ServiceResponse
                {
                    Message = "Invalid auth token, please logout and login again"
                };
            }

            _httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _cachingService.AuthToken.Token);
            return await HttpHelper.Delete(_httpClient, url);
        }

        private async Task<ServiceResponse> HttpPost<T>(string url, T payload)
        {
            await RefreshToken();
            if (_cachingService.AuthToken == null)
            {
                return new ServiceResponse
                {
                    Message = "Invalid auth token, please logout and login again"
                };
            }

            _httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _cachingService.AuthToken.Token);
            return await HttpHelper.Post(_httpClient, url, payload);
        }

        /// <summary>
        /// Signs in again when no token is cached or 10 minutes or less remain. With the one-hour
        /// expiry, a token is reused at 45 minutes (15 left) but replaced at 52 minutes (8 left).
        /// If sign-in fails, the cache is set to null and the callers above bail out.
        /// </summary>
        private async Task RefreshToken()
        {
            if (_cachingService.AuthToken == null || string.IsNullOrEmpty(_cachingService.AuthToken.Token))
            {
                var userMetadata = _userMetadataRepository.Get();
                _cachingService.AuthToken = await GetAuthToken(userMetadata.Email, userMetadata.Password);
            }
            else
            {
                var minutesToExpire = (_cachingService.AuthToken.ExpirationDateTime - DateTime.Now).TotalMinutes;
                if (minutesToExpire > 10)
                {
                    return;
                }

                var userMetadata = _userMetadataRepository.Get();
                _cachingService.AuthToken = await GetAuthToken(userMetadata.Email, userMetadata.Password);
            }
        }
    }
}
