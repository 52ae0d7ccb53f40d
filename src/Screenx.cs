using UnityEngine;

/// <summary>
/// The 1024x768 "normal" screen that the game's GUI rects are written for, and its mapping to the
/// real screen: scaled uniformly to fit and centred (letterboxed).
/// </summary>
public static class Screenx
{
	const float kWidth = 1024.0f;
	const float kHeight = 768.0f;

	/// <summary>
	/// The normal screen in GUI pixels: (0, 0, 1024, 768).
	/// </summary>
	public static Rect NormalScreen { get { return new Rect(0, 0, kWidth, kHeight); } }

	/// <summary>
	/// The world area the normal screen shows with the camera at the origin (1 unit = 1 pixel):
	/// (-512, -384, 1024, 768).
	/// </summary>
	public static Rect NormalWorld { get { return new Rect(-kWidth / 2, -kHeight / 2, kWidth, kHeight); } }

	static float Scale { get { return Mathf.Min(Screen.width / kWidth, Screen.height / kHeight); } }

	/// <summary>
	/// GUI matrix that draws normal-screen rects on the real screen. Example: on 2048x1536 a rect
	/// (0, 0, 512, 384) covers the top-left quarter.
	/// </summary>
	public static Matrix4x4 AdjustedMatrix
	{
		get
		{
			float s = Scale;
			Vector3 offset = new Vector3((Screen.width - kWidth * s) / 2, (Screen.height - kHeight * s) / 2, 0);
			return Matrix4x4.TRS(offset, Quaternion.identity, new Vector3(s, s, 1));
		}
	}

	/// <summary>
	/// AdjustedMatrix, also scaled by t's world scale around t's point on the normal screen.
	/// </summary>
	public static Matrix4x4 LocalAdjustedMatrix(Transform t)
	{
		Vector3 p = NormalPoint(t);
		Vector3 s = t.lossyScale;
		return AdjustedMatrix
			* Matrix4x4.TRS(p, Quaternion.identity, new Vector3(s.x, s.y, 1))
			* Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one);
	}

	/// <summary>
	/// A normal-screen-sized GUI group whose top-left corner is at t's point on the normal screen.
	/// </summary>
	public static Rect GroupRect(Transform t)
	{
		Vector3 p = NormalPoint(t);
		return new Rect(p.x, p.y, kWidth, kHeight);
	}

	/// <summary>
	/// r (relative to t's GroupRect) moved the least needed to stay on the normal screen.
	/// </summary>
	public static Rect AdjustedRect(Transform t, Rect r)
	{
		Vector3 p = NormalPoint(t);
		r.x = Mathf.Clamp(r.x, -p.x, kWidth - p.x - r.width);
		r.y = Mathf.Clamp(r.y, -p.y, kHeight - p.y - r.height);
		return r;
	}

	/// <summary>
	/// t's position in normal-screen GUI pixels (top-left origin), seen by the main camera (or a
	/// camera at the origin).
	/// </summary>
	static Vector3 NormalPoint(Transform t)
	{
		Vector3 cam = Camera.main != null ? Camera.main.transform.position : Vector3.zero;
		Vector3 w = t.position - cam;
		return new Vector3(w.x + kWidth / 2, kHeight / 2 - w.y, 0);
	}
}
