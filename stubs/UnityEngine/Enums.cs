// Stand-in for the engine's enums (UnityEngine), not the engine: platforms, system languages and
// SendMessage options.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer
	}

	public enum SystemLanguage
	{
		Arabic, Chinese, Dutch, English, French, German, Italian, Japanese, Korean, Portuguese,
		Russian, Spanish, Swedish, Unknown
	}

	public enum SendMessageOptions
	{
		RequireReceiver, DontRequireReceiver
	}
}
