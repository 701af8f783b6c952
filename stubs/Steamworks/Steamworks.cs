// Stand-in for Steamworks.NET (Steam): off unless a test starts it; every call sent to Steam is recorded.
using System.Collections.Generic;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	internal static string persona = "";

	public static bool Initialized { get; private set; }

	// HOST: calls sent to Steam while started, e.g. "SetAchievement A_X", "StoreStats".
	public static readonly List<string> Calls = new List<string>();

	// HOST: starts the stand-in as a signed-in user.
	public static void StartForTest(string personaName) { Initialized = true; persona = personaName; }

	// HOST: back to off, records cleared.
	public static void Reset() { Initialized = false; persona = ""; Calls.Clear(); }

	internal static bool Record(string call)
	{
		if (Initialized) Calls.Add(call);
		return Initialized;
	}
}

namespace Steamworks
{
	public struct SteamLeaderboard_t { }
	public struct SteamAPICall_t { }
	public struct GameOverlayActivated_t { public byte m_bActive; }

	public enum ELeaderboardUploadScoreMethod
	{
		k_ELeaderboardUploadScoreMethodKeepBest = 1,
		k_ELeaderboardUploadScoreMethodForceUpdate = 2,
	}

	public static class SteamFriends
	{
		public static string GetPersonaName() { return SteamManager.Initialized ? SteamManager.persona : ""; }
		public static void ActivateGameOverlayToWebPage(string url) { SteamManager.Record("ActivateGameOverlayToWebPage " + url); }
	}

	public static class SteamUserStats
	{
		public static bool SetAchievement(string name) { return SteamManager.Record("SetAchievement " + name); }
		public static bool SetStat(string name, int data) { return SteamManager.Record("SetStat " + name + " " + data); }
		public static bool StoreStats() { return SteamManager.Record("StoreStats"); }

		public static bool IndicateAchievementProgress(string name, uint cur, uint max)
		{
			return SteamManager.Record("IndicateAchievementProgress " + name + " " + cur + " " + max);
		}

		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t board, ELeaderboardUploadScoreMethod method, int score, int[] details, int detailsCount)
		{
			SteamManager.Record("UploadLeaderboardScore " + method + " " + score);
			return new SteamAPICall_t();
		}
	}

	// A handler for a Steam callback; this stand-in's Steam sends none.
	public class Callback<T>
	{
		public delegate void DispatchDelegate(T param);
		public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(); }
	}
}
