/*
 * Plays background music. ManualStart picks a random index, plays tracks_intros at that index, and
 * starts StartTrack, which waits for the intro's length and then loops the clip in tracks at the
 * same index. The index is drawn from tracks.Length, so the two arrays are paired by index and
 * tracks_intros needs at least as many entries. FadeIn and FadeOut step an AudioSource volume and
 * a ComSoundStats loudness together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SysMusic : GameSystem
{

    //Global Variables
    public float fadeSpeed;
    public AudioSource musicSource;
    private int currentTrack;
    public AudioClip[] tracks = new AudioClip[2];
    public AudioClip[] tracks_intros = new AudioClip[2];


    //Public methods
    public override void InitSystem(Game game)
    {
        base.InitSystem(game);
        this.Game.EventManager.RegisterListener(CEventType.ManualStart, ManualStart);
    }

    private void ManualStart(CEvent e)
    {
        //Select random song
        currentTrack = Random.Range(0, tracks.Length);

        // The same AudioSource plays the intro and then the loop.
        musicSource.clip = tracks_intros[currentTrack];
        musicSource.Play();
        

        StartCoroutine(StartTrack(tracks[currentTrack], tracks_intros[currentTrack].length));
    }

    IEnumerator StartTrack(AudioClip loop, float introLength)
    {
        // Waits the intro's length in seconds before switching clips.
        yield return new WaitForSeconds(introLength);

        musicSource.clip = loop;
        musicSource.loop = true;
        musicSource.Play();
    }

    public override void UpdateSystem(float dt)
    {
    }

    public void ChangeSound()
    {
    }
    //Fade In
    private void FadeIn(GameObject addedLine, ComSoundStats stats)
    {
        AudioSource tempSource = addedLine.GetComponent<AudioSource>();
        // One fade step adds fadeSpeed/127 to volume and fadeSpeed to loudness. With fadeSpeed 2,
        // volume rises by about 0.0157 and loudness by 2, so loudness follows volume on a 0–127
        // scale.
        tempSource.volume += 1f / 127 * fadeSpeed;
        stats.loudness += 1 * fadeSpeed;
    }
    //Fade Out
    private void FadeOut(GameObject addedLine, ComSoundStats stats)
    {
        AudioSource tempSource = addedLine.GetComponent<AudioSource>();
        tempSource.volume -= 1f / 127 * fadeSpeed;
        stats.loudness -= 1 * fadeSpeed;
    }
}
