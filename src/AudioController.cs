/*
 * Plays all game sound effects, announcer lines and ambience from one persistent instance reached
 * through AC, using 38 AudioSource components on its own GameObject. Awake maps those components
 * to fields by index and starts the ambience, and Start then restores the saved effect and
 * announcer mute settings. Most Play methods pick a random clip variant and a random pitch. Mute
 * state lives in two flags that are saved to PlayerPrefs on each change, and the announcer mute is
 * reapplied after every global mute change so it can stay muted on its own.
 */
using UnityEngine;

public class AudioController : MonoBehaviour 
{
	private static AudioController ac;
	public static AudioController AC
	{
		get {return ac;}	
	}


	//------Audio-variables-------
	//-----To-alter-each-time-you-respawn-the-player
	private float PitchRandomMin = 0.9f;
	private float PitchRandomMax = 1.2f;
	/// <summary>
	/// Set by MuteSoundFX and read back through GetSoundFXAreMuted.
	/// </summary>
	private bool SoundFXAreMuted;
	private bool AnnouncerIsMuted;
	public AudioSource VictoryMusic;
	public AudioSource FailMusic;
	/// <summary>
	/// The punch number (1 to 7) played last; it starts at 0, so the first punch never rerolls.
	/// </summary>
	private int PunchSoundLastIndex;

	//---Declare-audio-components-------------
	private AudioSource ButtonDown = new AudioSource();
	private AudioSource ButtonUp = new AudioSource();
	private AudioSource Grunt01 = new AudioSource();
	private AudioSource Grunt02 = new AudioSource();
	private AudioSource Grunt03 = new AudioSource();
	private AudioSource Grab01 = new AudioSource();
	private AudioSource Grab02 = new AudioSource();
	private AudioSource Punch01 = new AudioSource();
	private AudioSource Punch02 = new AudioSource();
	private AudioSource Punch03 = new AudioSource();
	private AudioSource Punch04 = new AudioSource();
	private AudioSource Punch05 = new AudioSource();
	private AudioSource Punch06 = new AudioSource();
	private AudioSource Punch07 = new AudioSource();
	private AudioSource Ambience = new AudioSource();
	private AudioSource BurnSound01 = new AudioSource();
	private AudioSource BurnSound02 = new AudioSource();
	private AudioSource BurnSound03 = new AudioSource();
	private AudioSource Explosion = new AudioSource();
	private AudioSource Ambience2 = new AudioSource();
	private AudioSource Boom = new AudioSource();
	private AudioSource Splash = new AudioSource();
	//--Announcer audio sources
	private AudioSource Round1 = new AudioSource();
	private AudioSource Round2 = new AudioSource();
	private AudioSource Round3 = new AudioSource();
	private AudioSource Round4 = new AudioSource();
	private AudioSource FinalRound = new AudioSource();
	private AudioSource Fight = new AudioSource();
	private AudioSource Flawless = new AudioSource();
	private AudioSource Humiliation = new AudioSource();
	private AudioSource RoundEnd = new AudioSource();
	private AudioSource LifePop01 = new AudioSource();
	private AudioSource LifePop02 = new AudioSource();
	private AudioSource LifePop03 = new AudioSource();
	private AudioSource KO = new AudioSource();
	private AudioSource YouWin = new AudioSource();
	private AudioSource YouLose = new AudioSource();

	private AudioSource BounceSound = new AudioSource();


	private AudioSource[] AudioSources;

	//---------Singleton-maker,-ensures-that-we-only-have-one-------
	void Awake ()
	{
		// A duplicate from a newly loaded scene destroys its own GameObject and returns before
		// remapping, so only the first instance's sources are used.
		if(ac != null && ac != this)
		{
			Destroy (this.gameObject);
			return;
		}
		else
		{
			ac = this;
		}
		DontDestroyOnLoad(this.gameObject);

		// Set the variables to be what we want
		SetStartAudioVariables ();


	}

