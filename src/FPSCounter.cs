/*
 * Measures frame rate in a coroutine started by Start, which loops forever. Each pass counts
 * frames across a wait of Frequency seconds, stores the rounded rate in FramesPerSec and calls
 * OnUpdate, which raises the Update event. Subclasses may set Frequency before calling base.Start
 * and override OnUpdate to react.
 */
using System;
using UnityEngine;
using System.Collections;

public class FPSEventArgs : EventArgs
{
    public FPSEventArgs(FPSCounter instance)
    {
        FPSCounter = instance;
    }

    public FPSCounter FPSCounter { get; private set; }
}

public class FPSCounter : MonoBehaviour
{
    private float frequency = 0.5f;
    public int FramesPerSec { get; protected set; }

    public event EventHandler<FPSEventArgs> Update;

    public virtual void Start()
    {
        StartCoroutine(FPS());
    }

    private IEnumerator FPS()
    {
        // Infinite loop executed every "frequency" seconds.
        while (true)
        {
            // Capture frame-per-second
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(Frequency);
            // Elapsed time is measured in real time, so the result is frames per real second; 450
            // frames over 15 seconds gives 30.
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);

            OnUpdate();
        }
    }

    protected virtual void OnUpdate()
    {
        if (Update != null)
        {
            Update(this, new FPSEventArgs(this));
        }
    }

    public float Frequency
    {
        get { return frequency; }
        protected set { frequency = value; }
    }
}
