/*
 * Plays one-shot sound effects through a single AudioSource, called from static methods so any
 * script can trigger a sound without holding a reference. Awake stores the component instance and
 * its AudioSource in static fields. Each Play method pairs one inspector-assigned clip with its
 * own volume. Awake must have run before the first Play call, and if several instances exist, the
 * last one to wake is the one used.
 */
using UnityEngine;

public class AudioClipPlayer : MonoBehaviour
{
    [SerializeField]
    private AudioClip itsStartClip;
    [SerializeField]
    private float itsStartVolume;
    [SerializeField]
    private AudioClip itsMoveClip;
    [SerializeField]
    private float itsMoveVolume;
    [SerializeField]
    private AudioClip itsBooClip;
    [SerializeField]
    private float itsBooVolume;
    [SerializeField]
    private AudioClip itsDeadendClip;
    [SerializeField]
    private float itsDeadendVolume;
    [SerializeField]
    private AudioClip itsClearClip;
    [SerializeField]
    private float itsClearVolume;
    [SerializeField]
    private AudioClip itsFailClip;
    [SerializeField]
    private float itsFailVolume;

    /// <summary>
    /// This is static so the static Play methods can reach the inspector fields of the live
    /// instance.
    /// </summary>
    private static AudioClipPlayer itsPlayerInstance;
    private static AudioSource itsAudio;

    void Awake()
    {
        itsPlayerInstance = this;
        itsAudio = GetComponent<AudioSource>();
    }

    public static void PlayStart()
    {
        itsAudio.PlayOneShot(itsPlayerInstance.itsStartClip, itsPlayerInstance.itsStartVolume);
    }

    public static void PlayMove()
    {
        itsAudio.PlayOneShot(itsPlayerInstance.itsMoveClip, itsPlayerInstance.itsMoveVolume);
    }
    public static void PlayBoo()
    {
        itsAudio.PlayOneShot(itsPlayerInstance.itsBooClip, itsPlayerInstance.itsBooVolume);
    }

    public static void PlayDeadend()
    {
        itsAudio.PlayOneShot(itsPlayerInstance.itsDeadendClip, itsPlayerInstance.itsDeadendVolume);
    }

    public static void PlayClear()
    {
        itsAudio.PlayOneShot(itsPlayerInstance.itsClearClip, itsPlayerInstance.itsClearVolume);
    }

    public static void PlayFail()
    {
        itsAudio.PlayOneShot(itsPlayerInstance.itsFailClip, itsPlayerInstance.itsFailVolume);
    }
}
