/*
 * Unity component holding an Inspector-assignable button object; Update runs each frame but does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class HotkeyBehaviour : MonoBehaviour {
    public GameObject examineButton;

    private void Update() { }
}
