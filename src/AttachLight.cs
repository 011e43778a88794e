/*
 * Spawns one copy of each light prefab on every child named by its prefix plus a two-digit count,
 * then removes this component.
 */
using UnityEngine;

public class AttachLight : MonoBehaviour {
	
	public string[] attachmentPrefix = new string[1];
	public GameObject[] lightPrefab = new GameObject[1];
	public Vector3 scale = new Vector3(0, 0, 0);
	
	// Use this for initialization
	void Start () {
		for (int i=0; i<this.attachmentPrefix.Length; i++) {	
			int index = 1;
		
			// With prefix "Lamp", index 1 formats to "Lamp01"; the search stops at the first
			// missing number.
			Transform attachment = transform.Find(string.Format("{0}{1:00}", attachmentPrefix[i], index));
			
			while(attachment != null) {
				GameObject light = (GameObject)Instantiate(this.lightPrefab[i], attachment.position, Quaternion.identity);
				
				if (this.scale != Vector3.zero) {
					light.transform.localScale = this.scale;
				}
				
				light.transform.parent = attachment;
				
				index++;
				
				attachment = transform.Find(string.Format("{0}{1:00}", attachmentPrefix[i], index));
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Removing the component after its first frame keeps it a one-time setup.
		Destroy (this);
	}
}
