/*
 * Plays a sound effect chosen by index from its clip array, reached through the static reference
 * that Awake sets.
 */
using UnityEngine;

/// <summary>
/// 音效播放
/// </summary>
public class AudioPlayController : MonoBehaviour
{
    public static AudioPlayController audioManager;

    [SerializeField]
    private AudioClip[] audioClips;

    private AudioSource audioSource;

    private void Awake()
    {
        audioManager = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayAudio(int index)
    {
        // index must lie within audioClips.
        audioSource.PlayOneShot(audioClips[index]);
    }
}
