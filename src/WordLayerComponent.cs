/*
 * Holds a scene word tree data manager link; its Start and Update do nothing.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Components/Words/WordLayerComponent")]
public class WordLayerComponent : MonoBehaviour
{
    public SceneWordTreeDataManagerComponent linkedSceneWordTreeDataManagerComponent;

    private void Start ()
    {
	
	}
	
	private void Update ()
    {
	
	}
}
