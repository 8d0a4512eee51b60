/*
 * Scrolls a parallax background. Each frame it moves its own transform by the camera's offset from
 * its start position, divided by the parallax factors. It then recycles child tiles: the tile with
 * the smallest local x is jumped forward by twice MoveAheadAmount once its world x falls more than
 * MoveAheadAmount behind the camera. After each jump the leftmost tile is chosen again, so tiles
 * leapfrog to the right. CamT must be assigned, and there must be at least one child.
 */
using UnityEngine;

public class MoveHorizonBG : MonoBehaviour {

    //variables
    private GameObject[] BGObjects;
    private Transform t;
    private int NextObjectToMoveIndex;
    private float OriginalPosX, OriginalPosY;
    public float ParallaxOffsetX = 1.2f;
    public float ParallaxOffsetY = 1.2f;
    public Transform CamT;
    public float MoveAheadAmount;
    private float CurrentLeftLimit;

    //common methods
    void Awake () {
        SetStartVars();
        CurrentLeftLimit = MoveAheadAmount * -1;
    }
    void Update () {
        MoveBGObjects();
        MoveBGObjectsAhead();
    }

    //helper methods
    private void SetStartVars(){
        t = transform;
        // The camera's start position is stored so the parallax offset begins at zero.
        OriginalPosX = CamT.position.x;
        OriginalPosY = CamT.position.y;

        BGObjects = new GameObject[transform.childCount];
        int index = 0;
        foreach(Transform child in transform){
            BGObjects[index] = child.gameObject;
            index++;
        }
        
        SetNextObjectToMove();
    }
    private void MoveBGObjects(){
        // A zero factor leaves that axis unchanged instead of dividing by it; for example, a
        // camera that moved 6 in x with factor 1.2 puts the background at x 5.
        if(ParallaxOffsetX == 0 && ParallaxOffsetY != 0){
            t.position = new Vector3(t.position.x, (CamT.position.y - OriginalPosY) / ParallaxOffsetY, t.position.z);
        }else if(ParallaxOffsetY != 0){
            t.position = new Vector3((CamT.position.x - OriginalPosX) / ParallaxOffsetX, (CamT.position.y - OriginalPosY) / ParallaxOffsetY, t.position.z);  
        }else{
            t.position = new Vector3((CamT.position.x - OriginalPosX) / ParallaxOffsetX, t.position.y, t.position.z);  
        }
    }
    private void MoveBGObjectsAhead(){
        // The check uses world x, but the jump adds to local x.
        if(BGObjects[NextObjectToMoveIndex].transform.position.x < CamT.position.x - MoveAheadAmount){
            BGObjects[NextObjectToMoveIndex].transform.localPosition = new Vector3(BGObjects[NextObjectToMoveIndex].transform.localPosition.x + MoveAheadAmount * 2, BGObjects[NextObjectToMoveIndex].transform.localPosition.y, BGObjects[NextObjectToMoveIndex].transform.localPosition.z);
            SetNextObjectToMove();
        }
    }
    private void SetNextObjectToMove(){
        for(int i = 0; i < BGObjects.Length; i++){
            // Only a strictly smaller x replaces the current index, so on a tie the current tile
            // stays chosen.
            if(BGObjects[i].transform.localPosition.x < BGObjects[NextObjectToMoveIndex].transform.localPosition.x){
                NextObjectToMoveIndex = i;
            }
        }
    }
}
