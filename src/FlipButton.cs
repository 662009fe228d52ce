/*
 * Toggles which side the block generator sits on, mirrors the button, and persists the choice
 * under save key "d". On start, a saved true flips the generator and the button once, and a
 * missing key is created as false. Each press flips both, swaps the sprite based on the old saved
 * value, and stores its negation.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlipButton : MonoBehaviour {

    public Sprite flipButtonSprite;
    public Sprite flipButtonSpriteAnother;

    private GameObject blockGeneratorObject;

	void Start () {
        blockGeneratorObject = GameObject.Find("BlockGenerator");
        if (SaveLoadSystem.Exists("d")) {
            if ((bool)SaveLoadSystem.Load("d")) {
                blockGeneratorObject.GetComponent<BlockGeneratorView>().FlipSide();
                UnityUtil.SetLocalPositionX(transform, -transform.localPosition.x);
                GetComponent<Image>().sprite = flipButtonSpriteAnother;
            }
        } else {
            SaveLoadSystem.Save("d", false);
        }

    }

    void Update () {

	}

    public void OnButtonPushed() {
        blockGeneratorObject.GetComponent<BlockGeneratorView>().FlipSide();
        UnityUtil.SetLocalPositionX(transform, -transform.localPosition.x);
        // Reads the value before it is toggled, so a saved true switches back to the default
        // sprite.
        if ((bool)SaveLoadSystem.Load("d")) {
            GetComponent<Image>().sprite = flipButtonSprite;
        } else {
            GetComponent<Image>().sprite = flipButtonSpriteAnother;
        }
        SaveLoadSystem.Save("d", !(bool)SaveLoadSystem.Load("d"));
    }
}
