/*
 * Holds one touch, whether it moved, and a list of colliders.
 */
using UnityEngine;
using System.Collections;

public class Finger {
   public Touch 					touch;
    public bool 					moved = false;
    public ArrayList                colliders = new ArrayList();
}
