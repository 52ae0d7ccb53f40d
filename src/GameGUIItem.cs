using UnityEngine;

/// <summary>
/// An in-game HUD item: its presence makes the scene's HUD, and it is drawn only while the HUD is
/// visible (GameGUIManager.Visible).
/// </summary>
[AddComponentMenu("GUI/Game GUI Item")]
public class GameGUIItem : MonoBehaviour
{
	protected virtual void Awake()
	{
		GameGUIManager.AddItem(this);
	}

	protected virtual void Update()
	{
		renderer.enabled = GameGUIManager.Visible;
	}
}
