/*
 * Implements the backend interface on the GameSparks client SDK. Each public method builds a
 * GameSparks request, sends it, and reports back asynchronously through the supplied callbacks
 * rather than a return value. Most calls are LogEventRequests keyed by a custom event name; their
 * script data carries a "result" entry that JsonWrapper deserializes into the matching Zaltavik
 * result type. On an error response most methods log the JSON error text and pass it to the
 * optional error callback. UpdateUserData skips the log, and PostHeartbeat passes only the string
 * "error". Login chains a second event before reporting success, and GetLeaderboard chains a
 * season-info event before the leaderboard fetch.
 */
using System;
using System.Collections.Generic;
using Zaltavik;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using static LuckyBox;

internal class GameSparksAPI : IBackendAPI
{
	/// <summary>
	/// Shape of the season-info payload returned by the CC_GetSeasonInfo event; nextTriggeringTime
	/// is later parsed with DateTime.Parse into the ladder end time.
	/// </summary>
	private class SeasonInfo
	{
		public bool isRunning
		{
			get;
			set;
		}

		public string nextTriggeringTime
		{
			get;
			set;
		}
	}

	public GameSparksAPI()
	{
	}

	public void Initialize()
	{
		// Sets the SDK to the non-preview environment.
		GameSparksSettings.PreviewBuild = false;
	}

	/// <summary>
	/// Authenticates by device, using the device id already present in the authentication request's
	/// JSON data. Success is reported only after CheckProfileDataVersion completes, carrying the
	/// auth token as sessionTicket and the GameSparks user id as uid.
	/// </summary>
	public void LoginWithCustomID(Zaltavik.LoginWithCustomIDRequest request, Action<Zaltavik.LoginResult> resultCallback, Action<string> errorCallback = null)
	{
		DeviceAuthenticationRequest deviceAuthenticationRequest = new DeviceAuthenticationRequest();
		string deviceIdSuffix = string.Empty;
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
		{
			deviceIdSuffix += "_device";
		}
		// The suffix is appended to whatever id the SDK put in the request's JSON data, so on
		// Android the server receives that id with "_device" added, while other platforms send it
		// unchanged.
		deviceAuthenticationRequest.JSONData["deviceId"] = deviceAuthenticationRequest.JSONData["deviceId"] + deviceIdSuffix;
		LogUtil.Info(string.Format("GameSpark Login Started - your custom id is" + deviceAuthenticationRequest.JSONData["deviceId"], new object[0]));
		deviceAuthenticationRequest.Send(delegate(AuthenticationResponse response)
		{
			if (!response.HasErrors)
			{
				LogUtil.Info("Player Authenticated.");
				Zaltavik.LoginResult resultData = new Zaltavik.LoginResult();
				resultData.sessionTicket = response.AuthToken;
				resultData.uid = response.UserId;
				this.CheckProfileDataVersion(delegate
				{
					resultCallback(resultData);
				});
			}
			else
			{
				LogUtil.Error("Error. " + response.Errors.JSON.ToString(), null);
				if (errorCallback != null)
				{
					errorCallback(response.Errors.JSON.ToString());
				}
			}
		});
	}

	/// <summary>
	/// Sends the CC_CreateNewUser event and invokes the callback whether or not it failed, so a
	/// failure here is logged but never blocks login from completing.
	/// </summary>
	private void CheckProfileDataVersion(Action resultCallback)
	{
		LogEventRequest logEventRequest = new LogEventRequest();
		logEventRequest.SetEventKey("CC_CreateNewUser").Send(delegate(LogEventResponse response)
		{
			if (response.HasErrors)
			{
				LogUtil.Error("CC_CreateNewUser has failed. " + response.Errors.JSON.ToString(), null);
			}
			resultCallback();
		});
	}

	public void GetUserData(Zaltavik.GetUserDataRequest request, Action<Zaltavik.GetUserDataResult> resultCallback, Action<string> errorCallback = null)
	{
		AccountDetailsRequest accountDetailsRequest = new AccountDetailsRequest();
		// Reads the account details; the profile is expected in the "custom" entry of their script
		// data.
		accountDetailsRequest.Send(delegate(AccountDetailsResponse response)
		{
			if (!response.HasErrors)
			{
				LogUtil.Info("Account Details. " + response);
				Zaltavik.GetUserDataResult getUserDataResult = new Zaltavik.GetUserDataResult();
				// This default is overwritten on the next line, so userData holds whatever the
				// deserializer returns for the "custom" data, or null when there is none.
				getUserDataResult.userData = new ProfileData();
				// ScriptData or its "custom" entry may be absent; either case yields a null
				// userData, so callers must handle a null profile.
				GSData gSData = (response.ScriptData != null) ? response.ScriptData.GetGSData("custom") : null;
				getUserDataResult.userData = (gSData != null) ? JsonWrapper.DeserializeObject<ProfileData>(gSData.JSON) : null;
				resultCallback(getUserDataResult);
			}
			else
			{
				LogUtil.Error("Error. " + response.Errors.JSON.ToString(), null);
				if (errorCallback != null)
				{
					errorCallback(response.Errors.JSON.ToString());
				}
			}
		});
	}

