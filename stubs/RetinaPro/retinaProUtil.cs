// Stand-in for the retinaPro asset's utility: makes every widget under a root pixel-perfect.
using UnityEngine;

public class retinaProUtil {
    public static readonly retinaProUtil sharedInstance = new retinaProUtil();

    public void refreshAllWidgetsPixelPerfect(GameObject root) {
        foreach (UIWidget widget in root.GetComponentsInChildren<UIWidget>()) {
            widget.MakePixelPerfect();
        }
    }
}
