/*
 * Drives the mirror button and its piece counter. Update walks four stages in order: the first
 * stage that is active but incomplete shows its found/total count, while an inactive stage or all
 * four complete clears the text. Pressing the button closes any open Zoomup and runs the Mirror
 * coroutine, which either creates and fades in a mirror clone or fades out and destroys it, or
 * else falls back to the PayAttention queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MirrorButton : MonoBehaviour
{
	private bool Showing = false;
	
	public Animation MirrorAnimation;
	
	public GameObject MirrorPrefab;
	public GameObject MirroClone;
	
	public StateBool m_FirstTimeStateBool;
	public StateBool CanOpen;
	
	public ActionQueue PayAttention;
	
	public SpriteText Counter;
	/// <summary>
	/// These four lists are indexed in parallel by stage, 0 to 3; each needs four entries once play
	/// reaches the last stage, or Update indexes out of range.
	/// </summary>
	public List<int> TotalPieceCounts;
	
	public List<StateInt> PieceCounts;
	
	public List<StateBool> ActiveBools;
	public List<StateBool> CompleteBools;
	/// <summary>
	/// Caches the number last written so the text and sparkles change only on a new value; starts
	/// at -1 so the first Update, whether it clears (0) or shows a count, writes the counter unless
	/// a count is itself -1.
	/// </summary>
	private int LastValue = -1;
	
	public ParticleEmitter Sparkles;
	
	void Update ()
	{
		// Example: stage 0 active and complete, stage 1 active and incomplete with 3 of 7 pieces
		// found, gives the text "3/7"; sparkles start only when found equals total.
		if (ActiveBools[0].Value)
		{
			if (CompleteBools[0].Value)
			{
				if (ActiveBools[1].Value)
				{
					if (CompleteBools[1].Value)
					{
						if (ActiveBools[2].Value)
						{
							if (CompleteBools[2].Value)
							{
								if (ActiveBools[3].Value)
								{
									if (CompleteBools[3].Value)
									{
										if (LastValue != 0)
										{
											LastValue = 0;
											Counter.Text = string.Empty;
											SparklesOff();
										}
									}
									else
									{
										if (LastValue != PieceCounts[3].Value)
										{
											LastValue = PieceCounts[3].Value;
											Counter.Text = PieceCounts[3].Value + "/" + TotalPieceCounts[3];
											SparklesOn(PieceCounts[3].Value, TotalPieceCounts[3]);
										}
									}
								}
								else
								{
									if (LastValue != 0)
									{
										LastValue = 0;
										Counter.Text = string.Empty;
										SparklesOff();
									}
								}
							}
							else
							{
								if (LastValue != PieceCounts[2].Value)
								{
									LastValue = PieceCounts[2].Value;
									Counter.Text = PieceCounts[2].Value + "/" + TotalPieceCounts[2];
									SparklesOn(PieceCounts[2].Value, TotalPieceCounts[2]);
								}
							}
						}
						else
						{
							if (LastValue != 0)
							{
								LastValue = 0;
								Counter.Text = string.Empty;
								SparklesOff();
							}
						}
					}
					else
					{
						if (LastValue != PieceCounts[1].Value)
						{
							LastValue = PieceCounts[1].Value;
							Counter.Text = PieceCounts[1].Value + "/" + TotalPieceCounts[1];
							SparklesOn(PieceCounts[1].Value, TotalPieceCounts[1]);
						}
					}
				}
				else
				{
					if (LastValue != 0)
					{
						LastValue = 0;
						Counter.Text = string.Empty;
						SparklesOff();
					}
				}
			}
			else
			{
				if (LastValue != PieceCounts[0].Value)
				{
					LastValue = PieceCounts[0].Value;
					Counter.Text = PieceCounts[0].Value + "/" + TotalPieceCounts[0];
					SparklesOn(PieceCounts[0].Value, TotalPieceCounts[0]);
				}
			}
		}
		else
		{
			if (LastValue != 0)
			{
				LastValue = 0;
				Counter.Text = string.Empty;
				SparklesOff();
			}
		}
	}
	
	public void PressButton()
	{
		if (Zoomup.Current != null)
		{
			Zoomup.Current.Close();
		}
		// Started by name, so StopCoroutine("Mirror") can stop it.
		StartCoroutine ("Mirror");
	}
	
	/// <summary>
	/// Same as PressButton; this handler receives the OnButtonPressed message, while PressButton
	/// serves direct callers such as MirrorClose.
	/// </summary>
	void OnButtonPressed()
	{
		if (Zoomup.Current != null)
		{
			Zoomup.Current.Close();
		}
		StartCoroutine ("Mirror");
	}
	
	/// <summary>
	/// Only turns emission on, when the stage is fully found; a later lower count leaves sparkles
	/// running until SparklesOff is called.
	/// </summary>
	public void SparklesOn(int found, int total)
	{
		if (found == total)
		{
			if (!Sparkles.emit)
			{
				Sparkles.emit = true;
			}
		}
	}
	
	public void SparklesOff()
	{
		if (Sparkles.emit)
		{
			Sparkles.emit = false;
		}
	}
	
	/// <summary>
	/// Toggles the mirror. It opens only outside the hidden-object scene and while no minigame
	/// holds the hint system; otherwise, unless it is already showing, the PayAttention queue runs
	/// instead.
	/// </summary>
	IEnumerator Mirror()
	{
		// Nothing happens while CanOpen is false.
		if (CanOpen.Value)
		{
			// A root object named "_HiddenObjectScene" marks the hidden-object scene, where the
			// mirror neither opens nor closes.
			GameObject hos = GameObject.Find ("/_HiddenObjectScene");
			if (hos == null)
			{
				if (HintStatus.DetectCurrentMode() == HintMode.HINT)
				{
					if (Showing)
					{
						MirroClone.animation.Play ("Mirror Fade Out");
						MirroClone.BroadcastMessage("FadeOutMirror", SendMessageOptions.DontRequireReceiver);
						// Showing stays true during the half-second fade-out, and the clone is
						// destroyed only after it.
						yield return new WaitForSeconds(0.5f);
						Showing = false;
						Destroy(MirroClone);
					}
					else
					{
						if (!m_FirstTimeStateBool.Value)
						{
							m_FirstTimeStateBool.Value = true;
						}
						MirroClone = Instantiate(MirrorPrefab) as GameObject;
						// Yields before the fade-in starts on the newly created clone.
						yield return new WaitForSeconds(0);
						MirroClone.animation.Play ("Mirror Fade In");
						Showing = true;						
					}
				}
				else
				{
					// Outside HINT mode an open mirror can still be closed, but a closed one is
					// never opened.
					if (Showing)
					{
						MirroClone.animation.Play ("Mirror Fade Out");
						MirroClone.BroadcastMessage("FadeOutMirror", SendMessageOptions.DontRequireReceiver);
						yield return new WaitForSeconds(0.5f);
						Showing = false;
						Destroy(MirroClone);
					}
					else
					{
						PayAttention.StartActionQueue();
					}
				}
			}
			else
			{
				PayAttention.StartActionQueue();	
			}
		}
	}
}
