/*
 * Plain holder for a level theme's settings: range, color and intensity for ambient, intro and
 * persistent lights, plus a background prefab, tile colors and a connecting sprite prefab.
 */
using UnityEngine;

public class LevelThemeInformationComponent : MonoBehaviour 
{
	public float ambientLightRange;
	public Color ambientLightColor;
	public float ambientLightIntensity;
	
	public float introLightRange;
	public Color introLightColor;
	public float introLightIntensity;
	
	public float persistentLightRange;
	public Color persistentLightColor;
	public float persistentLightIntensity;
	
	public GameObject backgroundImagePrefab;
	public Color[] tileColorSet;
	public GameObject connectingSpritePrefab;
}