	void Start () {
		// With no saved key, sound effects default to unmuted and that default is saved.
		if (!PlayerPrefs.HasKey ("SoundsMuted")) {
			PlayerPrefsX.SetBool("SoundsMuted", false);
			MuteSoundFX (false);
		}
		else {
			MuteSoundFX(PlayerPrefsX.GetBool("SoundsMuted"));
		}
		if (!PlayerPrefs.HasKey ("AnnouncerIsMuted")) {
			PlayerPrefsX.SetBool("AnnouncerIsMuted", false);
			AnnouncerIsMuted = false;
		}
		else {
			AnnouncerIsMuted = PlayerPrefsX.GetBool("AnnouncerIsMuted");
		}
		// MuteSoundFX above ran before AnnouncerIsMuted was loaded, so a saved announcer mute has
		// to be applied here.
		if (AnnouncerIsMuted) {
			MuteAnnouncer ();
		}
	}

	public void MuteAnnouncer(){
		MuteAnnouncerSwitch (true);
	}

	public void UnMuteAnnouncer(){
		MuteAnnouncerSwitch (false);
	}

	public bool GetAnnouncerIsMuted(){
		return AnnouncerIsMuted;
	}

	/// <summary>
	/// Covers the eleven announcer voice sources but not RoundEnd. Unmuting makes them audible even
	/// while SoundFXAreMuted is true.
	/// </summary>
	private void MuteAnnouncerSwitch(bool mute){
		AnnouncerIsMuted = mute;
		PlayerPrefsX.SetBool ("AnnouncerIsMuted", AnnouncerIsMuted);
		Round1.mute = mute;
		Round2.mute = mute;
		Round3.mute = mute;
		Round4.mute = mute;
		FinalRound.mute = mute;
		Flawless.mute = mute;
		Humiliation.mute = mute;
		Fight.mute = mute;
		KO.mute = mute;
		YouWin.mute = mute;
		YouLose.mute = mute;
	}
	
	private void SetStartAudioVariables () {
		// The indexes must match the AudioSource component order on the GameObject; with fewer
		// than 38 components an index here throws IndexOutOfRangeException.
		AudioSources = GetComponents<AudioSource>();
		//---Assign-the-components-to-these-variables-------
		ButtonDown = AudioSources[0];
		ButtonUp = AudioSources[1];
		Grunt01 = AudioSources[2];
		Grunt02 = AudioSources[3];
		Grunt03 = AudioSources[4];
		Grab01 = AudioSources[5];
		Grab02 = AudioSources[6];
		Punch01 = AudioSources[7];
		Punch02 = AudioSources[8];
		Punch03 = AudioSources[9];
		Punch04 = AudioSources[10];
		Punch05 = AudioSources[11];
		Punch06 = AudioSources[12];
		Punch07 = AudioSources[13];
		Ambience = AudioSources[14];
		BurnSound01 = AudioSources[15];
		BurnSound02 = AudioSources[16];
		BurnSound03 = AudioSources[17];
		Explosion = AudioSources[18];
		Ambience2 = AudioSources[19];
		Boom = AudioSources[20];
		Splash = AudioSources[21];
		Round1 = AudioSources[22];
		Round2 = AudioSources[23];
		Round3 = AudioSources[24];
		Round4 = AudioSources[25];
		FinalRound = AudioSources[26];
		Fight = AudioSources[27];
		Flawless = AudioSources[28];
		Humiliation = AudioSources[29];
		RoundEnd = AudioSources[30];
		LifePop01 = AudioSources[31];
		LifePop02 = AudioSources[32];
		LifePop03 = AudioSources[33];
		KO = AudioSources[34];
		YouWin = AudioSources[35];
		YouLose = AudioSources[36];
		BounceSound = AudioSources[37];

		//-------Initialize-ambience-sounds---------
		Ambience.Play();
		Ambience2.Play();
	}

	public bool GetSoundFXAreMuted(){
		return SoundFXAreMuted;
	}

