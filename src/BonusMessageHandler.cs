using UnityEngine;
using System.Collections;

using System.Collections.Generic;

/// <summary>
/// A pool of text meshes reused in turn. Awake reads index 0, so at least one must be assigned.
/// </summary>
public class BonusMessageHandler : MonoBehaviour {
	public static BonusMessageHandler BMH;
	
	
	public tk2dTextMesh[] BonusTextMeshes;
	public Color BasicColor;
	public Color SpecialColor;
	public Color DialogueColor;
	private Color ColorInUse;
	private Vector3 TextMoveSpeed = new Vector3(0, 1, 0);
	private Vector3 TextScaleSpeed = new Vector3(0.1f, 0.1f, 0);
	private Vector3 OriginalScale;
	
	private int NextTextMeshIndex;
	// How many messages each mesh has been given, so an older message's coroutine sees it was replaced.
	private int[] TextMeshUses;
	
	//Variables set individually for when to disappear
	private float SecondsBeforeDisappear;

	private int OrderInLayerNormally;

	//The awake and update
	void Awake(){
		if(BMH != null){
			Destroy(this);
		}
		else{
			BMH = this;
		}
		for(int i = 0; i < BonusTextMeshes.Length; i++){
			BonusTextMeshes [i].gameObject.SetActive (false);
		}
		// The first mesh's scale and sorting order are the baseline for every message.
		OriginalScale = BonusTextMeshes [0].transform.localScale;
		ColorInUse = BasicColor;
		OrderInLayerNormally = BonusTextMeshes [0].SortingOrder;
		TextMeshUses = new int[BonusTextMeshes.Length];
	}
	
	/// <summary>
	/// Shows one pooled mesh, drifts it upward, fades it near the end, then hides it.
	/// </summary>
	private IEnumerator DisplayTextMesh(string msg, int thisTextMeshIndex, Vector3 position, bool rotateText = true, float sizeMultiplier = 1f) {
		float startTime = Time.time;
		int thisUse = ++TextMeshUses[thisTextMeshIndex];
		
		//to make sure the text mesh is the right scale if we come back from another level
		BonusTextMeshes[thisTextMeshIndex].transform.localScale = OriginalScale * sizeMultiplier;
		// The text mesh's pop effect eases back to this scale.
		if (BonusTextMeshes[thisTextMeshIndex].GetComponent<ScaleFXOnEnable>()) {
			BonusTextMeshes[thisTextMeshIndex].GetComponent<ScaleFXOnEnable>().SetNewOriginalScale(OriginalScale * sizeMultiplier);
		}
		
		BonusTextMeshes [thisTextMeshIndex].gameObject.SetActive (true);
		BonusTextMeshes [thisTextMeshIndex].color = ColorInUse;
		// The second color is 0.2 darker per channel with the same alpha.
		BonusTextMeshes[thisTextMeshIndex].color2 = ColorInUse - new Color(0.2f, 0.2f, 0.2f, 0f);
		BonusTextMeshes[thisTextMeshIndex].transform.rotation = Quaternion.identity;
		if (rotateText) {
			BonusTextMeshes[thisTextMeshIndex].transform.Rotate(new Vector3(0, Random.Range (-10f, 10f), Random.Range (-20f, 20f)));
		}
		BonusTextMeshes[thisTextMeshIndex].transform.position = position;
		
		BonusTextMeshes[thisTextMeshIndex].text = msg;
		
		
		// For example, a start of 10.0 with 0.5 seconds hides the mesh at 10.5. Fading begins when
		// less than 0.05 seconds remain.
		float timeToWait = startTime + SecondsBeforeDisappear;
		
		// now wait until timeToWait
		while (Time.time < timeToWait) {
			// A newer message on this mesh takes it over, and this one stops moving and hiding it.
			if (TextMeshUses[thisTextMeshIndex] != thisUse) {
				yield break;
			}
			BonusTextMeshes[thisTextMeshIndex].transform.position += TextMoveSpeed * Time.deltaTime;
			if ((timeToWait - Time.time) < SecondsBeforeDisappear/10f) {
				// Alpha drops by 10 per second, so from 1 it is clear after 0.1 seconds.
				BonusTextMeshes[thisTextMeshIndex].color -= new Color(0, 0, 0, 10f * Time.deltaTime);
			}
			yield return null;
		}
		
		// at this point the Coroutine has finished, and we hide the textMesh.
		BonusTextMeshes [thisTextMeshIndex].gameObject.SetActive (false);
	}
	
	public void PlaceNewBonusMessage (string msg, Vector3 position, bool UseSpecialColor = false, bool useBiggerScale = false, float secondsBeforeDisappear = 0.5f) {
		BonusTextMeshes [NextTextMeshIndex].SortingOrder = OrderInLayerNormally;
		// These shared fields are set before StartCoroutine, because the coroutine reads them
		// synchronously up to its first yield.
		SecondsBeforeDisappear = secondsBeforeDisappear;
		if (useBiggerScale) {
			// Bigger messages draw one sorting order above normal ones.
			BonusTextMeshes [NextTextMeshIndex].SortingOrder++;
		}
		
		if (UseSpecialColor) {
			ColorInUse = SpecialColor;
			if (useBiggerScale) {
				StartCoroutine (DisplayTextMesh (msg, NextTextMeshIndex, position, true, 1.25f));
			}
			else{
				StartCoroutine (DisplayTextMesh (msg, NextTextMeshIndex, position, true, 1f));
			}
		}
		else {
			ColorInUse = BasicColor;
			if (useBiggerScale) {
				StartCoroutine (DisplayTextMesh (msg, NextTextMeshIndex, position, true, 1.25f));
			}
			else{
				StartCoroutine (DisplayTextMesh (msg, NextTextMeshIndex, position, true, 1f));
			}
		}
		
		SetNextTextMeshIndex ();
	}

	public void PlaceNewDialogueMessage (string msg, Vector3 position, float secondsBeforeDisappear = 2.5f) {
		BonusTextMeshes [NextTextMeshIndex].SortingOrder = OrderInLayerNormally + 1;
		SecondsBeforeDisappear = secondsBeforeDisappear;
		ColorInUse = DialogueColor;
		StartCoroutine (DisplayTextMesh (msg, NextTextMeshIndex, position, false, 0.8f));
		
		SetNextTextMeshIndex ();
	}
	
	private void SetNextTextMeshIndex(){
		// After the last mesh, the index wraps back to 0.
		if (NextTextMeshIndex >= BonusTextMeshes.Length - 1) {
			NextTextMeshIndex = 0;
		} else {
			NextTextMeshIndex++;
		}
	}

	public void ClearAllMessages(){
		for (int i = 0; i < BonusTextMeshes.Length; i++) {
			BonusTextMeshes [i].gameObject.SetActive (false);
		}
	}
}
