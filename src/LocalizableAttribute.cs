using UnityEngine;
using System;

/// <summary>
/// Marks a string constant as a localisation key: its value is looked up with LocalText.Get and
/// listed for translation.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class LocalizableAttribute : Attribute
{
}
