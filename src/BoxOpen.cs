/*
 * Raises a box to one of two heights when its StretchController calls PlayAnim, choosing the
 * height by whether a shared StateBool equals CorrectValue. After the rise and a pause, it asks
 * the controller whether to close and, if so, lowers the box to yOffset. SkippableLockout is held
 * from the start of the sequence to its end.
 */
using UnityEngine;
using System.Collections;

public class BoxOpen : MonoBehaviour
{
	public float CorrectEnd;
	public float WrongEnd;
	public float yOffset;
	private float StartPos;
	public StateBool StrengthBool;
	public bool CorrectValue;
	public StretchController Controller;
	
	private void Start()
	{
		// Both end heights are measured from yOffset, so CorrectEnd 3 with yOffset 1 targets y =
		// 4.
		CorrectEnd += yOffset;
		WrongEnd += yOffset;
	}
	
	public void PlayAnim()
	{
		StartCoroutine ("CheckClose");
	}
	
	private IEnumerator CheckClose()
	{
        SkippableLockout.Add();
		Vector3 TargetPosition = transform.position;
		if (StrengthBool.Value == CorrectValue)
		{
			TargetPosition.y = CorrectEnd;
		}
		else
		{
			TargetPosition.y = WrongEnd;
		}

		float DeltaTime = 0.0f;
		float smooth = 2f;

			// Lerping by deltaTime * 2 each frame eases the box toward the target for about two
			// seconds, so it gets close but may not land exactly on it.
			while (DeltaTime < 2)
			{
				DeltaTime += Time.deltaTime;
				transform.position = Vector3.Lerp(transform.position, TargetPosition, Time.deltaTime * smooth);
				yield return new WaitForSeconds(0.0f);
			}
		
		yield return new WaitForSeconds(1.5f);
		
		// ShouldClose also clears the controller's Translating flag, so a new attempt can start
		// while the box is still lowering.
		if(Controller.ShouldClose())
		{
			// The box returns down its own column to yOffset.
			TargetPosition = new Vector3(transform.position.x, yOffset, transform.position.z);
			
			DeltaTime = 0.0f;
			smooth = 2f;

				while (DeltaTime < 2)
				{
					DeltaTime += Time.deltaTime;
					transform.position = Vector3.Lerp(transform.position, TargetPosition, Time.deltaTime * smooth);
					yield return new WaitForSeconds(0.0f);
				}
		}
        SkippableLockout.Subtract();
	}
}
