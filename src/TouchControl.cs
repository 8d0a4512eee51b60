using UnityEngine;

/// <summary>
/// The on-screen buttons. The screen is cut into four quarters across; the controls setting and a
/// two-player game decide which quarters each button covers. A touch that begins on a button does
/// what its key does.
/// </summary>
public class TouchControl : MonoBehaviour {

    //variables
    public PlayerButton P1LeftButton;
    public PlayerButton P1RightButton;
    public PlayerButton P2LeftButton;
    public PlayerButton P2RightButton;
    // Player 1's left button starts at ZoneStart, and each button is ZoneWidth of the screen wide.
    private float ZoneStart = 0f;
    private float ZoneWidth = 0.5f;
    // The button each finger holds: 0 P1 left, 1 P1 right, 2 P2 left, 3 P2 right, -1 none.
    private int[] FingerButtons = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

    //common methods
    void Update () {
        if (GameMaster.GM.GetLevelStarted()) {
            for (int i = 0; i < Input.touchCount; i++) {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began) {
                    int button = GetButtonAt(touch.position.x / Screen.width);
                    if (button >= 0) {
                        FingerButtons[touch.fingerId] = button;
                        PressButton(button);
                    }
                } else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                    if (FingerButtons[touch.fingerId] >= 0) {
                        ReleaseButton(FingerButtons[touch.fingerId]);
                        FingerButtons[touch.fingerId] = -1;
                    }
                }
            }
        }
    }
    void FixedUpdate () {
        if (GameMaster.GM.GetLevelStarted()) {
            for (int i = 0; i < FingerButtons.Length; i++) {
                if (FingerButtons[i] == 0) {
                    GameMaster.GM.MoveLeftP1();
                } else if (FingerButtons[i] == 1) {
                    GameMaster.GM.MoveRightP1();
                } else if (FingerButtons[i] == 2) {
                    GameMaster.GM.MoveLeftP2();
                } else if (FingerButtons[i] == 3) {
                    GameMaster.GM.MoveRightP2();
                }
            }
        }
    }

    //custom methods
    /// <summary>
    /// The button under a point given as a share of the screen width, or -1. In a two-player game
    /// the four quarters are P1 left, P1 right, P2 left and P2 right.
    /// </summary>
    private int GetButtonAt(float screenShare) {
        if (GameMaster.GM.GetIsTwoPlayerGame()) {
            return Mathf.FloorToInt(Mathf.Clamp(screenShare, 0f, 0.99f) * 4f);
        }
        int button = Mathf.FloorToInt((Mathf.Clamp(screenShare, 0f, 0.99f) - ZoneStart) / ZoneWidth);
        if (button < 0 || button > 1) {
            return -1;
        }
        return button;
    }
    public void SwitchControlsToBoth() {
        ZoneStart = 0f;
        ZoneWidth = 0.5f;
    }
    public void SwitchControlsToLeft() {
        ZoneStart = 0f;
        ZoneWidth = 0.25f;
    }
    public void SwitchControlsToRight() {
        ZoneStart = 0.5f;
        ZoneWidth = 0.25f;
    }

    public void P1LeftButtonPress() {
        P1LeftButton.PressedFXOn();
    }
    public void P1LeftButtonUp() {
        P1LeftButton.PressedFXOff();
    }
    public void P1RightButtonPress() {
        P1RightButton.PressedFXOn();
    }
    public void P1RightButtonUp() {
        P1RightButton.PressedFXOff();
    }
    public void P2LeftButtonPress() {
        P2LeftButton.PressedFXOn();
    }
    public void P2LeftButtonUp() {
        P2LeftButton.PressedFXOff();
    }
    public void P2RightButtonPress() {
        P2RightButton.PressedFXOn();
    }
    public void P2RightButtonUp() {
        P2RightButton.PressedFXOff();
    }

    //helper methods
    private void PressButton(int button) {
        if (button == 0) {
            GameMaster.GM.StartMovingLeftP1();
            P1LeftButtonPress();
        } else if (button == 1) {
            GameMaster.GM.StartMovingRightP1();
            P1RightButtonPress();
        } else if (button == 2) {
            GameMaster.GM.StartMovingLeftP2();
            P2LeftButtonPress();
        } else {
            GameMaster.GM.StartMovingRightP2();
            P2RightButtonPress();
        }
    }
    private void ReleaseButton(int button) {
        if (button == 0) {
            P1LeftButtonUp();
        } else if (button == 1) {
            P1RightButtonUp();
        } else if (button == 2) {
            P2LeftButtonUp();
        } else {
            P2RightButtonUp();
        }
    }
}
