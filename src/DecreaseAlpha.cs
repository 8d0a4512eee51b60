/*
 * Shows a set of UI images, texts and tk2d text meshes only in round zero and then fades them out;
 * in later rounds they are deactivated at once. The fade holds full opacity for 2.5 seconds, then
 * lowers alpha by 0.05 per frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DecreaseAlpha : MonoBehaviour {

	public Image[] UIImages;
	public Text[] UITexts;
	public tk2dTextMesh[] TextMeshes;
	float TimeBeforeDisappear = 2.5f;

	// Use this for initialization
	void Start ()
	{
	
		if (GameMaster.GM.GetRoundNumber() == 0)
		{
			// The string must match the coroutine's method name exactly.
			StartCoroutine("StartToDisappear");
		}
		else
		{
			for (int i = 0; i < UIImages.Length; i++)
			{
				UIImages[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < UITexts.Length; i++)
			{
				UITexts[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < TextMeshes.Length; i++)
			{
				TextMeshes[i].gameObject.SetActive(false);
			}
		}
	}

	IEnumerator StartToDisappear()
	{
		ChangeAlphas(1f);
		yield return new WaitForSeconds(TimeBeforeDisappear);
		float alphaValue = 1f;
		// This takes about 20 frames; float steps can end slightly off zero, so alpha is forced to
		// exactly 0 after the loop.
		while (alphaValue > 0)
		{
			alphaValue -= 0.05f;
			ChangeAlphas(alphaValue);
			yield return null;
		}
		ChangeAlphas(0f);
	}

	void ChangeAlphas(float NewAlpha)
	{
		for (int i = 0; i < UIImages.Length; i++)
		{
			UIImages[i].color = new Color(UIImages[i].color.r, UIImages[i].color.g, UIImages[i].color.b, NewAlpha);
		}
		for (int i = 0; i < UITexts.Length; i++)
		{
			UITexts[i].color = new Color(UITexts[i].color.r, UITexts[i].color.g, UITexts[i].color.b, NewAlpha);
		}
		for (int i = 0; i < TextMeshes.Length; i++)
		{
			TextMeshes[i].color = new Color(TextMeshes[i].color.r, TextMeshes[i].color.g, TextMeshes[i].color.b, NewAlpha);
		}
	}
}
