// Stand-in for the PlayFab client SDK (a sign-in and content service, not rebuilt): sign-in, per-player data and content addresses kept in this process, answered on a later frame; written for this project.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using PlayFab.ClientModels;

namespace PlayFab
{
	public enum PlayFabErrorCode { InvalidParams, AccountNotFound, NotAuthenticated, ServiceUnavailable }

	public class PlayFabError
	{
		public int HttpCode;
		public string HttpStatus;
		public PlayFabErrorCode Error;
		public string ErrorMessage;

		public string GenerateErrorReport() { return ErrorMessage + " (" + Error + ", HTTP " + HttpCode + " " + HttpStatus + ")"; }
		public override string ToString() { return GenerateErrorReport(); }
	}

	public static class PlayFabSettings
	{
		public static string TitleId;
		static string contentUrl;

		// The address that content keys are appended to: set in code, or the environment variable PLAYFAB_CONTENT_URL.
		public static string ContentUrl
		{
			get { return contentUrl ?? Environment.GetEnvironmentVariable("PLAYFAB_CONTENT_URL"); }
			set { contentUrl = value; }
		}
	}

	public static class PlayFabClientAPI
	{
		static readonly Dictionary<string, Dictionary<string, UserDataRecord>> userData = new Dictionary<string, Dictionary<string, UserDataRecord>>();
		static string loggedInId;
		static int sessions;

		public static bool IsClientLoggedIn() { return loggedInId != null; }

		static void Answer<T>(T result, PlayFabError error, Action<T> resultCallback, Action<PlayFabError> errorCallback)
		{
			ServiceRunner.Later(() =>
			{
				if (error == null) { if (resultCallback != null) resultCallback(result); }
				else if (errorCallback != null) errorCallback(error);
			});
		}

		static PlayFabError Error(PlayFabErrorCode code, int http, string status, string message)
		{
			return new PlayFabError { Error = code, HttpCode = http, HttpStatus = status, ErrorMessage = message };
		}

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			string titleId = string.IsNullOrEmpty(request.TitleId) ? PlayFabSettings.TitleId : request.TitleId;
			if (string.IsNullOrEmpty(titleId) || string.IsNullOrEmpty(request.CustomId))
			{
				Answer<LoginResult>(null, Error(PlayFabErrorCode.InvalidParams, 400, "BadRequest", string.IsNullOrEmpty(titleId) ? "TitleId is not set" : "CustomId is empty"), resultCallback, errorCallback);
				return;
			}
			string id = PlayFabIdOf(titleId, request.CustomId);
			// Accounts live only in this process's dictionary and are gone when it ends, unlike
			// PlayFab, which keeps them on its servers.
			bool known = userData.ContainsKey(id);
			if (!known && request.CreateAccount != true)
			{
				Answer<LoginResult>(null, Error(PlayFabErrorCode.AccountNotFound, 400, "BadRequest", "User not found"), resultCallback, errorCallback);
				return;
			}
			if (!known) userData[id] = new Dictionary<string, UserDataRecord>();
			string ticket = id + "-" + (++sessions).ToString("X8");
			ServiceRunner.Later(() =>
			{
				loggedInId = id;
				if (resultCallback != null) resultCallback(new LoginResult { PlayFabId = id, NewlyCreated = !known, SessionTicket = ticket });
			});
		}

		// A PlayFab ID is 16 hex digits; here it is taken from a hash of the title and the custom ID, so one custom ID keeps one account.
		static string PlayFabIdOf(string titleId, string customId)
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(titleId + "/" + customId));
			return Convert.ToHexString(hash, 0, 8);
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (loggedInId == null)
			{
				Answer<UpdateUserDataResult>(null, Error(PlayFabErrorCode.NotAuthenticated, 401, "Unauthorized", "Must be logged in to call this method"), resultCallback, errorCallback);
				return;
			}
			Dictionary<string, UserDataRecord> store = userData[loggedInId];
			if (request.Data != null)
				foreach (KeyValuePair<string, string> kv in request.Data)
				{
					if (kv.Value == null) store.Remove(kv.Key);
					else store[kv.Key] = new UserDataRecord { Value = kv.Value, LastUpdated = DateTime.UtcNow };
				}
			Answer(new UpdateUserDataResult(), null, resultCallback, errorCallback);
		}

		public static void GetContentDownloadUrl(GetContentDownloadUrlRequest request, Action<GetContentDownloadUrlResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			string root = PlayFabSettings.ContentUrl;
			if (string.IsNullOrEmpty(root))
			{
				Answer<GetContentDownloadUrlResult>(null, Error(PlayFabErrorCode.ServiceUnavailable, 503, "ServiceUnavailable", "No content address: set PLAYFAB_CONTENT_URL"), resultCallback, errorCallback);
				return;
			}
			// ThruCDN is ignored here, and the address is just the configured root joined to the
			// key (root "content" and key "a.png" give "content/a.png"). PlayFab instead issues
			// the download address from its own content service.
			string key = request.Key ?? "";
			string url = root.EndsWith("/") || key.StartsWith("/") || key.Length == 0 ? root + key : root + "/" + key;
			Answer(new GetContentDownloadUrlResult { URL = url }, null, resultCallback, errorCallback);
		}
	}
}

namespace PlayFab.ClientModels
{
	public class LoginWithCustomIDRequest
	{
		public string CustomId;
		public bool? CreateAccount;
		public string TitleId;
	}

	public class LoginResult
	{
		public string PlayFabId;
		public bool NewlyCreated;
		public string SessionTicket;
	}

	public class UpdateUserDataRequest
	{
		public Dictionary<string, string> Data;
	}

	public class UpdateUserDataResult { }

	public class UserDataRecord
	{
		public string Value;
		public DateTime LastUpdated;
	}

	public class GetContentDownloadUrlRequest
	{
		public string Key;
		public bool? ThruCDN;
	}

	public class GetContentDownloadUrlResult
	{
		public string URL;
	}
}
