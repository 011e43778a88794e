/*
 * Scrolls one shared material's texture by adding uvAnimationRate times frame time to an offset.
 */
using UnityEngine;

public class ScrollingUVs : MonoBehaviour {
	public int materialIndex = 0;
	public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
	public string textureName = "_MainTex";
	
	Vector2 uvOffset = Vector2.zero;

	void LateUpdate() {
		// The offset still grows while the renderer is disabled.
		uvOffset += (uvAnimationRate * Time.deltaTime);
		if (renderer.enabled) {
			renderer.sharedMaterials[materialIndex].SetTextureOffset(textureName, uvOffset);
		}
	}
}
