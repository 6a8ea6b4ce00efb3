using UnityEngine;

// the scroll speeds, public to the inspector; ScrollingScript.cs sets and uses them
public partial class ScrollingScript : MonoBehaviour {
    /// <summary>
    /// These are public fields, so values set in the inspector replace the default of 0.
    /// </summary>
    public float scrollSpeed;
    public float scrollSpeed2;
}
