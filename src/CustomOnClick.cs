/*
 * Delegate signatures for click, pointer-enter and pointer-exit handlers, each taking a
 * GameObject.
 */
using UnityEngine;

public delegate void OnClickEventDelegate(GameObject button);
public delegate void PointerEnterEventDelegate(GameObject button);
public delegate void PointerExitEventDelegate(GameObject button);
