/*
 * Holds global game state and plays background music from musicSamples on this object's
 * AudioSource. PlayTrack fades the current clip out, then SetMusicClip swaps in the new clip and
 * ramps the pitch from 0.3 up to 1. Track values are indexes into musicSamples, so INGAME and WIN
 * need clips at indexes 0 and 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public GameMode gameMode = GameMode.INIT;
    public bool debugView = false;
    public UIController uiControllerScr;
    public GameObject inGameMenuRef;
    public Levels levelsScr;
    public Button debugToggleScr;

    /// <summary>
    /// currentMusicClip starts at 0, the INGAME index, so a first request for INGAME returns at
    /// once without playing anything.
    /// </summary>
    private int currentMusicClip;
    public AudioClip[] musicSamples;
    private AudioSource audioSource;

    public bool seenKeyboardHint = false;
    public bool aGameHasStarted = false;
    public float fadeoutmusicTime = 1f;
    
    public enum GameMode { INIT, MENU, MENU_UNLOCK, CREDITS, GAME, LEVELS, SOLVED, SOLVED_LEVELS, CONGRATS, UNKNOWN };
    public enum MusicTrack { NONE = -1, INGAME, WIN };

    void Awake()
    {
        inGameMenuRef.SetActive(true);
        audioSource = gameObject.GetComponent<AudioSource>();
    }

    public void ResetGlobalProgress()
    {
        seenKeyboardHint = false;
        aGameHasStarted = false;
    }

    public void ToggleDebugView()
    {
        debugView = !debugView;
        debugToggleScr.gameObject.transform.GetChild(0).gameObject
                .GetComponent<Text>().text = debugView? "OFF" : "DEBUG";
        var level = levelsScr.GetCurrentLevel();
        // Unity's bool conversion skips the edge display when no current level exists or it has
        // been destroyed.
        if (level)
        {
            level.GetComponent<EdgeCollider2DViewer>().DisplayEdges(debugView);
        }
    }

    public void SetMusicClip(int clipIndex, float volume = 1f)
    {
        if (clipIndex == currentMusicClip)
        {
            return;
        }
        audioSource.clip = musicSamples[clipIndex];
        audioSource.volume = volume;
        audioSource.Play();
        // Pitch rises from 0.3 by 0.05 per frame, reaching about 1 after 15 frames.
        StartCoroutine(RampUpMusicPitch());
        currentMusicClip = clipIndex;
    }

    public void ReturnToRegularMusic()
    {
        PlayTrack(MusicTrack.INGAME);
    }

    public void PlayTrack(MusicTrack trackName)
    {
        if ((int)trackName == currentMusicClip)
        {
            return;
        }
        switch(trackName)
        {
            case MusicTrack.WIN:
                StartCoroutine(FadeOutMusic((int)MusicTrack.WIN, 0.4f));
                break;
            default:
                // Any track other than WIN, including NONE, fades back to INGAME at full volume.
                StartCoroutine(FadeOutMusic((int)MusicTrack.INGAME, 1));
                break;
        }
    }

    IEnumerator RampUpMusicPitch()
    {
        for (float p = 0.3f; p <= 1f; p += 0.05f)
        {
            audioSource.pitch = p;
            yield return null;
        }
    }

    IEnumerator FadeOutMusic(int nextClipIndex = -1, float nextVolume = 1f)
    {
        // The fade lasts 30 × fadeoutmusicTime frames. For example, volume 1 with a time of 1
        // gives steps of about 0.033 over 30 frames, which is one second only at 30 fps.
        float rate = audioSource.volume / (30*fadeoutmusicTime);
        for (float v = audioSource.volume; v >= 0f; v -= rate)
        {
            audioSource.volume = v;
            yield return null;
        }
        // The default of -1 fades the music out without starting another clip.
        if (nextClipIndex >= 0)
        {
            SetMusicClip(nextClipIndex, nextVolume);
        }
    }
}
