using UnityEngine;

/// <summary>
/// Plays a sprite-sheet animation by moving the texture offset across a grid of tiles.
/// </summary>
public class AnimatedTexture : MonoBehaviour
{
    public int uvAnimationTileX = 8; //Here you can place the number of columns of your sheet.
    public int uvAnimationTileY = 1; //Here you can place the number of rows of your sheet.
    public float framesPerSecond = 10.0f; //Set the speed of the animation.
 
 	private Vector2 size;
 	private float accumulatedTime;
 	private int index;
 	private float frameTime;
 	
    void Awake()
    {
	    int colIndex = 0;
	    int rowIndex = 0;
	    size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
	    // Offset is from the top row because UV v runs upward; with 8x1 tiles, size is (0.125, 1).
	    var offset = new Vector2(colIndex*size.x, 1.0f - size.y - rowIndex*size.y);
	    renderer.material.SetTextureOffset ("_MainTex", offset);
	    renderer.material.SetTextureScale("_MainTex", size);
	    // Hidden until Start so the first frame is not drawn with the full sheet.
	    renderer.enabled = false;
	    
	    frameTime = 1.0f / framesPerSecond;
    }
    
    void Start() {
    	renderer.enabled = true;
    	
    	index = 0;
    }

    void Update()
    {
    	accumulatedTime += Time.deltaTime;
    	
    	// Advances at most one frame per update, so low frame rates slow the animation instead of
    	// skipping tiles.
    	if (this.accumulatedTime > frameTime) {
    		this.accumulatedTime -= frameTime;
    		index++;
    	}
    	
    	// Wraps the index over all tiles; with 8x1, index 9 becomes tile 1.
    	index = index % (uvAnimationTileX*uvAnimationTileY);
    	int indexX = index % uvAnimationTileX;
    	int indexY = index / uvAnimationTileX;

    	var offset = new Vector2(indexX*size.x, 1.0f - size.y - indexY*size.y);
		renderer.material.SetTextureOffset ("_MainTex", offset);
		renderer.material.SetTextureScale("_MainTex", size);
   }   
}
