using UnityEngine;

/// <summary>
/// In Start, caches the first local position once, then moves this object for right-side label
/// pivots. For those, x becomes minus half the label width with integer division, e.g. width 201
/// gives -100.
/// </summary>
public class UILabelPivotSync : MonoBehaviour {

    public UILabel label;
    public UIWidget.Pivot RePivot = UIWidget.Pivot.Center;

    private bool init;
    private Vector3 initpos;

    public void Start() {

        if (init == false) {
            initpos = transform.localPosition;
            init = true;
        }

        // Other pivots restore the cached position; y and z always come from it.
        Vector3 pos = initpos;
        switch (RePivot) {
        case UIWidget.Pivot.TopRight:
        case UIWidget.Pivot.Right:
        case UIWidget.Pivot.BottomRight:
            pos.x = -(label.width/2);
            break;
        }

        transform.localPosition = pos;
    }
}
