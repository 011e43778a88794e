using UnityEngine;

/// <summary>
/// Thin wrapper that shows the ship filter button with a given delay and duration.
/// </summary>
public class UISelectShip : MonoBehaviour {
	public UIMenuButton guiFilter;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void ShowWithDelay(float _animationDelay)
	{
		// Fixed animation length of 0.75 seconds; only the start delay varies between callers.
		Show(_animationDelay, 0.75f);
	}
	
	/// <summary>
	/// Forwards both timings straight to the filter menu button, which does the animating.
	/// </summary>
	public void Show(float _animationDelay, float _animationTime)
	{
		guiFilter.Show( _animationDelay, _animationTime );		
	}
}
