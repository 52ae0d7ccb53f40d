using UnityEngine;

/// <summary>
/// Helpers for GameObject layers (numbers in Layers).
/// </summary>
public static class Layer
{
	/// <summary>
	/// Puts go and all its children, active or not, on layer.
	/// </summary>
	public static void SetLayerRecursive(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform)
			SetLayerRecursive(child.gameObject, layer);
	}

	/// <summary>
	/// The layer that makes go ignore input: IgnoreRaycast, but a hidden object stays Hidden.
	/// </summary>
	public static int GetIgnore(GameObject go)
	{
		return go.layer == Layers.Hidden ? Layers.Hidden : Layers.IgnoreRaycast;
	}

	/// <summary>
	/// The layer that lets go take input again: Default, but a hidden object stays Hidden.
	/// </summary>
	public static int GetDefault(GameObject go)
	{
		return go.layer == Layers.Hidden ? Layers.Hidden : Layers.Default;
	}

	/// <summary>
	/// True for layers whose objects are shown and take input.
	/// </summary>
	public static bool IsInputLayer(int layer)
	{
		return layer != Layers.IgnoreRaycast && layer != Layers.Hidden;
	}
}
