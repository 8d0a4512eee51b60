/*
 * Music singleton that persists across scenes: the first instance survives scene loads, later
 * copies destroy themselves, and others reach it through MP. It restores the saved mute setting
 * and starts playback if it isn't already playing. It offers coroutine fades between NormalVolume
 * and a lowered target, a random pitch wobble for level endings, and mixer snapshot switches.
 * Muting is saved with PlayerPrefsX and also applied to the victory music through
 * AudioController.AC, which must exist when MuteMusic runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class MusicPlayer : MonoBehaviour {

    //variables
    private static MusicPlayer mp = null;
    private AudioSource MusicSource;
    private float PitchShiftCurrentAmount = 1f;
    private float PitchShiftSpeed = 10f;
    private float PitchShiftMin = 0.8f;
    private float PitchShiftMax = 1.1f;
    /// <summary>
    /// NormalVolume is the source volume at Awake, and LoweredVolumeGoal becomes 80% of it; for
    /// example, 0.5 gives 0.4.
    /// </summary>
    private float NormalVolume, LoweredVolumeGoal = 0.8f, VolumeTransitionSpeed = 0.025f;
    private bool MusicIsMuted = false, PitchShiftEnabled = false, PitchShiftReturnToNormal = false;
    private AudioMixer MusicMixer;
    public AudioMixerSnapshot NormalMusicSnapshot;
    public AudioMixerSnapshot HalloweenMusicSnapshot;
    public AudioMixerSnapshot SnapshotLowVol;
    
    //singleton stuff
    public static MusicPlayer MP{
        get{
            return mp;
        }
    }
    
    //common methods
    void Awake(){
        // A duplicate, such as one created when a scene reloads, destroys itself and returns
        // before touching any fields.
        if(mp!= null && mp!= this) {
            Destroy(this.gameObject);
            return;
        }else{
            mp = this;
        }
        DontDestroyOnLoad(this.gameObject);

        MusicSource = GetComponent<AudioSource>();
        MusicMixer = MusicSource.outputAudioMixerGroup.audioMixer;
        NormalVolume = MusicSource.volume;
        LoweredVolumeGoal *= NormalVolume;
    }
    void Start () {
        // The first run saves "unmuted" before applying it.
        if (!PlayerPrefs.HasKey("MusicMuted"))
        {
            PlayerPrefsX.SetBool("MusicMuted", false);
            MuteMusic(false);
        }else
        {
            MuteMusic(PlayerPrefsX.GetBool("MusicMuted"));
        }

        if (MusicIsMuted)
        {
            GetComponent<AudioSource>().mute = true;
        }else
        {
            GetComponent<AudioSource>().mute = false;
        }

        if(!GetComponent<AudioSource>().isPlaying) {
            GetComponent<AudioSource>().Play();
        }
    }
    void Update () {
        if(PitchShiftEnabled){
            // Each frame it goes up or down with a 50/50 chance, and at a bound the step reverses.
            // The pitch wanders around 0.8 to 1.1 in steps of 10 times deltaTime (about 0.17 at 60
            // fps) and can overshoot a bound by up to one step.
            if(Random.Range(0f,1f) < 0.5f){
                if(PitchShiftCurrentAmount < PitchShiftMax){
                    PitchShiftCurrentAmount += PitchShiftSpeed * Time.deltaTime;
                }else{
                    PitchShiftCurrentAmount -= PitchShiftSpeed * Time.deltaTime;
                }
                

            }else{
                if(PitchShiftCurrentAmount > PitchShiftMin){
                    PitchShiftCurrentAmount -= PitchShiftSpeed * Time.deltaTime;
                }else{
                    PitchShiftCurrentAmount += PitchShiftSpeed * Time.deltaTime;
                }
            }
            MusicSource.pitch = PitchShiftCurrentAmount;
        }
        else if(PitchShiftReturnToNormal){
            PitchShiftCurrentAmount = 1.0f;
            PitchShiftReturnToNormal = false;
            MusicSource.pitch = PitchShiftCurrentAmount;
        }
    }
    
    //custom methods
    public IEnumerator StartLoweringVolume(){
        // Steps 0.025 per frame, not per second, so the fade speed depends on frame rate; the
        // volume can end up to one step below the goal.
        while(MusicSource.volume > LoweredVolumeGoal){
            MusicSource.volume -= VolumeTransitionSpeed;

            yield return null;
        }
    }
    public IEnumerator StartNormalizingVolume(){
        while(MusicSource.volume < NormalVolume){
            // Below half of NormalVolume each frame adds two steps. Example: with a normal volume
            // of 0.5, starting from 0 it rises 0.05 per frame until it reaches 0.25, then 0.025
            // per frame, and it may end one step above 0.5.
            if(MusicSource.volume < NormalVolume/2f){
                MusicSource.volume += VolumeTransitionSpeed;
            }
            MusicSource.volume += VolumeTransitionSpeed;

            yield return null;
        }
        
        yield break;
    }
    public IEnumerator StartLoweringVolumeTOZERO(){
        // Steps at half speed; AudioSource volume can't go below 0, so the loop ends at 0.
        while(MusicSource.volume > 0){
            MusicSource.volume -= VolumeTransitionSpeed/2f;

            yield return null;
        }
    }
    public void LowerVolumeTOZERO(){
        MusicSource.volume = 0f;
    }
    public void LowerVolume(){
        StartCoroutine(StartLoweringVolume());
    }    
    public void NormalizeMusicMixer(){
        StartCoroutine(StartNormalizingVolume());
    }
    public void PitchShiftLevelEnding(){
        PitchShiftEnabled = true;
    }

    //mixer snapshot switch
    public void SwitchBetweenNormalAndHalloweenMusic(bool turnToHalloweenMusic){
        if(turnToHalloweenMusic){
            // The transition time is multiplied by timeScale; for example, at timeScale 0.5 it
            // lasts 0.025 s.
            HalloweenMusicSnapshot.TransitionTo(0.05f * Time.timeScale);
        }else{
            NormalMusicSnapshot.TransitionTo(0.05f * Time.timeScale);
        }
    }
    
    public void StartPitchShiftReturnToNormal(){
        PitchShiftEnabled = false;
        PitchShiftReturnToNormal = true;
    }
    public void DestroyMusicPlayer(){
        Destroy(gameObject);
    }

    /// <summary>
    /// Saves the preference on every call, even when the value doesn't change.
    /// </summary>
    public void MuteMusic(bool iWantItMuted)
    {
        GetComponent<AudioSource>().mute = iWantItMuted;
        MusicIsMuted = iWantItMuted;
        PlayerPrefsX.SetBool("MusicMuted", iWantItMuted);

        //Try to mute/unmute victory musics if they're playing
        if (iWantItMuted)
        {
            AudioController.AC.MuteVictoryMusic();
        }else
        {
            AudioController.AC.UnMuteVictoryMusic();
        }
    }

    public bool GetMusicIsMuted()
    {
        return MusicIsMuted;
    }
}
