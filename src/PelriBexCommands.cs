/*
 * CUDLR console commands for development use. They mark levels complete and unlocked through
 * PlayerDataManager.API, wipe PlayerPrefs, toggle background running, or force a win on the
 * current level. Every handler ignores its args list. The level commands index packs, chapters and
 * levels directly, so the level data must already be loaded.
 */
using System.Collections.Generic;

using CUDLR;

using UnityEngine;

using Console = CUDLR.Console;

#pragma warning disable 1591
public static class PelriBexCommands
{
    /// <summary>
    /// Same effect as clearch1: the first 19 levels of the first chapter of the first pack are
    /// completed and unlocked, so that chapter needs at least 19 levels.
    /// </summary>
    [Command("norvivo", "MGDs custom command. This command, she is not for you", true)]
    public static void NORVIVO(List<string> args)
    {
        Console.Log("Levels 1-1 through 1-19 marked as complete");
        for (int i = 0; i < 19; i++)
        {
            PlayerDataManager.API.DataManager.CompleteLevel(PlayerDataManager.API.LevelPackManager.LevelPacks[0].ChaptersInPack[0].LevelsInChapter[i]);
            PlayerDataManager.API.DataManager.UnlockLevel(PlayerDataManager.API.LevelPackManager.LevelPacks[0].ChaptersInPack[0].LevelsInChapter[i]);
        }
    }

    [Command("clearplayerdata", "Clears the player data. Rebooting the app after his is a good idea.", true)]
    public static void clearplayerdata(List<string> args)
    {
        // Save right after DeleteAll writes the emptied preferences to storage at once.
        PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
    }

    [Command("clearch1", "Markes level 1-1 through 1-19 as complete and 1-20 as unlocked", true)]
    public static void clearch1(List<string> args)
    {
        Console.Log("Levels 1-1 through 1-19 marked as complete");
        for (int i = 0; i < 19; i++)
        {
            PlayerDataManager.API.DataManager.CompleteLevel(PlayerDataManager.API.LevelPackManager.LevelPacks[0].ChaptersInPack[0].LevelsInChapter[i]);
            PlayerDataManager.API.DataManager.UnlockLevel(PlayerDataManager.API.LevelPackManager.LevelPacks[0].ChaptersInPack[0].LevelsInChapter[i]);
        }
    }

    [Command("unlockall", "Unlocks and sets all levels as complete", true)]
    public static void unlockall(List<string> args)
    {
        Console.Log("All levels unlocked");
        for(int i = 0; i < PlayerDataManager.API.LevelPackManager.LevelPacks.Count; i++)
        {
            var pack = PlayerDataManager.API.LevelPackManager.LevelPacks[i];
            // Counts every level across all chapters of this pack and resets for each pack; that
            // total is what OwnNextLevelsInLevelPack receives.
            int levelCount = 0;
            for(int j = 0; j < pack.ChaptersInPack.Count; j++)
            {
                var chapter = pack.ChaptersInPack[j];
                for(int z = 0; z < chapter.LevelsInChapter.Count; z++)
                {
                    var level = chapter.LevelsInChapter[z];
                    PlayerDataManager.API.DataManager.CompleteLevel(level);
                    PlayerDataManager.API.DataManager.UnlockLevel(level);
                    levelCount++;
                }
            }
            PlayerDataManager.API.DataManager.OwnNextLevelsInLevelPack(pack, levelCount);
        }
    }

    [Command("bgrun", "Makes the application run in the background", true)]
    public static void bgruntoggle(List<string> args)
    {
        // Each use flips the current value, so running it twice restores the original setting.
        Application.runInBackground = !Application.runInBackground;
        CUDLR.Console.Log("runInBackground set to " + Application.runInBackground);
    }

    [Command("beatlevel", "Beats the current level", true)]
    public static void beatlevel(List<string> args)
    {
        // remove all collisions for all trees first
        LetterBoundsCheckComponent[] lbccs = UnityEngine.Object.FindObjectsOfType(typeof(LetterBoundsCheckComponent)) as LetterBoundsCheckComponent[];
        
        for (int i = 0; i < lbccs.Length; i++)
        {
            LetterBoundsCheckComponent lbcc = lbccs[i];
            lbcc.DEV_ManuallyCleanCollisions();
        }

        //  Combine all trees;
        GameObject[] trees = GameObject.FindGameObjectsWithTag("Tree");
        // The first tagged tree receives all others, so at least one object tagged "Tree" must
        // exist.
        WordTreeComponent myTreeComp = trees[0].GetComponent<WordTreeComponent>();
        for (int i = 1; i < trees.Length; i++)
        {
            WordTreeComponent remainingTreeComp = trees[i].GetComponent<WordTreeComponent>();
            myTreeComp.AddTreeToTree(remainingTreeComp);
        }
        
        LevelProgressManager lpm = UnityEngine.Object.FindObjectOfType(typeof(LevelProgressManager)) as LevelProgressManager;
        // Completion goes through CompleteLevelIfValid, so the merged tree still has to pass that
        // method's validity test.
        lpm.CompleteLevelIfValid();
    }

}
#pragma warning restore 1591
