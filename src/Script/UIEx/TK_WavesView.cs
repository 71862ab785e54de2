/*
 * Shows an explosion by reusing one of a fixed set of flipbook animations at a random offset.
 */
using UnityEngine;
using UnityEngine.UI;
public class TK_WavesView : MonoBehaviour
{
    [SerializeField]
    private RawImageAnimation[] rawImageAnimations;
    /// <summary>
    /// 爆炸显示
    /// </summary>
    public void Show()
    {
        RawImageAnimation rawImageAnim = GetUsableRawImageAnimation();
        // Integer Random.Range excludes its maximum, so the offsets run from -200 to 199.
        rawImageAnim.rectrans.anchoredPosition = new Vector2(Random.Range(-200, 200), Random.Range(-200, 200));
        rawImageAnim.Play();
    }

    /// <summary>
    /// Returns the first idle animation; if all are playing, it returns the one furthest along
    /// (highest frame index, earliest on ties). Needs at least one element.
    /// </summary>
    private RawImageAnimation GetUsableRawImageAnimation()
    {
        RawImageAnimation found = rawImageAnimations[0];
        for (int i = 0; i < rawImageAnimations.Length; i++)
        {
            if (!rawImageAnimations[i].Playing)
            {
                return rawImageAnimations[i];
            }
            if (rawImageAnimations[i].CurrTextureIndex > found.CurrTextureIndex)
            {
                found = rawImageAnimations[i];
            }
        }
        return found;
    }
}
