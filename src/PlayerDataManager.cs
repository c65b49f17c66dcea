/*
 * Holds the single player data instance, reached through the static API property, and owns the
 * session, local data and level pack managers created in its constructor. InitSession then grants
 * the starting content.
 */
using Common.Debugging;
using Data;
using UnityEngine;

public class PlayerDataManager
{
    public PlayerDataManager()
    {
        this.CurrentSessionData = new SessionDataManager();
        this.SkipsGifted = 0;

        this.DataManager = new LocalDataManager();
        this.LevelPackManager = new LevelPackDataManager();

        // A second construction logs an error but still replaces API with the newer instance.
        if ( API != null )
        {
            DebugUtils.LogError( "The Player Data Manager loaded more than once!" );
        }
        API = this;
    }

    public static PlayerDataManager API { get; private set; }

    internal IDataTransformer DataManager { get; private set; }

    public LevelPackDataManager LevelPackManager { get; private set; }

    public int SkipsGifted { get; set; }

    public SessionDataManager CurrentSessionData { get; private set; }

    public void InitSession()
    {
        this.SetInitialGameData();
    }

    private void SetInitialGameData()
    {
        // Owns the first chapter of the CLASSIC pack and unlocks that chapter's first level.
        string packName = "CLASSIC";
        LevelPackData levelPackData = this.LevelPackManager.GetLevelPackData( packName );
        ChapterData chapterData = levelPackData.ChaptersInPack[ 0 ];
        chapterData.OwnChapter();
        this.DataManager.UnlockLevel( chapterData.LevelsInChapter[ 0 ] );
    }
}
