/*
 * Holds one shop slot's labels, icon texture and disable panel.
 */
using UnityEngine;

public class UIItem : MonoBehaviour {
  public UILabel[] text;
	public UITexture icon;
  public GameObject panelDisable;
}
