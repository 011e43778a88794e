/*
 * Pins a group of GUI textures to the screen point 300 units in front of a target, keeping each
 * texture's own scaled offset from that point.
 */
using UnityEngine;

public class UIAimCenter : MonoBehaviour
{
    public GUITexture[] guiTextures;
    
    public Transform target;
    
    private Rect[] guiOffsets;
    
    private Vector3 screenPos;
    
    private void Start()
    {
        SaveMarkOffset();
    }
    
    /// <summary>
    /// Must run before UpdateMark. It stores each inset multiplied by Constant.guiFactor; for
    /// example, an x of -16 with factor 2 gives an offset of -32.
    /// </summary>
    public void SaveMarkOffset()
    {
        guiOffsets = new Rect[guiTextures.Length];
        for (int i = 0;i < guiTextures.Length;i++)
        {
            guiOffsets[i] = new Rect(guiTextures[i].pixelInset.x * Constant.guiFactor,
                guiTextures[i].pixelInset.y * Constant.guiFactor,
                guiTextures[i].pixelInset.width * Constant.guiFactor,
                guiTextures[i].pixelInset.height * Constant.guiFactor);
        }
    }
    
    public void UpdateMark()
    {
        if (Camera.main != null)
        {
            // With the projected x at 400 and an offset of -32, the texture's left edge lands at
            // 368; positions are floored to whole pixels.
            screenPos = Camera.main.WorldToScreenPoint(target.position + (target.forward * 300));
            for (int i = 0;i < guiTextures.Length;i++)
            {
                guiTextures[i].pixelInset = new Rect(Mathf.Floor(screenPos.x + guiOffsets[i].x),
                    Mathf.Floor(screenPos.y + guiOffsets[i].y), guiOffsets[i].width, guiOffsets[i].height);
            }
        }
    }
}
