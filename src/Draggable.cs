/*
 * Lets the mouse drag a 2D object. On a button press it checks whether the cursor overlaps a
 * collider carrying this object's name. While the button is held, it moves the object by each
 * frame's cursor delta and raises draggingEvent. On release it raises dropEvent. With limitArea
 * set, any step that takes the object's box corners outside draggableArea is undone.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class DropEvent : UnityEvent<GameObject> {}
[System.Serializable]
public class DraggingEvent : UnityEvent<GameObject> {}

[RequireComponent (typeof(BoxCollider2D))]
public class Draggable : MonoBehaviour {
    public bool limitArea;
    public BoxCollider2D draggableArea;
    [SerializeField]
    private Vector3 origin;
    [SerializeField]
    private Vector3 last;
    private bool dragging;

    public DropEvent dropEvent = new DropEvent();
    public DraggingEvent draggingEvent = new DraggingEvent();

    private void Start() {
    }
    void Update () {
        if (Input.GetMouseButtonDown (0)) {
            Collider2D[] cols = Physics2D.OverlapPointAll (Camera.main.ScreenToWorldPoint (Input.mousePosition));
            foreach (var each in cols) {
                // Matching is by GameObject name, so any collider with the same name under the
                // cursor starts the drag.
                if (each.name == this.name) {
                    MouseDown ();
                    dragging = true;
                }
            }
        } else if (dragging && !Input.GetMouseButtonUp (0)) {
            MouseDrag ();
        }else if (dragging) {
            MouseUp ();
            dragging = false;
        }
    }

    private void MouseDown () {
        origin = Camera.main.ScreenToWorldPoint (Input.mousePosition);
        last = origin;
    }

    private void MouseDrag () {
        Vector3 offset = Camera.main.ScreenToWorldPoint (Input.mousePosition) - last;
        // The z component is zeroed so the camera's depth does not push the object off its plane.
        offset.z = 0;
        transform.Translate (offset);
        last = Camera.main.ScreenToWorldPoint (Input.mousePosition);
        // Both the min and max corners of this object's box must lie inside the area, or the step
        // is reversed; last still holds the new cursor position, so the next step measures from
        // there.
        if (limitArea && 
            !(
                draggableArea.OverlapPoint (GetComponent<BoxCollider2D>().bounds.min)
                && draggableArea.OverlapPoint (GetComponent<BoxCollider2D>().bounds.max)
            )
            ) {
            transform.Translate (-offset);
        }

        draggingEvent.Invoke (gameObject);
    }

    private void MouseUp () {
        dropEvent.Invoke (gameObject);
    }
}
