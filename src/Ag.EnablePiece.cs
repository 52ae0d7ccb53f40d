using System;
using System.Collections;
using UnityEngine;

public class EnablePiece : MonoBehaviour
{
	public StateBool Enabler; //Use this input to enable/disable the piece
	public StateBool Finished; //Use this input to indicate that this piece can no longer be enabled
	public Renderer Shadow; //attach the shadow of this piece to pieces shadow attribute

	private JigsawPiece Jigsaw;
	private float Step;
	private Vector3 Origin;
	private Vector3 Target;
	private float Speed = 2f;
	private Vector3 Zpos = new Vector3();
	/// <summary>
	/// Fade animation is turned off for pieces already locked, since moving them would throw off
	/// cluster size detection.
	/// </summary>
	private bool AnimateActive = true;

	// Use this for initialization
	void Start()
	{
		//get jigsaw script
		Jigsaw = gameObject.GetComponent<JigsawPiece>();

		//the 'Origin' is the position the piece started out at
		Origin = transform.position;
		Target = Origin;

		//only animate if not locked into final piece
		if (!Jigsaw.AbsoluteInPlace)
		{
			//only animate when enabled
			StartCoroutine("TestEnabler");
			// The drift target is a random point within 40 units of Origin on x and y, with z
			// kept.
			Target = new Vector3(Origin.x + UnityEngine.Random.Range(-40, 40), Origin.y + UnityEngine.Random.Range(-40, 40), Origin.z);
		}
		else
		{
			//no animation throws off cluster size detection
			AnimateActive = false;
		}
	}

	/// <summary>
	/// Hides the piece after a short wait, shows it once Enabler is set, then hides it for good
	/// once Finished is set. Yielding an int waits one frame.
	/// </summary>
	IEnumerator TestEnabler()
	{
		//wait for all other state to initialize
		//change as needed
		yield return 2;

		//turn off piece
		//change as needed
		collider.enabled = false;
		// Layer 2 is Unity's built-in Ignore Raycast layer, so a hidden piece can't be clicked;
		// layer 0 is Default.
		gameObject.layer = Layers.IgnoreRaycast;
		renderer.enabled = false;
		Shadow.enabled = false;

		//wait for pieces to be declared for mix
		//change as needed
		yield return 5;

		while (!Enabler.Value)
		{
			yield return 5;
		}

		//turn on piece
		collider.enabled = true;
		gameObject.layer = Layers.Default;
		renderer.enabled = true;
		Shadow.enabled = true;
		gameObject.GetComponent<HoverGlow>().CanGlow = true;

		while (!Finished.Value)
		{
			yield return 5;
		}

		//Turn off piece
		collider.enabled = false;
		gameObject.layer = Layers.IgnoreRaycast;
		renderer.enabled = false;
		Shadow.enabled = false;
	}

	// Update is called once per frame
	void Update()
	{
		//only update activity when piece is active
		if (Enabler.Value)
		{
			//The piece needs to be cleared of animations after placement if it is done with
			//the confirm plate. Otherwise, shuffling will break the puzzle.
			if (Jigsaw.AbsoluteInPlace)
			{
				gameObject.GetComponent<HoverGlow>().CanGlow = false;
			}

			//animate only if the piece still has some movement left
			if (AnimateActive)
			{
				if (!Jigsaw.AbsoluteInPlace)
				{
					//record to be sure z does not move and change the piece image
					Zpos = transform.position;

					//do the shuffling animation that invites players to interact with the pieces
					transform.position = Vector3.Lerp(transform.position, Target, Time.deltaTime * Speed);

					//if we are close enough to the target, get a new target and continue moving the piece around
					if (transform.position.x < (Target.x + 1))
					{
						if (transform.position.x > (Target.x - 1))
						{
							if (transform.position.y < (Target.y + 1))
							{
								if (transform.position.y > (Target.y - 1))
								{
									Target = new Vector3(Origin.x + UnityEngine.Random.Range(-40, 40), Origin.y + UnityEngine.Random.Range(-40, 40), Origin.z);
								}
							}
						}
					}

					//Restore Z
					Zpos.x = transform.position.x;
					Zpos.y = transform.position.y;
					// Lerp pulls z toward Target, which holds Origin's z; this puts back the z
					// from before the move.
					transform.position = Zpos;
				}
				else
				{
					//no animation throws off cluster size detection
					AnimateActive = false;
				}
			}
		}
	}

	//this is called before the drag accrues, prefab animation support is not included and may not work well
	//refer to other prefabs in the exterior to achive what is normally done in the community
	public void OnInputDown()
	{
		//pause animation when performing a drag since a target can no longer be sent.
		//otherwise, there may be animation detection errors.
		AnimateActive = false;
	}

	//this is called after the drag ends, prefab animation support is not included and may not work well
	//refer to other prefabs in the exterior to achive what is normally done in the community
	public void OnInputUp()
	{
		if (!Jigsaw.AbsoluteInPlace)
		{
			//start the animation back up again
			AnimateActive = true;

			//set the new origin to the piece's old destination
			Origin = transform.position;
			// The drift is re-centred on where the piece was dropped.
			Target = new Vector3(Origin.x + UnityEngine.Random.Range(-40, 40), Origin.y + UnityEngine.Random.Range(-40, 40), Origin.z);
		}
	}

	//mirror for engine to activate animation
	public void FadeIn()
	{
		if (Enabler.Value)
		{
			animation.Play("FadeIn");
		}
	}

	//mirror for engine to activate animation
	public void FadeOutMirror()
	{
		if (Enabler.Value)
		{
			animation.Play("FadeOut");
		}
	}
}
