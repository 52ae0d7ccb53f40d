using UnityEngine;

/// <summary>
/// The on-screen list of names to find: the label slots and, at the same indices, the strikeout
/// sprites drawn over a name once all its objects are found (each strikeout a child of its label).
/// </summary>
[AddComponentMenu("Activity/Hidden Object Scene/Hidden Object Label List")]
public class HiddenObjectLabelList : MonoBehaviour
{
	public HiddenObjectLabel[] Labels = new HiddenObjectLabel[0];
	public Sprite[] Strikeouts = new Sprite[0];
}
