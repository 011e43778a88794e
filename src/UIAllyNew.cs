/*
 * Holds references to an ally's health bar and ship-type textures; its Start and Update do
 * nothing.
 */
using UnityEngine;

public class UIAllyNew : MonoBehaviour
{
    public GUITexture hpBar;
    public GUITexture shipType;
    public Texture2D[] shipTypeTextures;

    private void Start()
    {}

    private void Update()
    {}
}
