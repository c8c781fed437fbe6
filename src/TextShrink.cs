/*
 * Scales the parent object along a curve. Each frame t grows by deltaTime times speed, and the
 * Init callback fires once when t reaches eventTiggerPoint. The object is destroyed once t passes
 * 1. The class also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextShrink : MonoBehaviour {
    public AnimationCurve scale;

    public float speed = 1.0f;
    private float t = 0.0f;
    
    private System.Action trigger;
    public float eventTiggerPoint = 0.5f;
    private bool eventTriggered = false;

    public void Init(System.Action triggerEvent) {
        trigger = triggerEvent;
    }

    // Update is called once per frame
    [ExecuteInEditMode]
    void Update () {
        t += Time.deltaTime * speed;
        if (t > 1f) {
            Destroy(gameObject);
        }
        // For example, with speed 2 and a trigger point of 0.5, the callback fires after about
        // 0.25 seconds.
        if (eventTriggered == false && t >= eventTiggerPoint) {
            eventTriggered = true;
            if (trigger != null) {
                trigger();
            }
        }
        float sc = scale.Evaluate(t);
        gameObject.transform.parent.localScale = new Vector3(sc, sc, sc);
    }
}
