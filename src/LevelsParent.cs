/*
 * At Awake it picks one level from LevelsArray, activates only that one and hides the rest. It
 * randomizes that level's props and hands its cliff distance to CPUPlayer. The very first launch,
 * when the OneRoundHasBeenPlayed preference is missing, uses FirstEverLevelIndex; later launches
 * choose at random. Other scripts read the cliff distance and the active level's sprites through
 * the getters.
 */
using UnityEngine;

public class LevelsParent : MonoBehaviour{
    //variables
    public GameObject[] LevelsArray;
    private Level[] LevelScriptsArray;
    private int ChosenLevelIndex;
    /// <summary>
    /// Stays 10 if the chosen level has no Level component.
    /// </summary>
    private float CliffPosFromCenter = 10f;
    private SpriteRenderer[] SpritesInActiveLevel;
    public CPUPlayer CPUPlayerScript;
    private int FirstEverLevelIndex = 0;

    //common methods
    void Awake () {
        //Get level scripts
        LevelScriptsArray = new Level[LevelsArray.Length];
        for(int i = 0; i < LevelsArray.Length; i++){
            LevelScriptsArray[i] = LevelsArray[i].GetComponent<Level>();
        }
        
        //check whether game first time or not, if not, get a random level
        if(PlayerPrefs.HasKey("OneRoundHasBeenPlayed")){
            ChosenLevelIndex = Random.Range(0, LevelsArray.Length);
        }else{
            ChosenLevelIndex = FirstEverLevelIndex;
            PlayerPrefs.SetInt("OneRoundHasBeenPlayed", 1);
        }

        //set only chosen level active and randomize its objects
        for(int i = 0; i < LevelsArray.Length; i++){
            if(i == ChosenLevelIndex){
                LevelsArray[i].SetActive(true);
                // Collected before RandomizeLevelOptions runs, and the default call skips inactive
                // children. So the list holds the sprites that were active before the props were
                // shuffled.
                SpritesInActiveLevel = LevelsArray[i].GetComponentsInChildren<SpriteRenderer>();
 
                if(LevelsArray[i].GetComponent<Level>()){
                    LevelsArray[i].GetComponent<Level>().RandomizeLevelOptions();
                    CliffPosFromCenter = LevelsArray[i].GetComponent<Level>().GetCliffPosFromCenter();
                    // CPUPlayerScript must be assigned in the inspector, or this throws.
                    CPUPlayerScript.SetCliffPositions(CliffPosFromCenter);
                }
                
            }else{
                LevelsArray[i].SetActive(false);
            }
        }
    }
    
    //getters and setters
    public float GetCliffPosFromCenter(){
        return CliffPosFromCenter;
    }
    public SpriteRenderer[] GetSpritesInActiveLevel(){
        return SpritesInActiveLevel;
    }
}
