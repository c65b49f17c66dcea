/*
 * Colours the letters of every word in a linked word tree. A background colour is either set at
 * once or faded over timeToAnimateToOtherColor seconds along animationCurve in a coroutine. Text
 * colour is applied immediately, and a single-word tree can be reset to its word's starting
 * background. currentBackgroundColor tracks the last colour applied, and TreeColor reports it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WordTreeRecolorComponent : MonoBehaviour
{
    public WordTreeComponent linkedWordTreeComponent;

    /// <summary>
    /// The setter discards its value; colours change only through the methods below.
    /// </summary>
    public Color TreeColor { get { return currentBackgroundColor; } private set {}	}

    public float timeToAnimateToOtherColor = .75f;

    public AnimationCurve animationCurve = AnimationCurve.Linear(0, 0, 1, 1);

    protected Color goalBackgroundColor;

    protected float timeAnimationStarted;

    public Color debugTreeColor;


    protected Color currentBackgroundColor;

    protected Color currentTextColor;

    protected Color previousFrameBackgroundColor;

    protected Color previousFrameTextColor;

    public void InitWordTreeRecolorComponent(Color startingBackgroundColor, Color startingTextColor)
    {
        currentBackgroundColor = startingBackgroundColor;
        previousFrameBackgroundColor = startingBackgroundColor;
        currentTextColor = startingTextColor;
        previousFrameTextColor = startingTextColor;

        // Only the background is pushed to the letters here; the text colour is stored until
        // UpdateTextColor applies it.
        ImmediateUpdateBackgroundColor(startingBackgroundColor);
    }

    protected void Update()
    {
        debugTreeColor = currentBackgroundColor;
    }

    public void AnimateUpdateBackgroundColor(Color newColor)
    {
        // The coroutine reads the current colour as its start before the new one is stored.
        StartCoroutine(AnimateToNewColor(newColor));
        currentBackgroundColor = newColor;
    }

    public void ImmediateUpdateBackgroundColor(Color newColor, List<WordComponent> wordsToUpdate = null)
    {
        currentBackgroundColor = newColor;
        previousFrameBackgroundColor = newColor;

        if (wordsToUpdate == null)
        {
            // Without a list, all words currently in the tree are recoloured.
            wordsToUpdate = linkedWordTreeComponent.GetAllWordsInTree();
        }

        for (int i = 0; i < wordsToUpdate.Count; ++i)
        {
            wordsToUpdate[i].linkedLetterContainer.SetAllLettersBackgroundColor(newColor);
        }
    }

    protected IEnumerator AnimateToNewColor(Color goalColor)
    {
        float t = 0;
        Color initialColor = currentBackgroundColor;

        // Works on a copy, so words added or removed during the fade don't change which letters it
        // updates.
        List<WordComponent> wordsToUpdatee = new List<WordComponent>(linkedWordTreeComponent.GetAllWordsInTree());

        while (t < timeToAnimateToOtherColor)
        {
            // The curve maps the elapsed fraction to a blend amount; at 60 frames per second a
            // 0.75-second fade takes about 45 steps.
            Color thisFrameBackgronudColor = Color.Lerp(initialColor, goalColor, animationCurve.Evaluate(t / timeToAnimateToOtherColor));

            ImmediateUpdateBackgroundColor(thisFrameBackgronudColor, wordsToUpdatee);


            t += Time.deltaTime;
            yield return null;
        }

        // The loop can stop short of the goal, so the goal colour is applied exactly once the loop
        // ends. Each step also overwrites currentBackgroundColor, so TreeColor follows the fade.
        ImmediateUpdateBackgroundColor(goalColor, wordsToUpdatee);
    }

    public void RevertBackgroundColor()
    {
        //we can only use this method on trees holding a single word
        List<WordComponent> wordsInTree = linkedWordTreeComponent.GetAllWordsInTree();

        // Trees with any other word count are left unchanged.
        if (wordsInTree.Count == 1)
        {
            WordComponent word = wordsInTree[0];
            word.linkedLetterContainer.SetAllLettersBackgroundColor(word.GetStartingBackgroundColor());

            currentBackgroundColor = word.GetStartingBackgroundColor();
        }
    }

    public void UpdateTextColor(Color newColor)
    {
        currentTextColor = newColor;
        previousFrameTextColor = newColor;

        List<WordComponent> wordsInTree = linkedWordTreeComponent.GetAllWordsInTree();

        for (int i = 0; i < wordsInTree.Count; ++i)
        {
            wordsInTree[i].linkedLetterContainer.SetAllLettersTextColor(newColor);
        }
    }
}
