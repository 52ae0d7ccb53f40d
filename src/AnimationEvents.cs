using UnityEngine;

/// <summary>
/// Base of the components that receive a GameObject's Animation events; the clips name the
/// receiving methods, which the subclass (AnimEvents) declares.
/// </summary>
public class AnimationEvents : MonoBehaviour
{
}
