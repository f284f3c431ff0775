/*
 * Serializable pairing of an id with a sprite.
 */
using UnityEngine;

[System.Serializable]
public class SpriteDevice {
    public int id;
    public Sprite sprite;
}
