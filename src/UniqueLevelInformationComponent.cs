/*
 * Sets up a level: keeps one persistent background music object across scene loads, and applies a
 * theme read from a prefab's LevelThemeInformationComponent. In Awake, an existing music object
 * tagged BackgroundMusic is reused when its clip has the same name as this level's clip; otherwise
 * this level's music starts and the old object is destroyed. RefreshLevelThemeFromPrefab applies
 * lights, background, word colors and connection effects in that order. Each setter fetches the
 * theme again through GetLevelInformation.
 */
using UnityEngine;

public class UniqueLevelInformationComponent : MonoBehaviour
{
	//
	// Member Variables
	//
	public SceneManagerComponent linkedSceneManagerComponent;
	public GameObject levelThemeInformationPrefab;
	
	// Background Music
	public AudioSource backgroundMusicComponent;
	public AudioClip backgroundMusicClip;
	
	/// <summary>
	/// Cached from the prefab on first request and fetched again while it is still null.
	/// </summary>
	protected LevelThemeInformationComponent levelInformation; //gets assigned at runtime
	
	//
	// Member Methods
	//
	public LevelThemeInformationComponent GetLevelInformation()
	{
		// The component is read from the prefab asset itself, not from an instance. The result
		// stays null if the prefab is missing or lacks the component.
		if(levelInformation == null && levelThemeInformationPrefab != null)
		{
			levelInformation = levelThemeInformationPrefab.GetComponent<LevelThemeInformationComponent>();
		}
		
		return levelInformation;
	}
	
	// Unity Methods
	protected void Awake()
	{
		//These will Destroy the GameObject if play the same song already
		GameObject currentBackgroundMusic = GameObject.FindGameObjectWithTag("BackgroundMusic");
		if(currentBackgroundMusic != null)
		{
			AudioSource currentBackgroundMusicComponent = currentBackgroundMusic.GetComponent<AudioSource>();
			// Clips are matched by name only. On a match, the existing music keeps playing without
			// restarting, this level's own music object is destroyed, and the field is pointed at
			// the survivor.
			if(currentBackgroundMusicComponent.audio.clip != null &&
			   currentBackgroundMusicComponent.audio.clip.name == backgroundMusicClip.name)
			{
				DestroyImmediate(backgroundMusicComponent.gameObject);
				backgroundMusicComponent = currentBackgroundMusicComponent;
			}
			else
			{
				// The new music starts before the old object is destroyed, and it is tagged in
				// PlayNewBackgroundMusic so the next level's Awake finds it.
				PlayNewBackgroundMusic();
				DestroyImmediate(currentBackgroundMusic);
			}
		}
		else
		{
			PlayNewBackgroundMusic();
		}
		
		levelInformation = GetLevelInformation();
	}
	
	public void PlayNewBackgroundMusic()
	{
		levelInformation = GetLevelInformation();
		backgroundMusicComponent.audio.clip = backgroundMusicClip;
		backgroundMusicComponent.Play();
		// The music object is detached from the level hierarchy before DontDestroyOnLoad, which
		// keeps root objects alive across loads.
		backgroundMusicComponent.transform.parent = null;
		backgroundMusicComponent.gameObject.tag = "BackgroundMusic";
		DontDestroyOnLoad(backgroundMusicComponent.gameObject);
	}
	
	//Prefab information gathering
	public void RefreshLevelThemeFromPrefab()
	{
		// Only a missing theme stops the refresh here; each setter logs its own error for a
		// missing prefab.
		if(GetLevelInformation() != null)
		{
			SetLightColorsFromPrefab();
			SetBackgroundFromPrefab();
			SetAllWordColorsFromTheme();
			SetAllConnectionEffectsFromTheme();
		}
	}
	
	//Adjust tile/gameobjects to match theme
	
