/*
 * String keys for stat events covering screens, dialogs, cross-promotion, levels, social sharing
 * and purchases.
 */
namespace Strings
{
	/// <summary>
	/// Stat names.
	/// </summary>
	public static class Stats
	{
	
		/// <summary>
		/// Values ending in a colon are shaped to take a name appended after them.
		/// </summary>
		public const string SCREEN_SHOWN = "SCREENS:";
		public const string DIALOG_SHOWN = "DIALOG:";
		public const string CROSS_PROMO = "CROSSPROMO:";
		public const string PROMO_SOUNDTRACK = "SOUNDTRACK";
		public const string PROMO_NOMSTERS = "NOMSTERS";
		public const string PROMO_PHOTOBLITZ = "PHOTOBLITZ";
		public const string PROMO_CHARACTER_CARDS = "CHARACTERCARDS";
		public const string PROMO_CZKIDS = "CZKIDS";
		public const string PROMO_CZSOUND = "CZSSOUND";
		public const string PROMO_CZAPP = "CZAPP";
	
		public const string LEVEL_STARTED = "LEVEL:STARTED:";
		public const string LEVEL_COMPLETED = "LEVEL:COMPLETE:";
		public const string LEVEL_RETRY = "LEVEL:RETRY:";
	
		/// <summary>
		/// FB_CLICKED starts with a colon, so it fits after another key, unlike the FB values below
		/// that end with one.
		/// </summary>
		public const string FB_CLICKED = ":FBCLICKED";
		public const string FB_BUTTON_CLICKED = "FB:CLICKED:";
		public const string FB_POST_SCREENSHOT = "FB:POST:SCREENSHOT:";
	
		/// <summary>
		/// BUY_GROUP opens a key and the outcome values start with a colon, so "BUY:" + X +
		/// ":SUCCESS" gives "BUY:X:SUCCESS".
		/// </summary>
		public const string BUY_GROUP = "BUY:";
		public const string BUY_SELECTED = ":SELECTED";
		public const string BUY_SUCCESS = ":SUCCESS";
		public const string BUY_FAIL = ":FAIL";
	}
}