	public void PlayFightVoice(){
		Fight.Play ();
	}

	public void PlayFlawlessVoice(){
		Flawless.Play ();
	}

	public void PlayHumiliationVoice(){
		Humiliation.Play ();
	}

	public void PlayKOVoice(){
		KO.Play ();
	}

	public void PlayYouWinVoice(){
		YouWin.Play ();
	}

	public void PlayYouLoseVoice(){
		YouLose.Play ();
	}

	public void PlayRoundBeginningVoice(int roundNumber){
		// Rounds 1 to 4 have their own voice; any other number, including 0, negatives and 5 or
		// more, plays FinalRound.
		if (roundNumber == 1) {
			Round1.Play();
		}
		else if(roundNumber == 2){
			Round2.Play();
		}
		else if(roundNumber == 3){
			Round3.Play();
		}
		else if(roundNumber == 4){
			Round4.Play();
		}
		else {
			FinalRound.Play ();
		}
	}

	public void PlayBounceSound(){
		float pitch = Random.Range (PitchRandomMin, PitchRandomMax);
		BounceSound.pitch = pitch;
		BounceSound.Play ();
	}

	public void PlayRoundEndSound(){
		RoundEnd.Play ();
	}

	public void PlayMatchEndSound(){
		// Plays the same RoundEnd source as PlayRoundEndSound.
		RoundEnd.Play ();
	}

	//-------------Music-and-sound-------------
	public void MuteVictoryMusic(){
		// Both music sources are public fields, not assigned from AudioSources, and are muted and
		// unmuted together.
		VictoryMusic.mute = true;
		FailMusic.mute = true;
	}
	
	public void UnMuteVictoryMusic(){
		VictoryMusic.mute = false;
		FailMusic.mute = false;
	}
	
	public void PlayVictoryMusic(){
		VictoryMusic.Play();
	}
	
	public void PlayFailMusic(){
		FailMusic.Play ();
	}


	public void PlayLifePopSound(){
		float pitch = Random.Range (PitchRandomMin, PitchRandomMax);

		// Integer Random.Range excludes 4, giving 1, 2 or 3 with equal chance.
		int rand = Random.Range (1, 4);
		AudioSource currentSound;
		if (rand == 1) {
			currentSound = LifePop01;
		} 
		else if (rand == 2) {
			currentSound = LifePop02;
		}
		else {
			currentSound = LifePop03;
		}
		// This per-play volume overrides any level set by SetSoundFXVolume for the chosen source.
		currentSound.volume = 0.5f;
		currentSound.pitch = pitch;
		currentSound.Play ();
	}

	public void PlayGruntSound(float pitchMultiplier = 1f){
		float pitch = Random.Range (PitchRandomMin, PitchRandomMax) * pitchMultiplier;

		int rand = Random.Range (1, 4);
		AudioSource currentSound;
		if (rand == 1) {
			currentSound = Grunt01;
		} 
		else if (rand == 2) {
			currentSound = Grunt02;
		}
		else {
			currentSound = Grunt03;
		}
		currentSound.volume = 0.5f;
		// The final pitch is the drawn pitch times pitchMultiplier times 0.9; with the default
		// multiplier of 1 that is 0.81 to 1.08.
		currentSound.pitch = pitch * 0.9f;
		currentSound.Play ();
	}
	
	/// <summary>
	/// Uses the same two Grab sources as PlayGrabSound at unhalved pitch; both methods set pitch
	/// before playing, so neither inherits the other's.
	/// </summary>
	public void PlayChangeDirectionSound () {
		float pitch = Random.Range (PitchRandomMin, PitchRandomMax);
		
		int rand = Random.Range (1, 3);
		AudioSource currentSound;
		if (rand == 1) {
			currentSound = Grab01;
		} 
		else {
			currentSound = Grab02;
		}
		currentSound.pitch = pitch;
		currentSound.Play ();
	}

