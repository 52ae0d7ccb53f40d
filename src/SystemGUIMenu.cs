using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A system GUI screen whose buttons are separate components (PlayButton, QuitButton, ...): each
/// registers its draw function with AddButton from its Awake, and the menu draws them in draw order
/// (equal orders in order of registration) in a GUILayout area of m_area. The modes it shows in are
/// set in the inspector.
/// </summary>
[AddComponentMenu("GUI/System GUI Menu")]
public class SystemGUIMenu : SystemGUIModule
{
	public delegate void MenuButtonDrawFunction();

	public class MenuButtonInfo
	{
		public MenuButtonDrawFunction drawFunction;
		public int drawOrder;
	}

	[SerializeField]
	protected string[] m_activeModes = new string[0];

	[SerializeField]
	protected ScriptableRect m_area;

	/// <summary>
	/// Kept sorted by drawOrder. Made at construction, so buttons may register before this Awake.
	/// </summary>
	protected List<MenuButtonInfo> m_buttons = new List<MenuButtonInfo>();

	public override string[] ActiveModes
	{
		get { return m_activeModes; }
	}

	public void AddButton(MenuButtonDrawFunction drawFunction, int drawOrder)
	{
		int index = m_buttons.FindIndex(button => button.drawOrder > drawOrder);
		MenuButtonInfo info = new MenuButtonInfo();
		info.drawFunction = drawFunction;
		info.drawOrder = drawOrder;
		m_buttons.Insert(index < 0 ? m_buttons.Count : index, info);
	}

	public override void DrawGUI()
	{
		GUILayout.BeginArea(m_area);
		foreach (MenuButtonInfo button in m_buttons)
		{
			button.drawFunction();
		}
		GUILayout.EndArea();
	}
}
