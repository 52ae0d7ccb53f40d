// Stand-in for the Veltalia analytics library (Veltalia.HogAnalytics, outside the project): calls are logged, nothing is sent.
using System;
using UnityEngine;

namespace Veltalia
{
	/// <summary>Analytics calls of the game; each logs its name and arguments.</summary>
	public static class HogAnalytics
	{
		static void Log(string call, params object[] args) { Debug.Log("HogAnalytics." + call + "(" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a is string ? "\"" + a + "\"" : a.ToString())) + ")"); }
		public static void init(string productName, string revision, string playerId, string trackingId, bool flag) { Log("init", productName, revision, playerId, trackingId, flag); }
		public static string generatePlayerId() { var id = Guid.NewGuid().ToString("N"); Log("generatePlayerId"); return id; }
		public static void startSession(string difficulty) { Log("startSession", difficulty); }
		public static void endSession() { Log("endSession"); }
		public static void exitGame(string previousScene) { Log("exitGame", previousScene); }
		public static void hitPaywall() { Log("hitPaywall"); }
		public static void startMainStory() { Log("startMainStory"); }
		public static void endMainStory() { Log("endMainStory"); }
		public static void startMinigame(string minigameName, string difficulty) { Log("startMinigame", minigameName, difficulty); }
		public static void endMinigame(string minigameName, string difficulty, bool completed) { Log("endMinigame", minigameName, difficulty, completed); }
		public static void viewMenuItem(string item) { Log("viewMenuItem", item); }
		public static void setDifficulty(string difficulty) { Log("setDifficulty", difficulty); }
		public static void increaseOptionValue(string optionName, int delta) { Log("increaseOptionValue", optionName, delta); }
		public static void decreaseOptionValue(string optionName, int delta) { Log("decreaseOptionValue", optionName, delta); }
		public static void enableTutorial(bool enabled) { Log("enableTutorial", enabled); }
		public static void useHint(string scene, string target) { Log("useHint", scene, target); }
		public static void viewConceptArt() { Log("viewConceptArt"); }
		public static void openJournal(string scene) { Log("openJournal", scene); }
		public static void closeJournal(string scene) { Log("closeJournal", scene); }
		public static void collectJournalNote(string noteName) { Log("collectJournalNote", noteName); }
		public static void earnItem(string itemName) { Log("earnItem", itemName); }
		public static void openStrategyGuide(string scene) { Log("openStrategyGuide", scene); }
		public static void closeStrategyGuide(string scene) { Log("closeStrategyGuide", scene); }
		public static void saveWallpaper(string fileName) { Log("saveWallpaper", fileName); }
	}
}
