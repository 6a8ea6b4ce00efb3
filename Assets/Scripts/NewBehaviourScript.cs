using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {
    /// <summary>
    /// Unity creates this component itself; adding it with new is not supported.
    /// </summary>
    public NewBehaviourScript() {
    }

    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }
}
