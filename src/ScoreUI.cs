using UnityEngine;
using System.Collections;

/// <summary>
/// Each fighter's remaining lives. The scores are static so they last across the scene reload of
/// every round, and are read by GameMaster's Awake before this Awake may have run.
/// </summary>
public class ScoreUI : MonoBehaviour {

    //variables
    public GameObject[] LifeIconsP1;
    public GameObject[] LifeIconsP2;
    private static int ScoreP1 = 3;
    private static int ScoreP2 = 3;
    private float PopTime = 0.3f;

    //common methods
    void Awake () {
        ShowLives(LifeIconsP1, ScoreP1);
        ShowLives(LifeIconsP2, ScoreP2);
    }

    //getters and setters
    public int GetScoreP1(){
        return ScoreP1;
    }
    public int GetScoreP2(){
        return ScoreP2;
    }

    //custom methods
    public void AddScoreP1(){
        ScoreP1--;
        StartCoroutine(PopLife(LifeIconsP1[ScoreP1]));
    }
    public void AddScoreP2(){
        ScoreP2--;
        StartCoroutine(PopLife(LifeIconsP2[ScoreP2]));
    }
    public void ResetScores(){
        ScoreP1 = GameMaster.GM.GetScoreNeededToWin();
        ScoreP2 = GameMaster.GM.GetScoreNeededToWin();
    }

    //helper methods
    private void ShowLives(GameObject[] icons, int livesLeft){
        for(int i = 0; i < icons.Length; i++){
            icons[i].SetActive(i < livesLeft);
        }
    }
    /// <summary>
    /// The lost life's icon swells to twice its size and goes, on real time since the round's end
    /// slows time down.
    /// </summary>
    private IEnumerator PopLife(GameObject icon){
        AudioController.AC.PlayLifePopSound();
        Vector3 originalScale = icon.transform.localScale;
        float startTime = Time.realtimeSinceStartup;
        while(Time.realtimeSinceStartup < startTime + PopTime){
            icon.transform.localScale = originalScale * (1f + (Time.realtimeSinceStartup - startTime) / PopTime);
            yield return null;
        }
        icon.transform.localScale = originalScale;
        icon.SetActive(false);
    }
}
