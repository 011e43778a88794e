/*
 * Keeps a GUIText over a target's world position plus targetOffset, moving it far off screen when
 * that point is behind the camera or outside the screen. When Constant.guiFactor is below 1, Start
 * scales the offset and swaps in " Small" fonts and materials from Resources/Fonts. SetText stores
 * the text so a call before Start still takes effect.
 */
using UnityEngine;

public class TextFollow : MonoBehaviour {
	public Transform target;
	public Vector3 targetOffset = new Vector3(0, 250, 0);
	
	private GUIText guiText;
	
	string text;
	
	void Start () {
		guiText = GetComponent<GUIText>();
		guiText.text = text;
		
		if (Constant.guiFactor < 1)
		{
			guiText.pixelOffset = guiText.pixelOffset*Constant.guiFactor;
			guiText.font = (Font)Resources.Load("Fonts/"+guiText.font.name + " Small");
			if (guiText.material != null)
			{
				// Runtime material instances carry a " (Instance)" suffix, which is removed to get
				// the asset name.
				string _originalMaterName = guiText.material.name.Replace(" (Instance)", string.Empty);
			    guiText.material = (Material)Resources.Load("Fonts/"+_originalMaterName + " Small");
			}
			
			
		}
		
		
	}
	
	void Update () {
		CheckBoundary();
	}
	
	void CheckBoundary()
	{
		Vector3 _targetPos = Camera.main.WorldToScreenPoint(target.position + targetOffset);
		
		if (_targetPos.x > 0 && _targetPos.x < Screen.width && _targetPos.y > 0 && _targetPos.y < Screen.height && _targetPos.z > 0)
		{
			guiText.pixelOffset = new Vector2(_targetPos.x, _targetPos.y);
		}
		else
		{
			// Setting 10000 on both axes puts the text beyond any normal screen edge instead of
			// disabling it.
			guiText.pixelOffset = Vector2.one*10000;
		}
		// The transform is held at zero so that pixelOffset alone sets the screen position.
		transform.position =  Vector3.zero;
	}
	
	public void SetText(string _text)
	{
		if (guiText != null)
		{
			guiText.text = _text;
		}
		text = _text;
	}
}
