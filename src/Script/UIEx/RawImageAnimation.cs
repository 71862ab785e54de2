/*
 * Plays a flipbook on a RawImage. Play shows the image and restarts at frame 0, and Update swaps
 * in the next texture every 1/rate seconds. At the end of the array it either wraps to frame 0 or,
 * without looping, stops and hides the image. Playing and CurrTextureIndex expose its progress so
 * TK_WavesView can pick an animation to reuse.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class RawImageAnimation : MonoBehaviour
{

    [Tooltip("速率（次/秒）")]
    [SerializeField]
    private float rate = 30;

    [SerializeField]
    private Texture[] textures;

    [SerializeField]
    private bool isLoop;

    private RawImage rawImage;

    private int currTextureIndex;

    public bool Playing
    {
        get { return isAllowPlay; }
    }

    public int CurrTextureIndex
    {
        get { return currTextureIndex; }
    }

    private float nextChangeTime;
    private float changeIntervalTime;

    private bool isAllowPlay;
    public RectTransform rectrans;
    private void Awake()
    {
        rawImage = GetComponent<RawImage>();
        rectrans = GetComponent<RectTransform>();
        // Computed once, so later changes to rate have no effect; rate 30 gives about 0.033 s per
        // frame.
        changeIntervalTime = 1 / rate;
    }

    // Update is called once per frame
    void Update()
    {
        if (isAllowPlay && Time.time > nextChangeTime)
        {
            // Shows the current frame, then advances; the index returns to 0 after the last frame
            // in both looping and non-looping mode.
            rawImage.texture = textures[currTextureIndex];
            currTextureIndex++;
            if (currTextureIndex >= textures.Length)
            {
                //finish
                if (!isLoop)
                {
                    isAllowPlay = false;
                    rawImage.enabled = false;
                }
                currTextureIndex = 0;
            }

            nextChangeTime = Time.time + changeIntervalTime;
        }
    }

    /// <summary>
    /// nextChangeTime is not reset here, so the first frame appears on the next Update after the
    /// old deadline.
    /// </summary>
    public void Play()
    {
        isAllowPlay = true;
        rawImage.enabled = true;
        currTextureIndex = 0;
    }

    public void Stop()
    {
        isAllowPlay = false;
        rawImage.enabled = false;
    }
}
