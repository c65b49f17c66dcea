/*
 * Carries an arbitrary object and a category label across scene loads, since Start marks the
 * object DontDestroyOnLoad. GetAllPersistantDataPrefabs finds every object tagged
 * PersistantDataPrefab and keeps those whose DataCategory equals the given string. Each tagged
 * object is expected to carry this component.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersistantDataPrefabComponent : MonoBehaviour
{
    public object StoredData { get; set; }
    public string DataCategory { get; set; }

    public static List<PersistantDataPrefabComponent> GetAllPersistantDataPrefabs(string categoryToMatch)
    {
        List<PersistantDataPrefabComponent> toReturn = new List<PersistantDataPrefabComponent>();

        GameObject[] allGameObjects = GameObject.FindGameObjectsWithTag("PersistantDataPrefab");
        for (int i = 0; i < allGameObjects.Length; ++i)
        {
            PersistantDataPrefabComponent persistantDataPrefabComponent = allGameObjects[i].GetComponent<PersistantDataPrefabComponent>();
            if (persistantDataPrefabComponent.DataCategory == categoryToMatch)
            {
                toReturn.Add(persistantDataPrefabComponent);
            }
        }

        return toReturn;
    }

    /// <summary>
    /// Data set before the next scene load survives it, so a reader in the new scene can pick it up
    /// by category.
    /// </summary>
    protected void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
