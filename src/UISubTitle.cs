/*
 * Inspector references for a subtitle: its text, background, icon and speaker label.
 */
using UnityEngine;

public class UISubTitle : MonoBehaviour {

    public UILabel subTitle;
    public GameObject bg;
    public UITexture icon;
    public UILabel chatName;

}
