/*
 * Builds a playable word out of letter tile prefabs and handles how it reacts to being dragged.
 * RebuildLetterTiles lays the tiles out in a centred row, sizes the box collider and moves the
 * camera padding objects around them, so it must run after wordString and wordOrientation are set.
 * StartDragging records the press time, and StopDragging compares the release against it. A short
 * press rotates a word that is alone in its tree, or breaks the word off a larger tree. Pick-up
 * and put-down animations play only while the word is alone in its tree and not rotating.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[AddComponentMenu("Scripts/Components/Words/WordComponent")]
public class WordComponent : BaseMonoBehaviour
{
    public SceneWordTreeDataManagerComponent sceneWordTreeDataManagerComponent { get; set; }

    /// <summary>
    /// Value of wordColorIndexInTheme for a word whose colour is not taken from a theme; it is also
    /// that field's default.
    /// </summary>
    public const int COLOR_NOT_IN_THEME = -1;

    public const string WORD_TAG = "Words";

    public enum WordOrientation
    {
        HORIZONTAL,
        VERTICAL
    }

    [RequiredOrLinkedComponent(false)]
    public LetterContainerComponent linkedLetterContainer;

    [RequiredOrLinkedComponent(false)]
    public RotateWordComponent linkedRotateWordComponent;

    [RequiredOrLinkedComponent(false)]
    public tk2dUIItem linkedUiItem;

    [RequiredOrLinkedComponent(false)]
    public AudioSource linkedAudioSource;

    [RequiredOrLinkedComponent(false)]
    public WordCameraPaddingColliderContainerComponent linkedWordCameraPaddingColliderContainerComponent;

    public GameObject linkedShadowContainer;

    /// <summary>
    /// Tree this word currently belongs to. UpdateLinkageToNewTree keeps it in step with the
    /// transform parent, and the drag, particle and tap logic all reach the tree through it.
    /// </summary>
    public WordTreeComponent linkedWordTree;

    [RequiredOrLinkedComponent(false)]
    public WordCollidingCheckComponent linkedWordCollidingCheckComponent;

    [RequiredOrLinkedComponent(false)]
    public WordParticleEffectComponent linkedWordParticleEffectComponent;

    public string wordString;

    public WordOrientation wordOrientation;

    [RequiresLinkToGameObject]
    public GameObject letterTilePrefab;

    public AnimationClip pickUpWordAnimationHorizontal;

    public AnimationClip putDownWordAnimationHorizontal;

    public AnimationClip pickUpWordAnimationVertical;

    public AnimationClip putDownWordAnimationVertical;

    public int wordColorIndexInTheme = COLOR_NOT_IN_THEME;

    public Color textColor = Color.white;

    public Color wordColor = Color.white;

    /// <summary>
    /// Captured from wordColor in Start, RebuildLetterTiles and UpdateToNewWordPrefab, and returned
    /// by GetStartingBackgroundColor.
    /// </summary>
    protected Color startingWordBackgroundColor;

    /// <summary>
    /// Time.time of the last StartDragging. StopDragging subtracts it to tell a tap from a drag,
    /// and a tap sets it back to 0.
    /// </summary>
    protected float lastClickTime; 

	/// <summary>
	/// Seconds. A press released sooner than this counts as a tap: down at 10.00 and up at 10.10
	/// gives 0.10, which is under 0.15, so it is a tap.
	/// </summary>
	protected float rotateMinTapSpeedThreshold = 0.15f;

    /// <summary>
    /// Added once to both the width and the height of the box collider size in RebuildLetterTiles.
    /// </summary>
    public float collisionPadding = 1.5f;

    /// <summary>
    /// Used as the collider's z size, so the collider's depth does not come from the flat letter
    /// sprite.
    /// </summary>
    public float collisionZDepth = 40f;


    protected void Start()
    {
        startingWordBackgroundColor = wordColor;
    }

    /// <summary>
    /// Replaces this word with a fresh instance of the "Word" resource. The copy carries the same
    /// string, orientation, colours, tag, parent and position, and its tiles are rebuilt. This
    /// object is then destroyed at once, so callers must switch to the returned object.
    /// </summary>
    public GameObject UpdateToNewWordPrefab()
    {
        UnityEngine.Object wordPrefab = Resources.Load("Word");
        GameObject newWord = Instantiate(wordPrefab) as GameObject;
        WordComponent newWordComponent = newWord.GetComponent<WordComponent>();

        newWordComponent.wordColor = wordColor;

        newWord.transform.position = transform.position;
        newWordComponent.wordString = wordString;
        newWord.tag = gameObject.tag;
        newWord.transform.parent = transform.parent;
        newWordComponent.wordOrientation = wordOrientation;

        newWordComponent.wordColorIndexInTheme = wordColorIndexInTheme;
        newWordComponent.startingWordBackgroundColor = wordColor;

        // Rebuild only after every field is copied, because the layout reads wordString and
        // wordOrientation.
        newWordComponent.RebuildLetterTiles();

        DestroyImmediate(gameObject);
        return newWord;
    }

    public override string ToString()
    {
        return "'" + wordString + "'";
    }

    public Color GetStartingBackgroundColor()
    {
        return startingWordBackgroundColor;
    }

    /// <summary>
    /// Destroys the old tiles and shadows, then creates one tile per character of wordString and
    /// positions them. It finishes by sizing the collider, placing the padding objects, rebuilding
    /// the container's letter lists and recolouring the particles to the tree colour. Because it
    /// reads linkedWordTree, the word must already be linked to a tree.
    /// </summary>
    public void RebuildLetterTiles()
    {
        // Each pass destroys child 0. DestroyImmediate removes it at once, so the next child moves
        // to index 0 and the count-based loop clears every child.
        for (int i = linkedLetterContainer.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(linkedLetterContainer.transform.GetChild(0).gameObject);
        }

        for (int i = linkedShadowContainer.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(linkedShadowContainer.transform.GetChild(0).gameObject);
        }

        Vector3 wordSize = new Vector3(0, 0, 0);
        float letterWidth = 0;

        bool buildSize = false;

        // For a vertical word, the whole word turns -90 and the tiles stay unrotated. For a
        // horizontal word, the word stays at 0 while each tile turns +90 and its text mesh turns
        // -90 inside it, so the text's net rotation relative to the word is 0.
        Vector3 childAmountToRotateForVertical = new Vector3(0, 0, 0);
        Vector3 childAmountToRotateForFlagged = new Vector3(0, 0, 0);

        if (wordOrientation == WordOrientation.VERTICAL)
        {
            Vector3 vecWordOrientation = new Vector3(0, 0, -90);
            transform.localRotation = Quaternion.Euler(vecWordOrientation);
        }
        else
        {
            childAmountToRotateForVertical = new Vector3(0, 0, 90);
            childAmountToRotateForFlagged = new Vector3(0, 0, -90);
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }

        float paddingAmount = linkedWordCameraPaddingColliderContainerComponent.paddingAmount;

        for (int letterIndex = 0; letterIndex < wordString.Length; ++letterIndex)
        {
            GameObject letter = Instantiate(letterTilePrefab) as GameObject;
            letter.transform.localRotation = Quaternion.Euler(childAmountToRotateForVertical);

            LetterComponent letterComponent = letter.GetComponent<LetterComponent>();

            letterComponent.letterTextMesh.transform.localRotation = Quaternion.Euler(childAmountToRotateForFlagged);

            letterComponent.letterCharacter = wordString[letterIndex].ToString();
            letterComponent.linkedWordComponent = this;
            letterComponent.UpdateTextMesh();

            letter.transform.parent = linkedLetterContainer.transform;
            // The tile was just reparented under the letter container, so the word's UI item
            // refreshes its parent link.
            letterComponent.linkedWordComponent.linkedUiItem.UpdateParent();

            // Size is measured once, from the first tile's backing sprite, so every tile is taken
            // to share that size. Example: a 2-unit sprite at scale 1 in a 3-letter word gives
            // letterWidth 2 and a collider width of 2 × 3 + 1.5 = 7.5.
            if (buildSize == false)
            {
                tk2dSprite linkedBorderSprite = letterComponent.letterSpriteBacking;
                wordSize = linkedBorderSprite.GetBounds().size;
                wordSize.x *= linkedBorderSprite.transform.localScale.x;
                wordSize.y *= linkedBorderSprite.transform.localScale.y;

                letterWidth = wordSize.x;

                wordSize.x *= wordString.Length;

                wordSize.x += collisionPadding;
                wordSize.y += collisionPadding;

                wordSize.z = collisionZDepth;

                buildSize = true;
            }

            // Shifts the row so its centre sits at the word's origin. Example: letterWidth 2 and 3
            // letters give adjustXAmount 3 - 1 = 2, so the tiles land at x = -2, 0 and 2.
            float adjustXAmount = ((letterWidth * wordString.Length) / 2) - (letterWidth / 2);
            Vector3 letterPosition = new Vector3(0, 0, 0);
            letterPosition.x = letterWidth * letterIndex - adjustXAmount;
            letter.transform.localPosition = letterPosition;

            // The first tile gets the leading end cap and the left padding object; the last tile
            // gets the trailing cap and the right padding object. Each padding object sits
            // paddingAmount beyond its tile's centre. In a one-letter word index 0 is both first
            // and last, but only the first branch runs, so the right padding object is not moved.
            if (letterIndex == 0 || letterIndex == wordString.Length - 1)
            {
                letterComponent.SetEndCapImage(letterIndex == 0);

                if (letterIndex == 0)
                {
                    Vector3 localPositionOfLeftPaddingObjectContainer = new Vector3(letterPosition.x - paddingAmount, 0, 0);
                    linkedWordCameraPaddingColliderContainerComponent.LeftPaddingObject.transform.localPosition = localPositionOfLeftPaddingObjectContainer;
                }
                else
                {
                    Vector3 localPositionOfRightPaddingObjectContainer = new Vector3(letterPosition.x + paddingAmount, 0, 0);
                    linkedWordCameraPaddingColliderContainerComponent.RightPaddingObject.transform.localPosition = localPositionOfRightPaddingObjectContainer;
                }
            }

            // The shadow backing leaves the tile for the shadow container, which is why that
            // container is cleared separately at the top.
            letterComponent.letterShadowBacking.gameObject.transform.parent = linkedShadowContainer.transform;
        }

        // Top and bottom padding sit on the word's centre line and are offset only in y.
        Vector3 topPaddingLocation = new Vector3(0, paddingAmount, 0);
        linkedWordCameraPaddingColliderContainerComponent.TopPaddingObject.transform.localPosition = topPaddingLocation;

        Vector3 bottomPaddingLocation = new Vector3(0, -paddingAmount, 0);
        linkedWordCameraPaddingColliderContainerComponent.BottomPaddingObject.transform.localPosition = bottomPaddingLocation;

        // The cast requires the word's collider to be a BoxCollider; any other collider type
        // throws here.
        BoxCollider box = (BoxCollider) transform.gameObject.collider;

        box.size = wordSize;

        gameObject.name = "Word-" + wordString;

        startingWordBackgroundColor = wordColor;

        linkedLetterContainer.RebuildLetterLists();

        linkedWordParticleEffectComponent.GrabParticleSystems();
        linkedWordParticleEffectComponent.ColorParticleSystems(linkedWordTree.linkedWordTreeRecolorComponent.TreeColor);
    }

    public bool IsWordInBounds()
    {
        return linkedLetterContainer.AreLettersInBounds();
    }

    public List<LetterComponent> GetLetterTileComponents()
    {
        return linkedLetterContainer.GetAllLetterComponents();
    }

    public bool IsBeingDragged()
    {
        bool isDragging = linkedWordTree.IsBeingDragged;
        return isDragging;
    }

    public void EnableAllLetterCollisions(bool bEnable)
    {
        linkedLetterContainer.EnableAllLetterCollisions(bEnable);
    }

    /// <summary>
    /// Stops all clips and samples the pick-up clip at time 0, so the word shows that clip's
    /// first-frame pose before it rotates.
    /// </summary>
    public void ResetPickUpWordAnimation()
    {
        animation.Stop();
        animation[GetCorrectPickUpAnimationString()].time = 0;
        animation.Sample();
    }

    public float GetAmountOutsideBounds(Camera camera)
    {
        return linkedWordCameraPaddingColliderContainerComponent.GetAmountOutsideBounds(camera);
    }

    public float GetAmountInsideBounds(Camera camera)
    {
        return linkedWordCameraPaddingColliderContainerComponent.GetAmountInsideBounds(camera);
    }

    /// <summary>
    /// Only a word alone in its tree plays the pick-up animation, and only when it is not rotating.
    /// Particles are switched on in the tree's colour in every case.
    /// </summary>
    public void StartDragging()
    {
        if (linkedWordTree.GetNumberOfWordsInTree() == 1 && linkedRotateWordComponent.WordIsRotating == false)
        {
            PlayPickUpAnimation();
        }

        lastClickTime = Time.time;
        linkedWordParticleEffectComponent.EnableEmmisions(true, linkedWordTree.linkedWordTreeRecolorComponent.TreeColor);
    }

    public void StopDragging()
    {
        linkedWordParticleEffectComponent.EnableEmmisions(false, linkedWordTree.linkedWordTreeRecolorComponent.TreeColor);

		float currentClickTime = Time.time;
		float timeBetweenClicks = currentClickTime - lastClickTime;

		// Tap case: a word alone in its tree rotates, and a word in a larger tree breaks off
		// instead.
		if (timeBetweenClicks < rotateMinTapSpeedThreshold && linkedRotateWordComponent.WordIsRotating == false)
		{
			if (linkedWordTree.GetNumberOfWordsInTree() == 1)
			{
				ResetPickUpWordAnimation ();
				linkedRotateWordComponent.OnRotateWord();
			}
			else
			{
				// We need to release the tk2duicomponent in the tree before we detatch,
				// or it will think we're still dragging it long after we fire off the uititem release event
				if (linkedWordTree.linkedUiItem.enabled == true)
				{
					linkedWordTree.linkedUiItem.Release();
				}

				linkedWordTree.DetachTreeFromTree(this);
			}

			// With the stored time at 0, the next release cannot count as a tap unless
			// StartDragging runs again first.
			lastClickTime = 0;
		}

        // Re-read after the tap branch, which may have changed the tree size or started a
        // rotation, so the put-down animation is skipped for a word that has just begun rotating.
        if (linkedWordTree.GetNumberOfWordsInTree() == 1 && linkedRotateWordComponent.WordIsRotating == false)
        {
            PlayPutDownAnimation();
        }

    }

    /// <summary>
    /// Moves the word under the new tree's transform and refreshes the UI item so its parent
    /// reference follows. The grid calls this whenever words join a tree.
    /// </summary>
    public void UpdateLinkageToNewTree(WordTreeComponent newWordTree)
    {
        linkedWordTree = newWordTree;
        transform.parent = newWordTree.transform;

        linkedUiItem.UpdateParent();
    }

    public void DisableAllColliders()
    {
        collider.enabled = false;
        linkedLetterContainer.DisableAllBoxColliders();
    }

    public string GetCorrectPickUpAnimationString()
    {
        if (wordOrientation == WordOrientation.VERTICAL)
        {
            return pickUpWordAnimationVertical.name;
        }
        else
        {
            return pickUpWordAnimationHorizontal.name;
        }
    }

    public void PlayPickUpAnimation()
    {
		animation.Play (GetCorrectPickUpAnimationString ());
    }

    public void PlayPutDownAnimation()
    {
        string animationString;

        if (wordOrientation == WordOrientation.VERTICAL)
        {
            animationString = putDownWordAnimationVertical.name;
        }
        else
        {
            animationString = putDownWordAnimationHorizontal.name;
        }

        animation.Play(animationString);
    }
}
