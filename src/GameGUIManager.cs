using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Whether the in-game HUD shows and takes clicks. It shows while the loaded scene has HUD items
/// (GameGUIItem) and no system menu is open; it takes clicks while it shows, no screen fade covers
/// it and no skippable sequence holds the lockout.
/// </summary>
public static class GameGUIManager
{
	private static List<GameGUIItem> s_items = new List<GameGUIItem>();

	public static bool Visible
	{
		get
		{
			// Items destroyed with their scene compare equal to null and are dropped.
			s_items.RemoveAll(item => item == null);
			return s_items.Count > 0 && !SystemGUI.IsOpen;
		}
	}

	public static bool Interactive
	{
		get { return Visible && !FullscreenFader.Visible && !SkippableLockout.Active; }
	}

	/// <summary>
	/// Called by each HUD item when it wakes.
	/// </summary>
	public static void AddItem(GameGUIItem item)
	{
		s_items.Add(item);
	}
}
