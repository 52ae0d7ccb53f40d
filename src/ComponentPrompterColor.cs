using UnityEngine;

/// <summary>
/// Category a component is coloured with in the inspector (see PrompterAttribute).
/// </summary>
public enum ComponentPrompterColor
{
	Minigame
}
