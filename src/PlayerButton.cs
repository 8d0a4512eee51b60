/*
 * Turns the pressed-highlight object on or off; PressedHighLight must be assigned.
 */
using UnityEngine;

public class PlayerButton : MonoBehaviour
{

    //variables
    public GameObject PressedHighLight;

    void Start()
    {

    }

    public void PressedFXOn()
    {
        PressedHighLight.SetActive(true);
    }
    public void PressedFXOff()
    {
        PressedHighLight.SetActive(false);
    }

}
