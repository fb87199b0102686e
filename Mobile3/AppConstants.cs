/*
 * Holds the app's fixed settings as static members: the documents folder, blob container names,
 * MessagingCenter message keys, the audio sample rate, platform and alert strings, service
 * endpoints and a low-disk threshold. Expression-bodied members are computed again on each read,
 * so each environment-variable override is looked up at every access.
 */
using System;

namespace Mobile3
{
    public class AppConstants
    {
        public static string AppSandboxFolder => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        public static string CustomerAudioContainerName => "customeraudio";
        public static string CustomerImagesContainerName => "customerimages";
		/// <summary>
		/// Message keys are matched only by string, so a sender and its subscribers must use the
		/// same member; App.OnSleep sends StopRecorderMessage.
		/// </summary>
		public static string ResetRecorderMessage => "resetrecorder";
		public static string SettingsUpdatedMessage => "settingsupdated";
		public static string PhotoTimelineUpdatedMessage => "phototimelineupdated";
		public static string LoadAudioMessage => "loadaudio";
		public static string StopRecorderMessage => "stoprecorder";
		/// <summary>
		/// A plain field rather than a computed property, so an assignment anywhere changes the
		/// rate for every later reader.
		/// </summary>
		public static int SampleRateInHz = 8000;

		// Device.RuntimePlatform names and the strings of the app's alerts
		public static string UWP => "UWP";
		public static string iOS => "iOS";
		public static string Email => "Email";
		public static string Error => "Error";
		public static string Ok => "Ok";
		public static string Warning => "Warning";

		// service endpoints; the production ones can be pointed elsewhere by the MOBILE3_* environment
		// variables
		public static string AuthApiDevServiceUrl => "https://auth-dev.dictation.example";
		/// <summary>
		/// When MOBILE3_AUTH_API_URL is unset, GetEnvironmentVariable returns null and ?? falls
		/// back to the built-in address; each production member below works the same way.
		/// </summary>
		public static string AuthApiProdServiceUrl => Environment.GetEnvironmentVariable("MOBILE3_AUTH_API_URL") ?? "https://auth.dictation.example";

		public static string MemberApiDevServiceUrl => "https://member-api-dev.dictation.example";
		public static string MemberApiProdServiceUrl => Environment.GetEnvironmentVariable("MOBILE3_MEMBER_API_URL") ?? "https://member-api.dictation.example";

		public static string MemberDevUrl => "https://member-dev.dictation.example";
		public static string MemberProdUrl => Environment.GetEnvironmentVariable("MOBILE3_MEMBER_URL") ?? "https://member.dictation.example";

        public static string AzureBlobConnectionDev => "DefaultEndpointsProtocol=https;AccountName={dev-storage-account};AccountKey={dev-storage-account-key};EndpointSuffix=core.usgovcloudapi.net";
		public static string AzureBlobConnectionProd => Environment.GetEnvironmentVariable("MOBILE3_BLOB_CONNECTION") ?? "DefaultEndpointsProtocol=https;AccountName={prod-storage-account};AccountKey={prod-storage-account-key};EndpointSuffix=core.usgovcloudapi.net";

		/// <summary>
		/// 1 * 1024 * 1024 * 1024 is 1,073,741,824, which fits in an int before it is widened to
		/// double.
		/// </summary>
		public static double LowDiskSpaceInBytes => 1 * 1024 * 1024 * 1024;

		public static string LowDiskSpaceWarningMessage => "Your device has low space remaining. Please free some space before attempting to record.";
	}
}
