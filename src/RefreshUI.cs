/*
 * At Start refreshes the panel's widgets pixel-perfect, then sends Update to the panel and its
 * children if it has a UIPanel.
 */
using UnityEngine;

public class RefreshUI : MonoBehaviour {
    public GameObject NGUIPanel;
    void Start () {
        retinaProUtil.sharedInstance.refreshAllWidgetsPixelPerfect(NGUIPanel);
        UIPanel UIModalPanel = NGUIPanel.GetComponent<UIPanel>();
        if (UIModalPanel != null) {
            UIModalPanel.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
        }
    }
}
