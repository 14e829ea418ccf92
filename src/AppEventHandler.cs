using UnityEngine;

public class AppEventHandler {
    // Turns off every button under the panel, so that a tap during a transition starts nothing.
    public static void DisableAllButtons(GameObject panel) {
        UIButton[] buttons = panel.GetComponentsInChildren<UIButton>();
        for (var i = 0; i < buttons.Length; i++) {
            buttons[i].isEnabled = false;
        }
    }
}
