// Stand-in for the NGUI user-interface kit (UICamera, UIPanel, UIWidget, UISprite, UIButton):
// nothing is drawn; the host's tap is UICamera.Click.
using System;
using UnityEngine;

public static class UICamera {
    public class MouseOrTouch {
        public GameObject current;
    }

    public static GameObject genericEventHandler;
    public static MouseOrTouch currentTouch;

    // A tap on the object: ignored when it is inactive or its button is disabled.
    public static void Click(GameObject target) {
        UIButton button = target.GetComponent<UIButton>();
        if (!target.activeInHierarchy || (button != null && !button.isEnabled)) {
            return;
        }
        GameObject handler = genericEventHandler;
        currentTouch = new MouseOrTouch { current = target };
        target.SendMessage("OnClick");
        if (handler != null && handler != target) {
            handler.SendMessage("OnClick");
        }
        currentTouch = null;
    }
}

public class UIPanel : MonoBehaviour {
}

public class UIWidget : MonoBehaviour {
    public float alpha = 1f;

    public void MakePixelPerfect() {
        Vector3 p = transform.position;
        transform.position = new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), (float)Math.Round(p.z));
    }
}

public class UISprite : UIWidget {
    public string spriteName;
}

public class UIButton : MonoBehaviour {
    public bool isEnabled = true;
}
