/*
 * Instantiates prefabToCreate on request and, when parentOfPrefab is set, places the copy under
 * it; Start only logs an error if no prefab is linked.
 */
using UnityEngine;

public class CreateInstanceOfPrefabComponent : BaseMonoBehaviour 
{
	public GameObject prefabToCreate;
	public GameObject parentOfPrefab;
	
	public CreateInstanceOfPrefabComponent()
	{
		
	}
	
	protected override void Start()
	{
		base.Start();
		if(prefabToCreate == null)
		{
			Debug.LogError("CreateInstanceOfPrefabComponent is expecting a prefab linked to it, but it doesn't have one.", this);
		}
	}
	
	public GameObject CreateInstanceOfPrefab()
	{
		GameObject instantiatedPrefab = ( GameObject ) GameObject.Instantiate(prefabToCreate);
		if(parentOfPrefab != null)
		{
			// Assigning transform.parent keeps the copy's world position.
			instantiatedPrefab.transform.parent = parentOfPrefab.transform;
		}
		
		return instantiatedPrefab;
	}
}
