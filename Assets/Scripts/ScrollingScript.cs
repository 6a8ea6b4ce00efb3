/*
 * Scrolls this object's material texture continuously, with an offset from elapsed time multiplied
 * by two speeds.
 */
using UnityEngine;

public partial class ScrollingScript : MonoBehaviour {

    public ScrollingScript() {
        scrollSpeed = 0.9f;
        scrollSpeed2 = 0.9f;
    }

    void FixedUpdate() {
        float speedA = Time.time * scrollSpeed;
        float speedB = Time.time * scrollSpeed2;

        // Offset grows from total elapsed time; with defaults at 10 seconds it is (9, -9).
        renderer.material.mainTextureOffset = new Vector2(speedB, -speedA);
    }
}
