/*
 * Keeps one persistent audio object across scene loads and plays a randomly chosen starting or
 * ending voice at slightly varied pitch, never repeating the previous pick in either group. Awake
 * maps the first seven AudioSource components, in component order, onto the voice fields, so the
 * object needs at least seven.
 */
using UnityEngine;

public class AudioBetweenScenes : MonoBehaviour {
	public static AudioBetweenScenes ABS = null;
	
	private static AudioBetweenScenes instance;
	public static AudioBetweenScenes Instance {
		get { return instance;}}

	private int LatestStartVoiceNumber;
	private float PitchRandomMin = 0.95f;
	private float PitchRandomMax = 1.05f;
	private int LatestEndVoiceNumber;

	private AudioSource StartingVoice1 = new AudioSource();
	private AudioSource StartingVoice2 = new AudioSource();
	private AudioSource EndingVoice1 = new AudioSource();
	private AudioSource EndingVoice2 = new AudioSource();
	private AudioSource EndingVoice3 = new AudioSource();
	private AudioSource EndingVoice4 = new AudioSource();
	private AudioSource ComputerAmbience = new AudioSource();

	private AudioSource[] AudioSources;

	// Use this for initialization
	void Awake ()
	{
		// A duplicate from a newly loaded scene destroys its whole GameObject and returns, so the
		// first instance stays in place.
		if(instance != null && instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		else
		{
			instance = this;
		}
		DontDestroyOnLoad(this.gameObject);
		if (ABS != null) {
			Destroy (ABS);
		}
		else {
			ABS = this;
		}
		AudioSources = GetComponents<AudioSource>();
		StartingVoice1 = AudioSources[0];
		StartingVoice2 = AudioSources[1];
		EndingVoice1 = AudioSources[2];
		EndingVoice2 = AudioSources[3];
		EndingVoice3 = AudioSources[4];
		EndingVoice4 = AudioSources[5];
		ComputerAmbience = AudioSources[6];
	}

	public void PlayGameStartingVoice(){
		// Integer Random.Range excludes the upper bound, so picks are 0 or 1. Rerolling until the
		// pick differs from the last makes the two voices strictly alternate, and because the
		// field starts at 0 the first call plays StartingVoice2.
		int randomPicked = Random.Range (0, 2);
		while(randomPicked == LatestStartVoiceNumber){
			randomPicked = Random.Range (0, 2);
		}
		float pitch = Random.Range (PitchRandomMin, PitchRandomMax);
		if (randomPicked == 1) {
			StartingVoice2.Stop();
			StartingVoice2.pitch = pitch;
			StartingVoice2.Play();
		}
		else {
			StartingVoice1.Stop();
			StartingVoice1.pitch = pitch;
			StartingVoice1.Play();
		}
		LatestStartVoiceNumber = randomPicked;
	}

	public void PlayGameEndngVoice(){
		// Picks 1, 2, 3 and 0 play EndingVoice1, 3, 4 and 2 respectively; the first call can't
		// pick 0 because the last number starts at 0.
		int randomPicked = Random.Range (0, 4);
		while(randomPicked == LatestEndVoiceNumber){
			randomPicked = Random.Range (0, 4);
		}
		float pitch = Random.Range (PitchRandomMin, PitchRandomMax);
		if (randomPicked == 1) {
			EndingVoice1.Stop();
			EndingVoice1.pitch = pitch;
			EndingVoice1.Play();
		}
		else if(randomPicked == 2)
		{
			EndingVoice3.Stop();
			EndingVoice3.pitch = pitch;
			EndingVoice3.Play ();
		}
		else if (randomPicked == 3) {
			EndingVoice4.Stop ();
			EndingVoice4.pitch = pitch;
			EndingVoice4.Play ();
		}
		else {
			EndingVoice2.Stop();
			EndingVoice2.pitch = pitch;
			EndingVoice2.Play();
		}
		LatestEndVoiceNumber = randomPicked;
	}
}