	public void UpdateUserData(Zaltavik.UpdateUserDataRequest request, Action<Zaltavik.UpdateUserDataResult> resultCallback, Action<string> errorCallback = null)
	{
		global::GameSparks.Core.GSRequestData gSRequestData = new global::GameSparks.Core.GSRequestData();
		foreach (KeyValuePair<string, object> entry in request.userData)
		{
			// Generic values such as lists or dictionaries are sent as JSON objects through
			// JsonWrapper; other values are added as they are. Every value must be non-null
			// because GetType is called on it.
			if (entry.Value.GetType().IsGenericType)
			{
				string jsonString = JsonWrapper.SerializeObject(entry.Value);
				gSRequestData.AddJSONStringAsObject(entry.Key, jsonString);
			}
			else
			{
				gSRequestData.Add(entry.Key, entry.Value);
			}
		}
		LogEventRequest logEventRequest = new LogEventRequest();
		// All entries travel as one "userData" attribute of the CC_UpdateUserData event; success
		// returns an empty result object.
		logEventRequest.SetEventKey("CC_UpdateUserData").SetEventAttribute("userData", gSRequestData).Send(delegate(LogEventResponse response)
		{
			if (!response.HasErrors)
			{
				resultCallback(new Zaltavik.UpdateUserDataResult());
			}
			else if (errorCallback != null)
			{
				errorCallback(response.Errors.JSON.ToString());
			}
		});
	}

	public void CollectLuckyBox(Zaltavik.CollectLuckyBoxRequest request, Action<Zaltavik.CollectLuckyBoxResult> resultCallback, Action<string> errorCallback = null)
	{
		LogEventRequest logEventRequest = new LogEventRequest();
		// The match type enum is sent as its integer value, alongside the gauge and arena level as
		// separate attributes.
		logEventRequest.SetEventKey("CC_CollectLuckyBox").SetEventAttribute("matchType", (int)request.eMatchType).SetEventAttribute("lbGauge", request.lbGauge).SetEventAttribute("arenaLevel", request.arenaLevel).Send(delegate(LogEventResponse response)
		{
			if (response.HasErrors)
			{
				LogUtil.Error("CollectLuckyBox has failed. " + response.Errors.JSON.ToString(), null);
				if (errorCallback != null)
				{
					errorCallback(response.Errors.JSON.ToString());
				}
			}
			else
			{
				Zaltavik.CollectLuckyBoxResult collectLuckyBoxResult = new Zaltavik.CollectLuckyBoxResult();
				// rawResult keeps the whole script-data JSON, while resultData stays unset when no
				// "result" entry is present.
				collectLuckyBoxResult.rawResult = response.ScriptData.JSON.ToString();
				GSData gSData = response.ScriptData.GetGSData("result");
				if (gSData != null)
				{
					collectLuckyBoxResult.resultData = JsonWrapper.DeserializeObject<CollectLuckyBoxResultData>(gSData.JSON);
				}
				resultCallback(collectLuckyBoxResult);
			}
		});
	}

	public void OpenLuckyBox(Zaltavik.OpenLuckyBoxRequest request, Action<Zaltavik.OpenLuckyBoxResult> resultCallback, Action<string> errorCallback = null)
	{
		LogEventRequest logEventRequest = new LogEventRequest();
		// The slot type goes as an int, with the box id and both costs as separate event
		// attributes.
		logEventRequest.SetEventKey("CC_OpenLuckyBox").SetEventAttribute("slotType", (int)request.slotType).SetEventAttribute("idBox", request.idBox).SetEventAttribute("costSC", request.costSC).SetEventAttribute("costHC", request.costHC).Send(delegate(LogEventResponse response)
		{
			if (response.HasErrors)
			{
				LogUtil.Error("OpenLuckyBox has failed. " + response.Errors.JSON.ToString(), null);
				if (errorCallback != null)
				{
					errorCallback(response.Errors.JSON.ToString());
				}
			}
			else
			{
				Zaltavik.OpenLuckyBoxResult openLuckyBoxResult = new Zaltavik.OpenLuckyBoxResult();
				openLuckyBoxResult.rawResult = response.ScriptData.JSON.ToString();
				GSData gSData = response.ScriptData.GetGSData("result");
				if (gSData != null)
				{
					openLuckyBoxResult.resultData = JsonWrapper.DeserializeObject<OpenLuckyBoxResultData>(gSData.JSON);
				}
				resultCallback(openLuckyBoxResult);
			}
		});
	}

