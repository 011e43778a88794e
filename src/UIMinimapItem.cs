/*
 * Places a marker for a target on a minimap, either by moving its own GUITexture or, when it has
 * none, by drawing a rotated texture in OnGUI. Both paths take the target's world offset from the
 * player on x and z, scale it by mapFactor and add mapOffset. The marker shows only while that
 * offset stays within mapSizeHalf plus the marker size. Start scales the sizes by
 * Constant.guiFactor and looks up the player and GMManager.
 */
using UnityEngine;

public class UIMinimapItem : MonoBehaviour {
	public Transform target;
	public Vector3 targetPos;
	public Texture2D minimapItem;
	public Vector2 mapSize = new Vector2(199, 143);
	public Vector2 mapSizeReal = new Vector2(3980, 2860);
	public Vector2 mapSizeHalf = new Vector2(1990, 1430);
	public Vector2 mapOffset = new Vector2(858, -139);
	private float mapFactor = 0.1f;
	private Rect minimapPI = new Rect(-92, 200, 184, 174);
	public Vector2 minimapSize = new Vector2(22, 28);
	
	private GUITexture gui;
	private GMManager _gmManager;
	private Transform player;
	
	void Start ()
	{
		// Converts the group rect to screen GUI coordinates, centred horizontally and measured
		// down from the top. With guiFactor 1 on a 1024×768 screen it starts at (420, 568).
		minimapPI = new Rect(Screen.width/2 + minimapPI.x*Constant.guiFactor, 
		                     Screen.height - minimapPI.y*Constant.guiFactor, 
		                     minimapPI.width*Constant.guiFactor, 
		                     minimapPI.height*Constant.guiFactor);
		
		player = GameObject.FindWithTag("Player").GetComponent<Transform>();
		gui = GetComponent<GUITexture>();
		if(gui != null)
		{
			gui.pixelInset = new Rect(gui.pixelInset.x, 
			                          gui.pixelInset.y, 
			                          gui.pixelInset.width, 
			                          gui.pixelInset.height);
		}
		// World-to-map scale from the unscaled sizes: 199 / 3980 = 0.05 map pixels per world unit,
		// times guiFactor; it must be computed before mapSize is scaled.
		mapFactor = mapSize.x/mapSizeReal.x*Constant.guiFactor;
		mapSize = new Vector2(mapSize.x*Constant.guiFactor, mapSize.y*Constant.guiFactor);
		mapOffset = mapOffset*Constant.guiFactor;
		
		if(target != null)
		{
			targetPos = target.position;
		}
		GameObject _gmmanagerObject = GameObject.FindGameObjectWithTag("GameController");
		if(_gmmanagerObject != null)
		{
			_gmManager = _gmmanagerObject.GetComponent<GMManager>();
		}
		
		minimapSize = minimapSize*Constant.guiFactor;
	}
	// Update is called once per frame
	void Update () 
	{
		if(player != null
		   && gui != null)
		{
			if(target != null)
			{
				targetPos = target.position;
			}
			Vector3 _distance = targetPos - player.position;
			// The target's x and z distances from the player are each compared with half the map's
			// world size plus the marker's pixel size.
			if(mapSizeHalf.x + gui.pixelInset.width > Mathf.Abs(_distance.x) &&
			   mapSizeHalf.y + gui.pixelInset.height > Mathf.Abs(_distance.z))
			{
				gui.enabled = true;
				// GUITexture insets grow upward, so a positive z offset moves the marker up.
				gui.pixelInset = new Rect(mapOffset.x + _distance.x*mapFactor,
				                          mapOffset.y + _distance.z*mapFactor,
				                          gui.pixelInset.width,
				                          gui.pixelInset.height);
			}
			else
			{
				gui.enabled = false;
			}
		}
	}

	void OnGUI()
	{
		// Nothing is drawn while the GMManager is inactive.
		if(_gmManager != null && !_gmManager.isActive)
		return;
		if(gui == null)
		{
			if(target != null)
			{
				targetPos = target.position;
			}
			Vector3 _distance = targetPos - player.position;
			if(mapSizeHalf.x + minimapSize.x > Mathf.Abs(_distance.x) &&
			   mapSizeHalf.y + minimapSize.y > Mathf.Abs(_distance.z))
			{
				float _angle = (target != null)?(target.rotation.eulerAngles.y):(0);
				// GUI coordinates grow downward, so z is subtracted here. The pivot is the
				// marker's centre, so it turns in place by the target's yaw.
				Vector2 _pivotPoint = new Vector2(mapOffset.x + _distance.x*mapFactor + minimapSize.x/2, mapOffset.y - _distance.z*mapFactor + minimapSize.y/2);
				
				// Drawing is relative to minimapPI and clipped to it.
				GUI.BeginGroup(minimapPI);
				GUIUtility.RotateAroundPivot(_angle, _pivotPoint);
				GUI.DrawTexture(new Rect(mapOffset.x + _distance.x*mapFactor,
				                         mapOffset.y - _distance.z*mapFactor,
				                         minimapSize.x,
				                         minimapSize.y),
				                minimapItem,
				                ScaleMode.ScaleToFit,
				                true,
				                0);
				GUI.EndGroup();
			}
		}
	}
}
