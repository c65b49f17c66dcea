// Stand-in for the engine's enums (UnityEngine), not the engine: platforms, system languages and
// SendMessage options.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer, IPhonePlayer, Android
	}

	public enum SystemLanguage
	{
		English
	}

	public enum SendMessageOptions
	{
		RequireReceiver, DontRequireReceiver
	}
}
