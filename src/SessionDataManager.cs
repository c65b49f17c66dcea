/*
 * Holds the level currently loaded for this play session.
 */
using UnityEngine;

public class SessionDataManager
{
    public Data.LevelData CurrentlyLoadedLevel { get; set; }
}
