/*
 * Declares a localization manager type that holds no state and has only an empty constructor.
 */
namespace Localization
{
	public class LocalizationManager
	{
		public LocalizationManager()
		{
		}
	}
}
