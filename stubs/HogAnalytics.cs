// Stand-in for the Veltalia analytics library (Veltalia.HogAnalytics, outside the project): calls are logged, nothing is sent.
using System;
using UnityEngine;

namespace Veltalia
{
	/// <summary>Analytics calls of the game; each logs its name and arguments.</summary>
	public static class HogAnalytics
	{
		static void L(string call, params object[] args) { Debug.Log("HogAnalytics." + call + "(" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a is string ? "\"" + a + "\"" : a.ToString())) + ")"); }
		public static void init(string productName, string revision, string playerId, string trackingId, bool flag) { L("init", productName, revision, playerId, trackingId, flag); }
		public static string generatePlayerId() { var id = Guid.NewGuid().ToString("N"); L("generatePlayerId"); return id; }
		public static void startSession(string difficulty) { L("startSession", difficulty); }
		public static void endSession() { L("endSession"); }
		public static void exitGame(string previousScene) { L("exitGame", previousScene); }
		public static void hitPaywall() { L("hitPaywall"); }
		public static void startMainStory() { L("startMainStory"); }
		public static void endMainStory() { L("endMainStory"); }
		public static void startMinigame(string minigameName, string difficulty) { L("startMinigame", minigameName, difficulty); }
		public static void endMinigame(string minigameName, string difficulty, bool completed) { L("endMinigame", minigameName, difficulty, completed); }
		public static void viewMenuItem(string item) { L("viewMenuItem", item); }
		public static void setDifficulty(string difficulty) { L("setDifficulty", difficulty); }
		public static void increaseOptionValue(string optionName, int delta) { L("increaseOptionValue", optionName, delta); }
		public static void decreaseOptionValue(string optionName, int delta) { L("decreaseOptionValue", optionName, delta); }
		public static void enableTutorial(bool enabled) { L("enableTutorial", enabled); }
		public static void useHint(string scene, string target) { L("useHint", scene, target); }
		public static void viewConceptArt() { L("viewConceptArt"); }
		public static void openJournal(string scene) { L("openJournal", scene); }
		public static void closeJournal(string scene) { L("closeJournal", scene); }
		public static void collectJournalNote(string noteName) { L("collectJournalNote", noteName); }
		public static void earnItem(string itemName) { L("earnItem", itemName); }
		public static void openStrategyGuide(string scene) { L("openStrategyGuide", scene); }
		public static void closeStrategyGuide(string scene) { L("closeStrategyGuide", scene); }
		public static void saveWallpaper(string fileName) { L("saveWallpaper", fileName); }
	}
}
