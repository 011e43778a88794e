/*
 * Removes itself on its first Update, so the component lasts a single frame.
 */
using UnityEngine;

public class UIAdjustPosition : MonoBehaviour
{
    public Vector3 localScaleForiPad;
    
    public Vector3 localPositionForiPad = Vector3.zero;
    
    void Awake()
    {}

    void Update()
    {
        Destroy(this);
    }
}
