/*
 * Builds a row of dot sprites, one per item, with the current item highlighted. Each SetBar call
 * destroys the old dots and makes new ones from the dot prefab.
 */
using UnityEngine;

public class UIDotBar : MonoBehaviour {
	public GameObject dot;
	public string[] dotSprites;
	
	public int count;
	public int current;
	
	public GameObject[] sprites;
	
	public float width = 15;
	public float depth = -680;
	public Vector3 localScale = new Vector3(10, 9, 1);
	
	void Start () {
		SetBar(count, current);
	}
	
	public void SetBar(int _count, int _current){
		count = _count;
		current = _current;
		
		if(sprites != null && sprites.Length > 0){
			for(int i=0;i<sprites.Length;i++){
				Destroy(sprites[i]);
			}
		}
		
		sprites = new GameObject[count];		
		for(int i=0;i<sprites.Length;i++){
			sprites[i] = (GameObject)Instantiate(dot, Vector3.zero, Quaternion.identity);
			sprites[i].transform.parent = transform;
			sprites[i].transform.localScale = localScale;
			// The dots are centred on the parent. For example, with count 3 and width 15 they sit
			// at x = -15, 0 and 15.
			sprites[i].transform.localPosition = new Vector3((-count / 2f + i + 0.5f) * width, 0, depth);
			// dotSprites needs at least two names: index 1 for the current dot and index 0 for the
			// rest. If _current is out of range, no dot is highlighted.
			if(i == _current){
				sprites[i].GetComponent<UISprite>().spriteName = dotSprites[1];
			}else{
				sprites[i].GetComponent<UISprite>().spriteName = dotSprites[0];
			}
		}
	}
}
