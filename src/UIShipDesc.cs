using UnityEngine;

public class UIShipDesc : MonoBehaviour {
	public UILabel[] labels;
	public UILabel[] texts;
	public UISprite[] sprites;
	public UITexture[] textures;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
