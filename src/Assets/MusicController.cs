/*
 * Crossfades between a spirit loop and a golem loop. The transition methods record the wanted
 * state even while muted, so toggleOnOff can restart the right track when sound returns. StartFade
 * coroutines ramp the volume linearly and stop a source that ends at zero.
 */
using UnityEngine;
using System.Collections;

public class MusicController : MonoBehaviour
{
    public AudioSource GolemLoop;
    public AudioSource SpiritLoop;

    public float GolemToSpiritFade;
    public float SpiritToGolemFade;

    /// <summary>
    /// Holds "none", "spirit" or "golem"; while it is still "none", unmuting starts no track.
    /// </summary>
    private string State = "none";
    bool Mute;

    // Start is called before the first frame update
    void Start()
    {
    }

    public static IEnumerator StartFade(AudioSource audioSource, float duration, float targetVolume)
    {
        float currentTime = 0;
        float start = audioSource.volume;

        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(start, targetVolume, currentTime / duration);
            yield return null;
        }

        // Lerp clamps t, so the last step lands exactly on the target: currentTime 1.02 over
        // duration 1 gives t = 1. Stopping the faded loop turns isPlaying false for later
        // transitions.
        if (audioSource.volume == 0)
            audioSource.Stop();

        yield break;
    }

    public void transitionToSpirit()
    {
        State = "spirit";

        if (Mute) {
            return;
        }

        if (SpiritLoop.isPlaying)
            return;

        // Only while the golem loop still sounds does the spirit loop start silent and fade in;
        // otherwise it plays at its current volume.
        if (GolemLoop.isPlaying)
        {
            SpiritLoop.volume = 0;
            StartCoroutine(StartFade(GolemLoop, GolemToSpiritFade, 0));
            StartCoroutine(StartFade(SpiritLoop, GolemToSpiritFade, 1));
        }

        SpiritLoop.loop = true;
        SpiritLoop.Play();
    }
    public void transitionToGolem()
    {
        State = "golem";

        if (Mute) {
            return;
        }

        if (GolemLoop.isPlaying)
            return;

        if (SpiritLoop.isPlaying)
        {
            GolemLoop.volume = 0;
            StartCoroutine(StartFade(SpiritLoop, SpiritToGolemFade, 0));
            StartCoroutine(StartFade(GolemLoop, SpiritToGolemFade, 1));
        }

        GolemLoop.loop = true;
        GolemLoop.Play();
    }

    public void toggleOnOff()
    {
        Mute = !Mute;

        if (Mute) {
            GolemLoop.Stop();
            SpiritLoop.Stop();
            return;
        }

        // A loop faded out before muting comes back at full volume.
        GolemLoop.volume = SpiritLoop.volume = 1;

        if (State == "golem") {
            transitionToGolem();
        } else if (State == "spirit") {
            transitionToSpirit();
        }
    }
}
