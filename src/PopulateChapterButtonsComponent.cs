/*
 * Binds each chapter of a level pack to the chapter button at the same index, setting the button's
 * number text and passing it the chapter data. Start falls back to the first pack only when
 * ShowPanel has not yet been called, so a panel that calls ShowPanel earlier keeps its own pack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Data;

public class PopulateChapterButtonsComponent : MonoBehaviour
{
	public ChapterSelectButtonComponent[] chapterSelectButtons = null;
	
	protected LevelPackData dataToPopulateWith = null;
	
	void Start ()
	{
		// Shows the first pack unless a panel gave one already; an empty pack list throws here.
		LevelPackData firstLevelPack = PlayerDataManager.API.LevelPackManager.LevelPacks[0];
		if (dataToPopulateWith == null) ShowPanel(firstLevelPack);
	}
	
	public void ShowPanel(LevelPackData levelPack)
	{
		dataToPopulateWith = levelPack;
		IList<ChapterData> chapters = dataToPopulateWith.ChaptersInPack;
		// The loop runs over the chapters, not the buttons. The button array must have at least as
		// many entries as the pack has chapters; extra buttons are left untouched.
		for (int i = 0; i < chapters.Count; i++)
		{
			ChapterData chapter = chapters[i];
			ChapterSelectButtonComponent chapterButton = chapterSelectButtons[i];
			chapterButton.linkedChapterNumberText.text = chapter.ChapterCountInPack.ToString();
			chapterButton.ShowButton(chapter);
		}
	}
}
