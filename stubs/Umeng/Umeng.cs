// Stand-in for the Umeng analytics SDK: records each call in memory and sends nothing.
using System.Collections.Generic;

namespace Umeng {
	public class Analytics {
		/// <summary>Every call made, in order, as "Name" or "Name:argument".</summary>
		public static readonly List<string> Calls = new List<string>();
		public static bool LogEnabled;
		public static bool Started;
		public static bool Paused;

		internal static void Record (string call) {
			lock (Calls) Calls.Add(call);
			if (LogEnabled) UnityEngine.Debug.Log("Umeng " + call);
		}

		public static void StartWithAppKeyAndChannelId (string appKey, string channelId) {
			Started = true;
			Record("StartWithAppKeyAndChannelId:" + appKey + "," + channelId);
		}

		public static void SetLogEnabled (bool value) {
			LogEnabled = value;
			Record("SetLogEnabled:" + value);
		}

		public static void onPause () {
			Paused = true;
			Record("onPause");
		}

		public static void onResume () {
			Paused = false;
			Record("onResume");
		}

		public static void onKillProcess () {
			Started = false;
			Record("onKillProcess");
		}
	}

	/// <summary>Game analytics: level starts and finishes, recorded like the other calls.</summary>
	public class GA : Analytics {
		/// <summary>Levels started and not yet finished.</summary>
		public static readonly List<string> OpenLevels = new List<string>();

		public static void StartLevel (string level) {
			OpenLevels.Add(level);
			Record("StartLevel:" + level);
		}

		public static void FinishLevel (string level) {
			OpenLevels.Remove(level);
			Record("FinishLevel:" + level);
		}
	}
}
