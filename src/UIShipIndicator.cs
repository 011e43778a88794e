/*
 * Exposes a label and a sprite as public fields, with no logic.
 */
using UnityEngine;

public class UIShipIndicator : MonoBehaviour {
	public UILabel name;
	public UISprite sprite;	
}
