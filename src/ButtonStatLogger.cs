/*
 * Each public method sends one or two design events through GA.API.Design.NewEvent. The event id
 * is a fixed colon-separated prefix joined to the name of the currently loaded scene. The methods
 * take no arguments and keep no state, so they can be called in any order.
 */
using UnityEngine;

public class ButtonStatLogger : MonoBehaviour
{	
	public ButtonStatLogger ()
	{
	}
	
	public void LogFBHomeLoginStat()
	{
		// The FB click is logged twice, under a SCREENS prefix and under an FB prefix, so it
		// counts in both event groups.
		GA.API.Design.NewEvent("SCREENS:" + Application.loadedLevelName + ":FBCLICKED");
		GA.API.Design.NewEvent("FB:CLICKED:" + Application.loadedLevelName);
	}
	public void LogRetry()
	{
		GA.API.Design.NewEvent("LEVEL:RETRY:" + Application.loadedLevelName);
	}
	public void LogPostScreenshotToFacebook()
	{ 
		GA.API.Design.NewEvent("FB:POST:SCREENSHOT:" + Application.loadedLevelName);
	}
	public void LogShowCrossPromo()
	{
		GA.API.Design.NewEvent("DIALOG:CROSSPROMO:" + Application.loadedLevelName);
	}
	public void LogClickedSoundTrackPromo()
	{
		// For the promo clicks, the promo tag is appended straight after the scene name with no
		// separator. For example, scene "Menu" gives "DIALOG:CROSSPROMO:MenuSOUNDTRACK".
		GA.API.Design.NewEvent("DIALOG:CROSSPROMO:" + Application.loadedLevelName + "SOUNDTRACK");
	}
	public void LogClickedNomstersPromo()
	{
		GA.API.Design.NewEvent("DIALOG:CROSSPROMO:" + Application.loadedLevelName + "NOMSTERS");
	}
	public void LogClickedCZPromo()
	{
		GA.API.Design.NewEvent("DIALOG:CROSSPROMO:" + Application.loadedLevelName + "CZSSOUND");
	}
	public void LogClickedCZKidsPromo()
	{
		GA.API.Design.NewEvent("DIALOG:CROSSPROMO:" + Application.loadedLevelName + "CZKIDS");
	}
	public void LogClickedPhotoBlitzPromo()
	{
		GA.API.Design.NewEvent("DIALOG:CROSSPROMO:" + Application.loadedLevelName + "PHOTOBLITZ");
	}
	public void LogClickedCZAppPromo()
	{
		GA.API.Design.NewEvent("DIALOG:CROSSPROMO:" + Application.loadedLevelName + "CZAPP");
	}
	public void LogClickedCardsPromo()
	{
		GA.API.Design.NewEvent("DIALOG:CROSSPROMO:" + Application.loadedLevelName + "CHARACTERCARDS");
	}
}
