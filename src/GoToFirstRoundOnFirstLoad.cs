/*
 * Keeps the first instance alive across scene loads, destroys later duplicates, and makes the
 * first one restart the game with zero points.
 */
using UnityEngine;

public class GoToFirstRoundOnFirstLoad : MonoBehaviour {
	
	static GoToFirstRoundOnFirstLoad gtfrofl;

	void Start () {
		if (gtfrofl != null && gtfrofl!= this) {
			Destroy (this.gameObject);
			return;
		} else {
			gtfrofl = this;
		}
		DontDestroyOnLoad (this.gameObject);
		GameMaster.GM.RestartWithZeroPoints ();
	}

	public static GoToFirstRoundOnFirstLoad GTFROFL{
		get{ return gtfrofl;}
	}

}