	public void PlayGrabSound () {
		float pitch = Random.Range (PitchRandomMin, PitchRandomMax);

		int rand = Random.Range (1, 3);
		AudioSource currentSound;
		if (rand == 1) {
			currentSound = Grab01;
		} 
		else {
			currentSound = Grab02;
		}
		// Halving gives a pitch of 0.45 to 0.6.
		currentSound.pitch = pitch * 0.5f;
		currentSound.Play ();
	}
	
	public void PlayPunchSound () {
		float pitch = Random.Range (PitchRandomMin, PitchRandomMax);
		
		int rand = Random.Range (1, 8);
		//To make sure the same sound effect is not played twice in a row
		while(rand == PunchSoundLastIndex){
			rand = Random.Range (1, 8);
		}
		AudioSource currentSound;
		if (rand == 1) {
			currentSound = Punch01;
		} 
		else if(rand == 2){
			currentSound = Punch02;
		}
		else if(rand == 3){
			currentSound = Punch03;
		}
		else if(rand == 4){
			currentSound = Punch04;
		}
		else if(rand == 5){
			currentSound = Punch05;
		}
		else if(rand == 6){
			currentSound = Punch06;
		}
		else{
			currentSound = Punch07;
		}
		PunchSoundLastIndex = rand;
		// This overrides SetSoundFXVolume for the chosen punch source.
		currentSound.volume = 0.4f;
		currentSound.pitch = pitch;
		currentSound.Play ();
	}

	public void PlayRoundStartSounds () {
		// Boom gets a fixed 0.6 pitch here, while PlayBoomSound sets a random one; both set the
		// pitch before playing.
		Boom.pitch = 0.6f;
		Boom.Play ();
	}
	
	public void PlaySplashSound () {
		float pitch = Random.Range (PitchRandomMin, PitchRandomMax);
		Splash.Play ();
	}
	
	public void PlayBurnSound () {
		float pitch = Random.Range (PitchRandomMin, PitchRandomMax);
		
		int rand = Random.Range (1, 4);
		AudioSource currentSound;
		if (rand == 1) {
			currentSound = BurnSound01;
		} 
		else if(rand == 2){
			currentSound = BurnSound02;
		}
		else{
			currentSound = BurnSound03;
		}
		currentSound.pitch = pitch;
		currentSound.Play ();
	}
	
	public void PlayExplosionSound () {
		float pitch = Random.Range (PitchRandomMin, PitchRandomMax);
		Explosion.pitch = pitch;
		Explosion.Play ();
	}
	
	public void PlayBoomSound () {
		float pitch = Random.Range (PitchRandomMin, PitchRandomMax);
		Boom.pitch = pitch;
		Boom.Play ();
	}

	public void PlayButtonDownSound () {
		ButtonDown.Play ();
	}

	public void PlayButtonUpSound () {
		ButtonUp.Play ();
	}

	//---Functions-for-mute-----
	
	public void MuteSoundFX (bool iWantThemMuted) {
		// AudioSources stays null until Awake fills it, so a call before that only updates and
		// saves the flag.
		if (AudioSources != null) {
			for (int i = 0; i < AudioSources.Length; i++) {
				AudioSources [i].mute = iWantThemMuted;
			}
		}
		// The loop above also unmutes the announcer sources, so a saved announcer mute is applied
		// again here.
		if (AnnouncerIsMuted) {
			MuteAnnouncer ();
		}
		SoundFXAreMuted = iWantThemMuted;
		PlayerPrefsX.SetBool("SoundsMuted", iWantThemMuted);
	}

	/// <summary>
	/// Applies one volume to every component source. Play methods that set 0.4 or 0.5 volume
	/// override it for those sources when they play.
	/// </summary>
	public void SetSoundFXVolume(float NewVol){
		if (AudioSources != null) {
			for (int i = 0; i < AudioSources.Length; i++) {
				AudioSources [i].volume = NewVol;
			}
		}
	}
}
