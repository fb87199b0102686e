using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Mobile3;
using Mobile3.Services;
using Mobile3.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace Mobile3.Tests
{
    /// <summary>
    /// The rules the app's requests rest on, through the app's own ApiService once logged in.
    /// </summary>
    public class ApiServiceTests : AppTest
    {
        public ApiServiceTests(ServersFixture servers) : base(servers) { }

        ApiService Api => DependencyService.Get<ApiService>();
        CachingService Cache => DependencyService.Get<CachingService>();

        /// <summary>
        /// The task is created on the main thread but waited for on the test thread with
        /// GetAwaiter().GetResult, so exceptions come out unwrapped.
        /// </summary>
        T Call<T>(Func<ApiService, Task<T>> call) => Phone.OnMain(() => call(Api)).GetAwaiter().GetResult();

        [Fact]
        public void TheTokenIsRenewedOnlyWhenUnderTenMinutesAreLeft()
        {
            LogIn();
            var first = Cache.AuthToken.Token;

            // With 11 minutes left the token is kept. With 9 minutes left the next call fetches a
            // new one that expires more than 59 minutes ahead. With no cached token at all, one is
            // fetched before the call.
            Cache.AuthToken.ExpirationDateTime = DateTime.Now.AddMinutes(11);
            Assert.NotNull(Call(api => api.GetPermission()));
            Assert.Equal(first, Cache.AuthToken.Token);

            Cache.AuthToken.ExpirationDateTime = DateTime.Now.AddMinutes(9);
            Assert.NotNull(Call(api => api.GetPermission()));
            Assert.NotEqual(first, Cache.AuthToken.Token);
            Assert.True(Cache.AuthToken.ExpirationDateTime > DateTime.Now.AddMinutes(59));

            Cache.AuthToken = null;
            Assert.True(Call(api => api.GetPermission()).IsTemplatesEnabled);
            Assert.NotNull(Cache.AuthToken);
        }

        [Fact]
        public void FailedCallsGiveTheEmptyResultOrTheMessageThatIsShown()
        {
            LogIn();

            var refused = Call(api => api.CreateJob(new JobsCreateViewModel { JobTypeId = 3 }));
            Assert.Equal(0, refused.Result);
            Assert.Equal("Status code: BadRequest message: Unknown job type", refused.Message);
            Assert.Equal("Status code: NotFound message: no such word", Call(api => api.DeletePersonalWord(12345)).Message);

            // A restarted server no longer knows the app's token.
            Servers.Start();
            // List calls then return empty lists and single-object calls return null, rather than
            // throwing.
            Assert.Empty(Call(api => api.GetActiveJobs()));
            Assert.Empty(Call(api => api.GetPersonalWords()));
            Assert.Null(Call(api => api.GetPermission()));
            Assert.Null(Call(api => api.GetAuthToken(Officer, "wrong")));
        }

        [Fact]
        public void AnUploadLandsInBlobStorageAndItsReadLinkDownloadsTheSameBytes()
        {
            LogIn();
            // The bytes follow a repeating pattern (i * 7, truncated to a byte), so a partial or
            // reordered download shows as unequal.
            var bytes = Enumerable.Range(0, 70000).Select(i => (byte)(i * 7)).ToArray();
            var path = Path.Combine(Utility.GetAudioFolderPath(), "Traffic stop ä.wav");
            File.WriteAllBytes(path, bytes);

            var upload = Call(api => api.UploadFileToAzure(AppConstants.CustomerAudioContainerName, path, true));

            // The non-ASCII character is dropped from the uploaded name while the space before it
            // is kept.
            Assert.Equal("Traffic stop .wav", upload.FileName);
            // SasToken holds the full read link: the blob URL plus a query. The bare URL is
            // refused, so downloads need that query.
            Assert.StartsWith(upload.FileUrl + "?", upload.SasToken);
            using var http = new HttpClient();
            Assert.Equal(bytes, http.GetByteArrayAsync(upload.SasToken).Result);
            Assert.False(http.GetAsync(upload.FileUrl).Result.IsSuccessStatusCode);
            // Progress reads 100 once the upload has finished.
            Assert.Equal(100, Api.GetUploadToAzureProgress());
        }
    }
}
