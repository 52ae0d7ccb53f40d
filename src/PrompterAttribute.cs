using UnityEngine;
using System;

/// <summary>
/// Editor decoration: shows the component in the inspector in its category's colour.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class PrompterAttribute : Attribute
{
	public PrompterAttribute(ComponentPrompterColor color)
	{
	}
}
