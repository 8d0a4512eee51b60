/*
 * Picks one sprite from a set of candidates, at random or by index, and shows only that renderer.
 * It copies the chosen sprite into the listed UI images and, for heads, puts its texture on a
 * shared particle material.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnableOnlyOneSpriteRenderer : MonoBehaviour {

	public SpriteRenderer[] OptionalSprites;
    public Image[] UIImagesToReplace;
    /// <summary>
    /// Index of the chosen sprite, read back by GetIndex.
    /// </summary>
    private int SpriteIndex;
	public Material VictoryParticleHeads;
	public bool IsHead;
	        
    private void EnableTheRightSprite()
    {
		for (int i = 0; i < OptionalSprites.Length; i++)
		{
			if (i == SpriteIndex)
			{
				OptionalSprites[i].enabled = true;
			}
			else
			{
				OptionalSprites[i].enabled = false;
			}
		}
        for (int j = 0; j < UIImagesToReplace.Length; j++)
        {
            UIImagesToReplace[j].sprite = OptionalSprites[SpriteIndex].sprite;
        }
		if (IsHead)
		{
			VictoryParticleHeads.SetTexture("_MainTex", OptionalSprites[SpriteIndex].sprite.texture) ;
		}
	}

    public void RandomizeSprite()
    {
        // The integer overload of Random.Range excludes the upper bound, so the index stays inside
        // the array.
        SpriteIndex = Random.Range(0, OptionalSprites.Length);
        EnableTheRightSprite();
    }

    public void SetSpriteByIndex(int i)
    {
        SpriteIndex = i;
        EnableTheRightSprite();
    }

    public int GetIndex()
    {
        return SpriteIndex;
    }
}
