/*
 * Component holding sprites for three flow colours and two mask textures; its Start and Update do
 * nothing.
 */
using UnityEngine;

[System.Serializable]
public class TrailFlow : MonoBehaviour {
    public Sprite flowRedSprite;
    public Sprite flowBlueSprite;
    public Sprite flowYellowSprite;
    public Texture clockMask;
    public Texture counterClockMask;


    void Start() {}

    void Update() {}
}
