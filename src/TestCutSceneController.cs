using UnityEngine;

public class TestCutSceneController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Loads a camera prefab by name from Resources/Camera and places it at the origin.
	/// </summary>
	void CreateEnterScene(string _scneneName)
	{
		GameObject _scene =  (GameObject)Instantiate(Resources.Load(string.Format("Camera/{0}", _scneneName)), Vector3.zero, Quaternion.identity);
	}
}