	public void GetLuckyBoxStatus(Zaltavik.GetLuckyBoxStatusRequest request, Action<Zaltavik.GetLuckyBoxStatusResult> resultCallback, Action<string> errorCallback = null)
	{
		LogEventRequest logEventRequest = new LogEventRequest();
		logEventRequest.SetEventKey("CC_GetLuckyBoxStatus").Send(delegate(LogEventResponse response)
		{
			if (response.HasErrors)
			{
				LogUtil.Error("CC_GetLuckyBoxStatus has failed. " + response.Errors.JSON.ToString(), null);
				if (errorCallback != null)
				{
					errorCallback(response.Errors.JSON.ToString());
				}
			}
			else
			{
				// Only resultData is filled here; unlike the collect and open calls, there is no
				// rawResult copy.
				Zaltavik.GetLuckyBoxStatusResult getLuckyBoxStatusResult = new Zaltavik.GetLuckyBoxStatusResult();
				GSData gSData = response.ScriptData.GetGSData("result");
				if (gSData != null)
				{
					getLuckyBoxStatusResult.resultData = JsonWrapper.DeserializeObject<LuckyBoxStatus>(gSData.JSON);
				}
				resultCallback(getLuckyBoxStatusResult);
			}
		});
	}

	public void PostMatchResult(Zaltavik.PostMatchResultRequest request, Action<Zaltavik.PostMatchResultResult> resultCallback, Action<string> errorCallback = null)
	{
		LogEventRequest logEventRequest = new LogEventRequest();
		logEventRequest.SetEventKey("CC_UpdateMatchResult").SetEventAttribute("win", request.win).SetEventAttribute("myTrophies", request.myTrophies).SetEventAttribute("enemyTrophies", request.enemyTrophies).SetEventAttribute("towers", request.destroyedTowers).Send(delegate(LogEventResponse response)
		{
			if (response.HasErrors)
			{
				LogUtil.Error("CC_UpdateMatchResult has failed. " + response.Errors.JSON.ToString(), null);
				if (errorCallback != null)
				{
					errorCallback(response.Errors.JSON.ToString());
				}
			}
			else
			{
				// Unlike the lucky-box calls, the callback receives null rather than an empty
				// result object when the server sends no "result" entry.
				Zaltavik.PostMatchResultResult postMatchResultResult = null;
				GSData gSData = response.ScriptData.GetGSData("result");
				if (gSData != null)
				{
					postMatchResultResult = JsonWrapper.DeserializeObject<Zaltavik.PostMatchResultResult>(gSData.JSON);
				}
				resultCallback(postMatchResultResult);
			}
		});
	}

	public void PostLeaderboardScore(Zaltavik.PostLeaderboardScoreRequest request, Action<Zaltavik.PostLeaderboardScoreResult> resultCallback, Action<string> errorCallback = null)
	{
		LogEventRequest logEventRequest = new LogEventRequest();
		logEventRequest.SetEventKey("CC_UpdateLeaderboardScore").SetEventAttribute("trophies", request.trophies).Send(delegate(LogEventResponse response)
		{
			if (response.HasErrors)
			{
				LogUtil.Error("CC_UpdateLeaderboardScore has failed. " + response.Errors.JSON.ToString(), null);
				if (errorCallback != null)
				{
					errorCallback(response.Errors.JSON.ToString());
				}
			}
			else
			{
				Zaltavik.PostLeaderboardScoreResult postLeaderboardScoreResult = null;
				GSData gSData = response.ScriptData.GetGSData("result");
				if (gSData != null)
				{
					postLeaderboardScoreResult = JsonWrapper.DeserializeObject<Zaltavik.PostLeaderboardScoreResult>(gSData.JSON);
				}
				resultCallback(postLeaderboardScoreResult);
			}
		});
	}

