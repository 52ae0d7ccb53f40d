// Part of the engine stand-in (UnityEngine, Unity 4 API): the UnityEngine.SocialPlatforms namespace (imported, nothing used).
namespace UnityEngine.SocialPlatforms
{
	/// <summary>Placeholder so `using UnityEngine.SocialPlatforms;` compiles.</summary>
	internal static class Placeholder { }
}
