/*
 * Holds up to five groups of alternative props and, when asked, shows one randomly chosen object
 * per group while hiding the rest. It also exposes the inspector-set cliff distance and rare flag.
 * LevelsParent calls RandomizeLevelOptions on the level it picks.
 */
using UnityEngine;

public class Level : MonoBehaviour {

    //variables
    public bool IsRareLevel = false;
    public GameObject[] OptionalObjectSet1;
    public GameObject[] OptionalObjectSet2;
    public GameObject[] OptionalObjectSet3;
    public GameObject[] OptionalObjectSet4;
    public GameObject[] OptionalObjectSet5;
    public float CliffPosFromCenter;

    //custom methods
    public void RandomizeLevelOptions(){
        RevealOneFromSet(OptionalObjectSet1);
        RevealOneFromSet(OptionalObjectSet2);
        RevealOneFromSet(OptionalObjectSet3);
        RevealOneFromSet(OptionalObjectSet4);
        RevealOneFromSet(OptionalObjectSet5);
    }
    
    //getters and setters
    public float GetCliffPosFromCenter()
    {
        return CliffPosFromCenter;
    }
    public bool GetIsRareLevel()
    {
        return IsRareLevel;
    }

    //helper methods
    private void RevealOneFromSet(GameObject[] goSet){
        // The int Random.Range excludes the upper bound, so the index is 0 to Length-1. An empty
        // group returns 0 and the loop does nothing, but a null array throws.
        int ThisChildIsRevealed = Random.Range(0, goSet.Length);
        for(int i = 0; i < goSet.Length; i++){
            if(i == ThisChildIsRevealed){
                goSet[i].SetActive(true);
            }else{
                goSet[i].SetActive(false);
            }
        }
    }
}
