using UnityEngine;

/// <summary>
/// Colours the active level with a new random hue each round, and tints a losing player's body.
/// </summary>
public class HueRandomizer : MonoBehaviour {

    //variables
    public LevelsParent LevelsParentScript;
    public Color LosingColor = new Color(0.4f, 0.4f, 0.4f);

    //custom methods
    /// <summary>
    /// Every sprite of the level gets the same new hue and keeps its own saturation, brightness and
    /// alpha.
    /// </summary>
    public void RandomizeNewColorScheme(){
        float newHue = Random.Range(0f, 1f);
        SpriteRenderer[] sprites = LevelsParentScript.GetSpritesInActiveLevel();
        for(int i = 0; i < sprites.Length; i++){
            float hue, saturation, value;
            Color.RGBToHSV(sprites[i].color, out hue, out saturation, out value);
            Color newColor = Color.HSVToRGB(newHue, saturation, value);
            newColor.a = sprites[i].color.a;
            sprites[i].color = newColor;
        }
    }
    public void SwitchP1LosingColors(){
        TintSprites(GameMaster.GM.P1Parent.GetComponentsInChildren<SpriteRenderer>());
    }
    public void SwitchP2LosingColors(){
        TintSprites(GameMaster.GM.P2Parent.GetComponentsInChildren<SpriteRenderer>());
    }

    //helper methods
    private void TintSprites(SpriteRenderer[] sprites){
        for(int i = 0; i < sprites.Length; i++){
            sprites[i].color = LosingColor;
        }
    }
}
