/// <summary>
/// Something that can play its sound on request.
/// </summary>
public interface IPlaySound
{
	void PlaySound();
}
