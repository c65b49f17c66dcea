/*
 * Plays a three-part pull-down animation by switching three objects on and off. At Start the intro
 * object stays active for the length of its animation clip, then the loop object replaces it.
 * ChangePullDownState cancels that pending switch and shows only the outro object. One second
 * later it instantiates the "ScrollableUpdatesDialog" resource prefab.
 */
using System;
using UnityEngine;
using System.Collections;

public class PullDownMenuController : MonoBehaviour
{

    public GameObject animIn;
    public GameObject animLoop;
    public GameObject animOut;
	
	// Use this for initialization
	void Start ()
	{
        // If there is no intro clip, the loop object is never activated by this component.
        if (animIn != null && animIn.animation != null && animIn.animation.clip != null)
            StartCoroutine(DelayPlayLoop(animIn.animation.clip.length));	
	}
	
	
    private void ChangePullDownState()
    {
        // Stopping coroutines first keeps a pending loop switch from re-enabling animLoop after
        // the outro has started.
        StopAllCoroutines();
        animIn.SetActive(false);
        animLoop.SetActive(false);
        animOut.SetActive(true);
        float delay = 1f;
        StartCoroutine(DelayAndShowDialog(delay));
    }

    private IEnumerator DelayAndShowDialog(float delay)
    {

        yield return new WaitForSeconds(delay);
        UnityEngine.Object prefab = Resources.Load("ScrollableUpdatesDialog");
        GameObject scrollableUpdatesDialog = Instantiate(prefab) as GameObject;
       

    }
    private IEnumerator DelayPlayLoop(float delay)
    {
        yield return new WaitForSeconds(delay);
		
        animIn.SetActive(false);
        animLoop.SetActive(true);

    }


}
