// Stand-in for the PlayFab SDK's PlayFab.PlayFabClientAPI (game backend SDK): the client calls the
// game makes. Each call is answered on a later frame through the callbacks it was given, from the
// accounts kept by PlayFabStore (a file under Application.persistentDataPath) and the title data
// file shipped beside the stand-in. CloudScript (server logic) is not rebuilt: each function answers
// what its caller reads (PlayFabCloudScript). Stand-in, not the vendor's code.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using PlayFab.Internal;
using PlayFab.Json;
using PlayFab.SharedModels;
using UnityEngine;

namespace PlayFab
{
	public static class PlayFabClientAPI
	{
		private const int DefaultMaxResultsCount = 10;

		public static bool IsClientLoggedIn()
		{
			return !string.IsNullOrEmpty(PlayFabHttp.AuthKey);
		}

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Answer(request, resultCallback, errorCallback, customData, false, delegate(out PlayFabError error)
			{
				return Login(request.TitleId, request.CustomId, request.CreateAccount, request.InfoRequestParameters,
					PlayFabStore.FindByCustomId, (account, id) => account.CustomIds.Add(id), out error);
			});
		}

		public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Answer(request, resultCallback, errorCallback, customData, false, delegate(out PlayFabError error)
			{
				return Login(request.TitleId, request.AndroidDeviceId, request.CreateAccount, request.InfoRequestParameters,
					PlayFabStore.FindByAndroidDeviceId, (account, id) => account.AndroidDeviceIds.Add(id), out error);
			});
		}

		/// <summary>No Facebook service checks the token here, so a Facebook login always fails.</summary>
		public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Answer(request, resultCallback, errorCallback, customData, false, delegate(out PlayFabError error)
			{
				error = NewError(PlayFabErrorCode.FacebookAPIError, "The Facebook access token could not be verified");
				return null;
			});
		}

		/// <summary>No Facebook service checks the token here, so linking always fails.</summary>
		public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Answer(request, resultCallback, errorCallback, customData, true, delegate(out PlayFabError error)
			{
				error = NewError(PlayFabErrorCode.FacebookAPIError, "The Facebook access token could not be verified");
				return null;
			});
		}

		/// <summary>No account is ever linked to Facebook here, so there is nothing to unlink.</summary>
		public static void UnlinkFacebookAccount(UnlinkFacebookAccountRequest request, Action<UnlinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Answer(request, resultCallback, errorCallback, customData, true, delegate(out PlayFabError error)
			{
				error = NewError(PlayFabErrorCode.AccountNotLinked, "No Facebook account is linked");
				return null;
			});
		}

		/// <summary>Removes the device id (every device id when none is given) from the current account.</summary>
		public static void UnlinkAndroidDeviceID(UnlinkAndroidDeviceIDRequest request, Action<UnlinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Answer(request, resultCallback, errorCallback, customData, true, delegate(out PlayFabError error)
			{
				StoredAccount account = PlayFabStore.Current;
				string deviceId = request != null ? request.AndroidDeviceId : null;
				int removed = string.IsNullOrEmpty(deviceId) ? account.AndroidDeviceIds.RemoveAll(id => true) : account.AndroidDeviceIds.RemoveAll(id => id == deviceId);
				if (removed == 0)
				{
					error = NewError(PlayFabErrorCode.AccountNotLinked, "No such Android device id is linked");
					return null;
				}
				error = null;
				PlayFabStore.Save();
				return new UnlinkAndroidDeviceIDResult();
			});
		}

		/// <summary>
		/// Answers from the title data file shipped beside the stand-in. It is answered without a
		/// session, as the game's tutorial asks for it before the player has an account.
		/// </summary>
		public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Answer(request, resultCallback, errorCallback, customData, false, delegate(out PlayFabError error)
			{
				error = null;
				Dictionary<string, string> data = new Dictionary<string, string>();
				foreach (KeyValuePair<string, string> entry in PlayFabStore.TitleData)
				{
					if (request == null || request.Keys == null || request.Keys.Contains(entry.Key))
					{
						data[entry.Key] = entry.Value;
					}
				}
				return new GetTitleDataResult { Data = data };
			});
		}

		public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Answer(request, resultCallback, errorCallback, customData, true, delegate(out PlayFabError error)
			{
				error = null;
				return new GetAccountInfoResult { AccountInfo = PlayFabStore.AccountInfo(PlayFabStore.Current) };
			});
		}

		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Answer(request, resultCallback, errorCallback, customData, true, delegate(out PlayFabError error)
			{
				if (request == null || string.IsNullOrEmpty(request.DisplayName))
				{
					error = NewError(PlayFabErrorCode.InvalidParams, "DisplayName is required");
					return null;
				}
				error = null;
				PlayFabStore.Current.DisplayName = request.DisplayName;
				PlayFabStore.Save();
				return new UpdateUserTitleDisplayNameResult { DisplayName = request.DisplayName };
			});
		}

		public static void UpdateAvatarUrl(UpdateAvatarUrlRequest request, Action<EmptyResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Answer(request, resultCallback, errorCallback, customData, true, delegate(out PlayFabError error)
			{
				error = null;
				PlayFabStore.Current.AvatarUrl = request != null ? request.ImageUrl : null;
				PlayFabStore.Save();
				return new EmptyResponse();
			});
		}

		public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Answer(request, resultCallback, errorCallback, customData, true, delegate(out PlayFabError error)
			{
				if (request == null || string.IsNullOrEmpty(request.EventName))
				{
					error = NewError(PlayFabErrorCode.InvalidParams, "EventName is required");
					return null;
				}
				error = null;
				StoredEvent storedEvent = new StoredEvent
				{
					EventId = Guid.NewGuid().ToString("N"),
					EventName = request.EventName,
					Timestamp = DateTime.UtcNow,
					Body = request.Body != null ? PlayFabSimpleJson.SerializeObject(request.Body) : null
				};
				PlayFabStore.Current.Events.Add(storedEvent);
				PlayFabStore.Save();
				return new WriteEventResponse { EventId = storedEvent.EventId };
			});
		}

		public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Answer(request, resultCallback, errorCallback, customData, true, delegate(out PlayFabError error)
			{
				StoredStatisticDefinition definition;
				if (!CheckLeaderboard(request == null ? null : request.StatisticName, request == null ? null : request.Version, out definition, out error))
				{
					return null;
				}
				List<PlayerLeaderboardEntry> all = PlayFabStore.Leaderboard(request.StatisticName, request.ProfileConstraints, request.Version < definition.Version);
				int start = Math.Min(Math.Max(request.StartPosition, 0), all.Count);
				int count = Math.Min(request.MaxResultsCount ?? DefaultMaxResultsCount, all.Count - start);
				return new GetLeaderboardResult
				{
					Leaderboard = all.GetRange(start, Math.Max(count, 0)),
					Version = request.Version ?? definition.Version,
					NextReset = PlayFabStore.NextReset(definition)
				};
			});
		}

		public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Answer(request, resultCallback, errorCallback, customData, true, delegate(out PlayFabError error)
			{
				StoredStatisticDefinition definition;
				if (!CheckLeaderboard(request == null ? null : request.StatisticName, request == null ? null : request.Version, out definition, out error))
				{
					return null;
				}
				List<PlayerLeaderboardEntry> all = PlayFabStore.Leaderboard(request.StatisticName, request.ProfileConstraints, request.Version < definition.Version);
				string playerId = string.IsNullOrEmpty(request.PlayFabId) ? PlayFabStore.CurrentPlayFabId : request.PlayFabId;
				int count = Math.Min(request.MaxResultsCount ?? DefaultMaxResultsCount, all.Count);
				// A window of count entries with the player as near its middle as the ends allow; a
				// player without a value gets the top of the board.
				int playerIndex = Math.Max(all.FindIndex(e => e.PlayFabId == playerId), 0);
				int start = Math.Max(0, Math.Min(playerIndex - (count - 1) / 2, all.Count - count));
				return new GetLeaderboardAroundPlayerResult
				{
					Leaderboard = all.GetRange(start, count),
					Version = request.Version ?? definition.Version,
					NextReset = PlayFabStore.NextReset(definition)
				};
			});
		}

		/// <summary>Answers from the catalogue file shipped beside the title data.</summary>
		public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Answer(request, resultCallback, errorCallback, customData, true, delegate(out PlayFabError error)
			{
				error = null;
				return new GetCatalogItemsResult { Catalog = new List<CatalogItem>(PlayFabStore.Catalog) };
			});
		}

		/// <summary>
		/// Grants the catalogue item the receipt names (its bundled currencies) to the current
		/// account. No store's signature is checked here: a receipt without a catalogue item's
		/// productId, or with an orderId already granted, is refused.
		/// </summary>
		public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Answer(request, resultCallback, errorCallback, customData, true, delegate(out PlayFabError error)
			{
				JObject purchase = null;
				try
				{
					purchase = JObject.Parse(request.ReceiptJson);
				}
				catch (Exception)
				{
				}
				CatalogItem item = purchase == null ? null : PlayFabStore.Catalog.Find(i => i.ItemId == (string)purchase["productId"]);
				if (item == null)
				{
					error = NewError(PlayFabErrorCode.InvalidReceipt, "The receipt names no item of the catalogue");
					return null;
				}
				StoredAccount account = PlayFabStore.Current;
				string orderId = (string)purchase["orderId"] ?? string.Empty;
				if (account.ValidatedOrders.Contains(orderId))
				{
					error = NewError(PlayFabErrorCode.ReceiptAlreadyUsed, "The receipt was already used");
					return null;
				}
				error = null;
				if (item.Bundle != null && item.Bundle.BundledVirtualCurrencies != null)
				{
					foreach (KeyValuePair<string, uint> currency in item.Bundle.BundledVirtualCurrencies)
					{
						int balance;
						account.VirtualCurrency.TryGetValue(currency.Key, out balance);
						account.VirtualCurrency[currency.Key] = balance + (int)currency.Value;
					}
				}
				account.ValidatedOrders.Add(orderId);
				PlayFabStore.Save();
				return new ValidateGooglePlayPurchaseResult();
			});
		}

		public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			Answer(request, resultCallback, errorCallback, customData, true, delegate(out PlayFabError error)
			{
				if (request == null || string.IsNullOrEmpty(request.FunctionName))
				{
					error = NewError(PlayFabErrorCode.InvalidParams, "FunctionName is required");
					return null;
				}
				error = null;
				ScriptExecutionError scriptError;
				object functionResult = PlayFabCloudScript.Run(PlayFabStore.Current, request.FunctionName, request.FunctionParameter, out scriptError);
				return new ExecuteCloudScriptResult { FunctionName = request.FunctionName, FunctionResult = functionResult, Error = scriptError };
			});
		}

		#region Answering

		private delegate TResult Work<TResult>(out PlayFabError error);

		/// <summary>
		/// Runs the work on a later frame and hands its result or error to the matching callback,
		/// each carrying the caller's customData. A call that needs a session fails without one.
		/// </summary>
		private static void Answer<TResult>(PlayFabRequestCommon request, Action<TResult> resultCallback, Action<PlayFabError> errorCallback, object customData, bool needsSession, Work<TResult> work)
			where TResult : PlayFabResultCommon
		{
			EngineHost.FinishLater(null, () =>
			{
				PlayFabError error = null;
				TResult result = null;
				if (needsSession && (!IsClientLoggedIn() || PlayFabStore.Current == null))
				{
					error = NewError(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
				}
				else
				{
					result = work(out error);
				}
				if (error != null)
				{
					error.CustomData = customData;
					if (errorCallback != null)
					{
						errorCallback(error);
					}
					return;
				}
				result.CustomData = customData;
				if (resultCallback != null)
				{
					resultCallback(result);
				}
			});
		}

		private static PlayFabError NewError(PlayFabErrorCode code, string message)
		{
			return new PlayFabError { Error = code, ErrorMessage = message };
		}

		private static LoginResult Login(string titleId, string loginId, bool? createAccount, GetPlayerCombinedInfoRequestParams infoRequest,
			Func<string, StoredAccount> find, Action<StoredAccount, string> link, out PlayFabError error)
		{
			if (string.IsNullOrEmpty(titleId))
			{
				titleId = PlayFabSettings.TitleId;
			}
			if (string.IsNullOrEmpty(titleId))
			{
				error = NewError(PlayFabErrorCode.InvalidParams, "TitleId is required");
				return null;
			}
			if (string.IsNullOrEmpty(loginId))
			{
				error = NewError(PlayFabErrorCode.InvalidParams, "A login id is required");
				return null;
			}
			StoredAccount account = find(loginId);
			bool newlyCreated = false;
			if (account == null)
			{
				if (createAccount != true)
				{
					error = NewError(PlayFabErrorCode.AccountNotFound, "User not found");
					return null;
				}
				account = PlayFabStore.CreateAccount();
				link(account, loginId);
				newlyCreated = true;
			}
			DateTime? lastLogin = account.LastLogin;
			account.LastLogin = DateTime.UtcNow;
			PlayFabStore.Save();

			string sessionTicket = account.PlayFabId + "-" + Guid.NewGuid().ToString("N");
			PlayFabStore.CurrentPlayFabId = account.PlayFabId;
			PlayFabHttp.SetAuthKey(sessionTicket);

			error = null;
			return new LoginResult
			{
				PlayFabId = account.PlayFabId,
				SessionTicket = sessionTicket,
				NewlyCreated = newlyCreated,
				LastLoginTime = lastLogin,
				InfoResultPayload = PlayFabStore.CombinedInfo(account, infoRequest)
			};
		}

		private static bool CheckLeaderboard(string statisticName, int? version, out StoredStatisticDefinition definition, out PlayFabError error)
		{
			definition = null;
			if (string.IsNullOrEmpty(statisticName))
			{
				error = NewError(PlayFabErrorCode.InvalidParams, "StatisticName is required");
				return false;
			}
			definition = PlayFabStore.GetStatisticDefinition(statisticName);
			// The current version's values are kept, and a reset statistic's previous version.
			if (version.HasValue && version.Value != definition.Version && (definition.ResetInterval == null || version.Value != definition.Version - 1))
			{
				error = NewError(PlayFabErrorCode.LeaderboardVersionNotAvailable, "Version " + version.Value + " of leaderboard " + statisticName + " is not available");
				return false;
			}
			error = null;
			return true;
		}

		#endregion
	}
}
