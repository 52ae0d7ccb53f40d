/*
 * Shows the hint or skip state on a 3D button. Each frame it sizes the refill bar from
 * HintStatus's bar value and picks the label from HintStatus's current mode. On a mode change it
 * calls Hintable or Skipable, so HintStatus switches its recharge timing. It also shows the
 * HintInstruction text only in skip mode. A press is forwarded to HintStatus.PressedHintButton.
 */
using UnityEngine;

/// <summary>
/// Button that displays status of puzzle hint in button text.  
/// Button will appear to fade outline progressively as hint is used
/// or puzzle is solved.
/// </summary>
#region *** HintButton class ***
[AddComponentMenu("GUI/Hint Button")]
public class HintButton : Button3D
{
	[SerializeField]
	protected SpriteText	m_label;

	[SerializeField]
	protected TaggedText	m_hintText;
	
	[SerializeField]
	protected TaggedText	m_skipText;

	[SerializeField]
	protected TaggedText	m_skipChargingText;

    public Sprite RefillBar;

    /// <summary>
    /// Last mode handled. Hintable and Skipable each start a new fill coroutine, so they are called
    /// only when the mode changes, not every frame.
    /// </summary>
    private HintMode m_lastState;
    private int LastState = 3;
    #region *** MonoBehaviour event functions ***

	/// <summary>
	/// This method is called when the button is pressed.
	/// </summary>
	private void OnButtonPressed()
	{
		HintStatus.PressedHintButton();
	}

	/// <summary>
	/// This method is called once per frame.
	/// </summary>
	protected override void Update()
	{
		base.Update();

        RefillBar.renderer.enabled = true;
        RefillBar.renderer.enabled = true;
        // The right border hides the unfilled part of the bar. For example, a value of 0.25 gives
        // a border of 0.75. Once the bar is full, the border is set to 0 once and then left alone.
        if (1f - HintStatus.GetHintBarValue() > 0f)
        {
            RefillBar.m_rightBorder = 1f - HintStatus.GetHintBarValue();
            RefillBar.SyncWithAtlas();
        }
        else if (RefillBar.m_rightBorder != 0f)
        { // it hasn't refilled yet
            RefillBar.m_rightBorder = 0f;
            RefillBar.SyncWithAtlas();
        }

		m_label.renderer.enabled = GameGUIManager.Visible;
		// The cast to MonoBehaviour uses Unity's object truth test, so a destroyed hint user
		// counts as none.
		if( (MonoBehaviour)HintStatus.RegisteredHintUser )
		{
			HintMode mode = HintStatus.DetectCurrentMode();
			if(mode == HintMode.HINT) {
                if (m_lastState != HintMode.HINT) {
                    HintStatus.Hintable();

                    m_lastState = HintMode.HINT;
                }
                if (HintStatus.Fullness >= 1)
                {
                    m_label.Text = LocalText.Get(m_hintText.text.InterpretEscapeStrings());
                }
                else
                {
                    m_label.Text = LocalText.Get(m_hintText.text.InterpretEscapeStrings());
                }
                if (HintInstruction.GetActive())
                {
                    HintInstruction.SetActive(false);
                }
			}else if(mode == HintMode.CANTSKIP) {
				// Entering CANTSKIP only records the mode; HintStatus's timing is left as it was.
				if (m_lastState != HintMode.CANTSKIP) {
					m_lastState = HintMode.CANTSKIP;
				}

                m_label.Text = LocalText.Get(m_skipChargingText.text.InterpretEscapeStrings());
                if (HintInstruction.GetActive())
                {
                    HintInstruction.SetActive(false);
                }
			}else if(mode == HintMode.SKIP) {
                if (m_lastState != HintMode.SKIP) {
                    HintStatus.Skipable();
                    m_lastState = HintMode.SKIP;
                }

                if (!HintInstruction.GetActive())
                {
                    HintInstruction.SetActive(true);
                }
				m_label.Text = LocalText.Get(m_skipText.text.InterpretEscapeStrings());
			}
		}
		else
		{
			// With no registered hint user, the button behaves as in HINT mode.
			if (m_lastState != HintMode.HINT) {
                HintStatus.Hintable();
				m_lastState = HintMode.HINT;
			}
            m_label.Text = LocalText.Get(m_hintText.text.InterpretEscapeStrings());
            if (HintInstruction.GetActive())
            {
                HintInstruction.SetActive(false);
            }
		}
	}
	#endregion
}
#endregion
