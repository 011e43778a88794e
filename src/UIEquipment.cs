/*
 * Holds references to the widgets of one equipment entry for other code to fill in. It has no
 * behaviour of its own.
 */
using UnityEngine;

public class UIEquipment : MonoBehaviour {
	public UITexture icon;
	public UITexture equiped;
	public UISprite equipedSquare;
	
	public UISprite selected;
	public UISprite disabled;
	
	public UILabel name;
	public UILabel[] labels;
	public UILabel[] values;
	public UISprite[] shipTypes;
	public UILabel price;

	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
