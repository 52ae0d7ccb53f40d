using UnityEngine;

/// <summary>
/// Shows one SpriteUV per MetaState state on the Sprite of this object, crossfading over
/// CrossfadeTime, and starts or stops a VeltaliaSpriteDistorter on the object per state.
/// </summary>
[RequireComponent(typeof(Sprite))]
[AddComponentMenu("Game Building/Appearance")]
public class Appearance : MonoBehaviour, IMetaStateControlled
{
	[System.Serializable]
	public class StateInfo : IMetaStateLinked
	{
		public int msiID;
		public SpriteUV m_spriteUV;
		public bool m_distort;

		public int StateID { get { return msiID; } set { msiID = value; } }
	}

	/// <summary>
	/// Fade time of appearance changes; 0 switches at once. Callers set it just before changing a
	/// state and set it back to 0 afterwards.
	/// </summary>
	public static float CrossfadeTime { get; set; }

	public StateInfo[] m_stateInfo = new StateInfo[0];
	protected MetaState m_controller;

	public MetaState Controller
	{
		get
		{
			if ((Application.isEditor && !Application.isPlaying) || !m_controller)
				m_controller = MetaState.FindController(transform);
			return m_controller;
		}
		set { m_controller = value; }
	}

	public void OnMetaStateChange()
	{
		if (Controller == null || Controller.State >= m_stateInfo.Length)
		{
			Debug.LogWarning(name + " lacks a MetaState or info for its state, is it synced?");
			return;
		}
		StateInfo info = m_stateInfo[Controller.State];
		Sprite sprite = GetComponent<Sprite>();
		if (CrossfadeTime <= 0f)
			sprite.SetSpriteUV(info.m_spriteUV);
		else
			sprite.FadeToSpriteUV(info.m_spriteUV, CrossfadeTime);
		SendMessage(info.m_distort ? "StartDistortion" : "StopDistortion", SendMessageOptions.DontRequireReceiver);
	}

	public void SyncToMetaState()
	{
		if (Controller != null)
			Controller.StandardSync(this, ref m_stateInfo);
	}
}
