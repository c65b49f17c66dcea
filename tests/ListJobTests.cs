/*
 * Drives a scrolling list scene, the updates pull-down and the frame-rate and quality scenes
 * through Host.Run command strings, then checks list indices, chunk positions, sprite alpha,
 * quality levels and the returned log text. Each test instance gets its own temp folder; the
 * constructor resets the host and starts it over that folder, and Dispose resets it again before
 * deleting the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PelriBex.Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Jobs 15 (scrolling lists, the updates pull-down) and 16 (frame rate and quality) through the host.
public class ListJobTests : IDisposable
{
	/// <summary>
	/// The GUID in "N" form (32 hex digits, no dashes) gives every test instance its own folder.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "pelribex-lists-" + Guid.NewGuid().ToString("N"));

	public ListJobTests()
	{
		Host.Reset();
		Host.Start(dir);
	}

	public void Dispose()
	{
		Host.Reset();
		Directory.Delete(dir, true);
	}

	/// <summary>
	/// Returns null when no such object exists, which the pull-down check relies on before the list
	/// appears.
	/// </summary>
	static T Find<T>() where T : Object
	{
		return (T)Object.FindObjectOfType(typeof(T));
	}

	static float Alpha(string name)
	{
		// Throws if no object has that name; the current item's shortcut reads 1 and the others
		// read 0.5.
		return GameObject.Find(name).GetComponent<tk2dSprite>().color.a;
	}

	[Fact]
	public void DragSnapsTheListAndTheUpdatesDialogScrollsByItselfUntilTheUserScrolls()
	{
		// A short drag of -3 is not enough to move on, so the list stays on item 0 and Chunk1
		// snaps back to x 0.
		Host.Run("scene ScrollList", "wait 1", "listdrag ScrollList -3 0", "wait 0.6");
		ScrollableList list = Find<ScrollableList>();
		Assert.Equal(0, list.CurrentIndex);
		Assert.Equal(0f, GameObject.Find("Chunk1").transform.position.x, 3);

		// The -8 drag advances to item 1, and the returned log carries the animation and "scrolled
		// to item" lines.
		string log = Host.Run("listdrag ScrollList -8 0", "wait 0.6");
		Assert.Equal(1, list.CurrentIndex);
		Assert.Equal(0f, GameObject.Find("Chunk2").transform.position.x, 3);
		Assert.Contains("Chunk1 plays UI_StoreScrollableChunkScaleDownAnimation", log);
		Assert.Contains("Chunk2/ScrollableChunkScrim plays UI_StoreScrollableChunkScaleUpHighlightAnimation", log);
		Assert.Contains("scrolled to item 1", log);
		Assert.Equal(1f, Alpha("Shortcut2"));
		Assert.Equal(0.5f, Alpha("Shortcut1"));
		// A drag that starts off the list does not move it.
		Host.Run("listdrag Shortcut1 -8 0", "wait 0.6");
		Assert.Equal(1, list.CurrentIndex);
		// Away from the origin an item snaps onto the snapper.
		GameObject.Find("ScrollList").transform.position = new Vector3(5, 0, 0);
		Host.Run("listdrag ScrollList 8 0", "wait 0.6");
		Assert.Equal(0, list.CurrentIndex);
		Assert.Equal(5f, GameObject.Find("Chunk1").transform.position.x, 3);

		Host.Run("scene UpdatesMenu", "tap PullDownTab");
		PullDownMenuController menu = Find<PullDownMenuController>();
		Assert.True(menu.animOut.activeSelf);
		Assert.False(menu.animIn.activeSelf || menu.animLoop.activeSelf);
		// Just after the tap, only the out animation runs and the list does not exist yet; it
		// appears after the 1.1 second wait.
		Assert.Null(Find<ScrollableList>());
		Host.Run("wait 1.1");
		list = Find<ScrollableList>();
		Assert.Equal(0, list.CurrentIndex);
		Assert.Equal(1f, Alpha("Shortcut1"));
		List<int> reached = new List<int>();
		list.OnScrolledToItem += reached.Add;
		Host.Run("wait 15");
		// Left alone for 15 seconds, the list scrolls forward to the end and back: 1, 2, then 1,
		// 0.
		Assert.Equal(new[] { 1, 2, 1, 0 }, reached);
		Host.Run("listdrag UpdatesList 0 4", "wait 10");
		// After the user's drag, only the drag's own snap to 0 is added in the next 10 seconds, so
		// the list no longer scrolls by itself.
		Assert.Equal(new[] { 1, 2, 1, 0, 0 }, reached);
	}

	[Fact]
	public void FrameRateIsReportedAndQualityFollowsIt()
	{
		Host.Run("scene FrameRate", "fps 20 1.5");
		Assert.Equal(20, Find<FPSCounter>().FramesPerSec);

		Host.Run("scene AutoQuality");
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Host.Run("fps 20 15.5");
		Assert.Equal(20, Find<AutoQualityConfig>().FramesPerSec);
		// A sustained 20 frames per second lowers quality from 3 to 2.
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Host.Run("fps 60 15");
		// 60 frames per second does not raise it again; only the 150 run below brings back level
		// 3, so lowering and raising use different rates.
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		string log = Host.Run("fps 150 15");
		Assert.Contains("[quality] level 3 (Good)", log);
		Assert.Equal(3, QualitySettings.GetQualityLevel());
	}
}
