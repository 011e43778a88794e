/*
 * Holds a ship's HP, MP and DM values and sizes GUITexture bars to match. The Set...Max methods
 * only store the max and current values without redrawing. SetHp, SetMp and SetDm store the
 * current value and set the bar width to barFullWidth × current ÷ max, with max raised to at least
 * 1 so a zero max never divides by zero.
 */
using UnityEngine;
using System.Collections;

public class UIShipNew : MonoBehaviour {
	public static Hashtable instances;
	
	public Transform target;
	public Texture2D normalTexture;
	public Texture2D targetedTexture;
	private bool targeted = false;
	
	public bool isPressed;
	
	public Texture2D[] shipTypeTextures;

	public Vector2 screenPos;
	
	public GUITexture shipType;
	public GUITexture hpBar;
	public GUITexture mpBar;	
	public GUITexture dmBar;

	private float barFullWidth = 62f;
	
	public float hpMax = 100f;
	public float currentHp = 100f;
	
	public float mpMax = 100f;
	public float currentMp = 100f;	
	
	public float dmMax = 100f;
	public float currentDm = 100f;	

	GameObject sceneManager;
	
	// Use this for initialization
	void Start () {
		sceneManager = GameObject.FindWithTag("GameController");	
	}
	
	// Update is called once per frame
	void LateUpdate () {
	}
	
	public void SetMpMax(float _mpMax, float _mpCurrent) {
		mpMax = _mpMax;
		currentMp = _mpCurrent;
	}
	
	public void SetDmMax(float _dmMax, float _dmCurrent) {
		dmMax = _dmMax;
		currentDm = _dmCurrent;
	}
	
	public void SetHpMax(float _hpMax, float _hpCurrent) {
		hpMax = _hpMax;
		currentHp = _hpCurrent;
	}
	
	public void SetHp(float _hp) {
		currentHp = _hp;
		// For example, hpMax 200 and SetHp(50) give 62 × 50 / 200 = 15.5 pixels. Nothing clamps
		// the width, so a value above max draws wider than 62, and hpBar must be assigned, unlike
		// the MP and DM bars.
		float _wid = barFullWidth * currentHp / Mathf.Max(hpMax, 1f);		
		hpBar.pixelInset = new Rect(hpBar.pixelInset.x, hpBar.pixelInset.y ,_wid, hpBar.pixelInset.height);
	}

	public void SetMp(float _mp) {
		currentMp = _mp;
		if (mpBar != null) {
			float _wid = barFullWidth * currentMp / Mathf.Max(mpMax, 1f);
			mpBar.pixelInset = new Rect(mpBar.pixelInset.x, mpBar.pixelInset.y ,_wid, mpBar.pixelInset.height);
		}
	}
	
	public void SetDm(float _dm) {
		currentDm = _dm;
		if (dmBar != null) {
			float _wid = barFullWidth * currentDm / Mathf.Max(dmMax, 1f);
			dmBar.pixelInset = new Rect(dmBar.pixelInset.x, dmBar.pixelInset.y ,_wid, dmBar.pixelInset.height);
		}
	}
}
