/*
 * Keeps a GUITexture marker, and an optional name label, pinned on screen over a scene transform.
 * Start scales the texture's inset by Constant.guiFactor and records the label's offset from the
 * texture. Update projects mapItem through Camera.main each frame and moves both to that point.
 * Both are hidden while the point lies outside the screen plus a 120 px margin.
 */
using UnityEngine;

public class UIStarMapItem : MonoBehaviour {
    private static UIStarMapItem currentPressedMapItem = null;

    public Transform mapItem;
    public string name = "ST - SUNFISH";

    public GUIText guiName;

    private Rect pixelInsetOri;
    private Vector2 pixelOffsetName;

    private GUITexture gui;

    private int dragThreshold = 100;

    

    // Use this for initialization
    void Start() {
        gui = GetComponent<GUITexture>();

        // The inset is relative to the projected point: (-16,-16,32,32) with guiFactor 2 becomes
        // (-32,-32,64,64).
        pixelInsetOri = new Rect(gui.pixelInset.x * Constant.guiFactor, gui.pixelInset.y * Constant.guiFactor, gui.pixelInset.width * Constant.guiFactor, gui.pixelInset.height * Constant.guiFactor);
        if (guiName != null)
        {
            // The label keeps its designed offset from the texture corner, scaled the same way.
            pixelOffsetName = (guiName.pixelOffset - new Vector2(gui.pixelInset.x, gui.pixelInset.y)) * Constant.guiFactor;
            guiName.text = name;
        }        

    }

    void SetGuiActive(bool _status)
    {
        gui.enabled = _status;
        if (guiName != null)
        {
            guiName.enabled = _status;
        }
    }



    // Update is called once per frame
    void Update() {
        // With no camera the marker stays as it was.
        Camera c = Camera.main;
        if (c != null)
        {
            Vector3 onScreen = c.WorldToScreenPoint(mapItem.position);


            // A point at x = -100 still counts as visible, so markers slide off the edge instead
            // of vanishing at it.
            if (onScreen.x >= -120 && onScreen.x < Screen.width + 120
                && onScreen.y >= -120 && onScreen.y < Screen.height + 120)
            {
                if (!gui.enabled)
                {
                    SetGuiActive(true);
                }
                gui.pixelInset = new Rect(onScreen.x + pixelInsetOri.x, onScreen.y + pixelInsetOri.y,
                    pixelInsetOri.width, pixelInsetOri.height);

                if (guiName != null)
                {
                    guiName.pixelOffset = new Vector2(gui.pixelInset.x + pixelOffsetName.x,
                    gui.pixelInset.y + pixelOffsetName.y);
                }
            }
            else if(gui.enabled)
            {
                SetGuiActive(false);
            }
        }
    }
}