	public void SetAllConnectionEffectsFromTheme()
	{
		//Gets all connection effect sprite on each letter tile
		LetterConnectionEffectComponent[] letterConnectionEffectSprites = FindObjectsOfType(typeof(LetterConnectionEffectComponent)) as LetterConnectionEffectComponent[];
		
		levelInformation = GetLevelInformation();
		
		// If the theme has no connection prefab, an error is logged and no effect is changed.
		if (levelInformation.connectingSpritePrefab == null)
		{
			Debug.LogError("There is no letter connection effect associated with this theme", this);
			return;
		}
		
		//Load and set all effects from theme resource file
		for(int index = 0; index < letterConnectionEffectSprites.Length; index++)
		{
			letterConnectionEffectSprites[index].effectSpritePrefab = levelInformation.connectingSpritePrefab;
		}
	}
	
	public void SetAllWordColorsFromTheme()
	{
		WordComponent[] allWords = FindObjectsOfType(typeof(WordComponent)) as WordComponent[];
		
		levelInformation = GetLevelInformation();
		
		for( int index = 0; index < allWords.Length; index++)
		{
			WordComponent currentWord = allWords[index];
			int colorIndex = currentWord.wordColorIndexInTheme;
			
			//we will skip if we are trying to set a color outside of the arrays limits
			if(colorIndex != WordComponent.COLOR_NOT_IN_THEME)
			{
				if(colorIndex < 0 || 
				   colorIndex >= levelInformation.tileColorSet.Length)
				{
					Debug.LogError("Trying to set a word to be color index " + colorIndex + 
						", but that is not a valid index. Choose a number between 0 and " + levelInformation.tileColorSet.Length, currentWord);
				}
				else
				{
					currentWord.wordColor = levelInformation.tileColorSet[colorIndex];
					currentWord.RebuildLetterTiles();
				}
			}
		}
	}
	
	
	public void SetBackgroundFromPrefab()
	{
		//destroy the old background image first, and any parent holders/wrappers
		var currentBackgroundImagesInLevel = BackgroundImageComponent.GetAllBackgroundImageComponents();
		// Old backgrounds are destroyed before the prefab is checked, so a theme without a
		// background prefab leaves the level with none.
		while (currentBackgroundImagesInLevel.Count > 0)
		{
			var currentBackgroundImage = currentBackgroundImagesInLevel[currentBackgroundImagesInLevel.Count - 1];
			currentBackgroundImagesInLevel.RemoveAt(currentBackgroundImagesInLevel.Count - 1);
			currentBackgroundImage.DestroyBackgroundAndParentsImmediately();
		}
		
		//load the new background
		levelInformation = GetLevelInformation();
		GameObject backgroundPrefab = levelInformation.backgroundImagePrefab;
		if (backgroundPrefab == null)
		{
			Debug.LogError("There is no background prefab selected for this theme", this);
			return;
		}
		// The new background is instantiated at the prefab's own transform, with no parent.
		GameObject newBackgroundGameObject = Instantiate(backgroundPrefab) as GameObject;
	}
	
	public void SetLightColorsFromPrefab()
	{
		levelInformation = GetLevelInformation();
		
		SetSingleLightFromProperties("Light_Ambient", 
		                             levelInformation.ambientLightColor, 
		                             levelInformation.ambientLightIntensity,
		                             levelInformation.ambientLightRange);
		
		SetSingleLightFromProperties("Light_Intro",
		                             levelInformation.introLightColor, 
		                             levelInformation.introLightIntensity, 
		                             levelInformation.introLightRange);
		
		SetSingleLightFromProperties("Light_Persistent", 
		                             levelInformation.persistentLightColor, 
		                             levelInformation.persistentLightIntensity, 
		                             levelInformation.persistentLightRange);
	}
	
	protected void SetSingleLightFromProperties(string lightName, Color color, float intensity, float range)
	{
		// Each light is found by exact object name, so all three named objects must exist and
		// carry a Light.
		GameObject lightObject = GameObject.Find(lightName);
		Light light = lightObject.GetComponent<Light>();
		
		light.color = color;
		light.intensity = intensity;
		light.range = range;
	}
}
