/*
 * Shows a hint browser. Start builds ten hint buttons under dragItemParent, each storing its index
 * as a command parameter aimed at this object. OnDisplayHint shows the chosen hint's localized
 * text and highlights that hint's button.
 */
using UnityEngine;

public class HintDialog : SceneController
{
	private const int hintCount = 10;
	private UISlicedSprite[] hintBG = new UISlicedSprite[hintCount];
	public UILabel content;
	public Transform dragItemParent;
	private Vector3 contentPositionOri;
	
	// Use this for initialization
	void Start()
	{
		for (int i = 0; i < hintCount; i ++)
		{
            GameObject go = InstantiateObject("UI/Widgets/HintItem", dragItemParent, Vector3.zero, Vector3.zero, Vector3.one);
            UIButtonMessageProp message = go.GetComponentInChildren<UIButtonMessageProp>();
			message.commandParam = i;
            message.target = gameObject;
            UILabel lb = go.GetComponentInChildren<UILabel>();
            lb.text = Language.Get(string.Format("Hint Title {0}", i));

            hintBG[i] = go.GetComponentInChildren<UISlicedSprite>();
		}
        content.text = Language.Get("Tap the hint topics below");
        // Saved so later shifts are computed from the original position rather than accumulating.
        contentPositionOri = content.transform.localPosition;
	}

    void OnDisplayHint(int _hintId)
    {
        content.text = Language.Get(string.Format("Hint {0}", _hintId));
        content.pivot = UIWidget.Pivot.Left;
        // With the pivot now left, x moves left by half the line width from the saved x; a
        // lineWidth of 400 puts it 200 units left.
        content.transform.localPosition = new Vector3(contentPositionOri.x - content.lineWidth / 2, content.transform.localPosition.y, content.transform.localPosition.z);
        for (int i = 0; i < hintCount; i++)
        {
            if (hintBG[i] != null)
            {
                // The selected hint gets one sprite and every other button is reset, so only one
                // stays highlighted.
                if (i == _hintId)
                {
                    hintBG[i].spriteName = "u18_btn_ds";
                }
                else
                {
                    hintBG[i].spriteName = "u18_btn_bs";
                }
            }
        }
    }


	// Update is called once per frame
	void Update() 
	{
	
	}
}