	public void GetLeaderboard(Zaltavik.GetLeaderboardRequest request, Action<Zaltavik.GetLeaderboardResult> resultCallback, Action<string> errorCallback = null)
	{
		LogEventRequest logEventRequest = new LogEventRequest();
		// Leaderboard retrieval takes two steps: this event returns the season state, and only a
		// running season triggers the actual leaderboard fetch.
		logEventRequest.SetEventKey("CC_GetSeasonInfo").Send(delegate(LogEventResponse response)
		{
			if (response.HasErrors)
			{
				LogUtil.Error("GetLeaderboard has failed. " + response.Errors.JSON.ToString(), null);
				if (errorCallback != null)
				{
					errorCallback(response.Errors.JSON.ToString());
				}
			}
			else
			{
				GSData gSData = response.ScriptData.GetGSData("result");
				if (gSData != null)
				{
					GameSparksAPI.SeasonInfo seasonInfo = JsonWrapper.DeserializeObject<GameSparksAPI.SeasonInfo>(gSData.JSON);
					if (seasonInfo.isRunning)
					{
						// The season info is passed along so the ladder's end time and ended flag
						// come from this first response.
						this.GetGSLeaderboard(seasonInfo, request, resultCallback, errorCallback);
					}
					else
					{
						// With no running season, an empty ladder is returned with bEnded true and
						// endTime from nextTriggeringTime. DateTime.Parse throws FormatException
						// if that string is not a recognizable date.
						Zaltavik.GetLeaderboardResult getLeaderboardResult = new Zaltavik.GetLeaderboardResult();
						LadderInfo ladderInfo = new LadderInfo();
						ladderInfo.endTime = DateTime.Parse(seasonInfo.nextTriggeringTime);
						ladderInfo.bEnded = !seasonInfo.isRunning;
						ladderInfo.leaderboard = new List<LadderEntry>();
						getLeaderboardResult.ladder = ladderInfo;
						resultCallback(getLeaderboardResult);
					}
				}
				else
				{
					// A successful response without a "result" entry is treated as a failure with
					// a fixed message.
					LogUtil.Error("GetLeaderboard has failed. No season info.", null);
					if (errorCallback != null)
					{
						errorCallback("No season info.");
					}
				}
			}
		});
	}

	private void GetGSLeaderboard(GameSparksAPI.SeasonInfo sInfo, Zaltavik.GetLeaderboardRequest request, Action<Zaltavik.GetLeaderboardResult> resultCallback, Action<string> errorCallback = null)
	{
		LeaderboardDataRequest leaderboardDataRequest = new LeaderboardDataRequest();
		// Asks for the first 10 entries of the board with short code TrophiesLeaderboard.
		leaderboardDataRequest.SetLeaderboardShortCode("TrophiesLeaderboard").SetEntryCount(10L).Send(delegate(LeaderboardDataResponse response)
		{
			if (response.HasErrors)
			{
				LogUtil.Error("GetGSLeaderboard has failed. " + response.Errors.JSON.ToString(), null);
				if (errorCallback != null)
				{
					errorCallback(response.Errors.JSON.ToString());
				}
			}
			else
			{
				Zaltavik.GetLeaderboardResult getLeaderboardResult = null;
				if (response.Data != null)
				{
					getLeaderboardResult = new Zaltavik.GetLeaderboardResult();
					LadderInfo ladderInfo = new LadderInfo();
					ladderInfo.leaderboard = new List<LadderEntry>();
					foreach (LeaderboardDataResponse._LeaderboardData leaderboardData in response.Data)
					{
						LadderEntry ladderEntry = new LadderEntry();
						ladderEntry.username = leaderboardData.UserName;
						// Each entry maps rank to position and the "trophies" number to an int;
						// for example, rank 3 with 1250.0 trophies becomes position 3, trophies
						// 1250. Reading .Value of a missing number throws
						// InvalidOperationException.
						ladderEntry.trophies = (int)leaderboardData.GetNumberValue("trophies").Value;
						ladderEntry.position = (int)leaderboardData.Rank.Value;
						ladderEntry.bIsPlayer = true;
						ladderInfo.leaderboard.Add(ladderEntry);
					}
					ladderInfo.endTime = DateTime.Parse(sInfo.nextTriggeringTime);
					ladderInfo.bEnded = !sInfo.isRunning;
					getLeaderboardResult.ladder = ladderInfo;
				}
				// A response without Data yields a null result rather than an empty ladder.
				resultCallback(getLeaderboardResult);
			}
		});
	}

	public void PostHeartbeat(Zaltavik.PostHeartbeatRequest request, Action resultCallback, Action<string> errorCallback = null)
	{
		LogEventRequest logEventRequest = new LogEventRequest();
		// Errors are neither logged nor detailed: the error callback receives only the literal
		// "error".
		logEventRequest.SetEventKey("CC_Heartbeat").Send(delegate(LogEventResponse response)
		{
			if (response.HasErrors)
			{
				if (errorCallback != null)
				{
					errorCallback("error");
				}
			}
			else
			{
				resultCallback();
			}
		});
	}
}
