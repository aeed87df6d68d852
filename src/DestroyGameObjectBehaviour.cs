/*
 * Destroys the GameObject this component is attached to when DestroyInstance is called; Unity
 * removes it at the end of the frame.
 */
using UnityEngine;

public class DestroyGameObjectBehaviour : MonoBehaviour 
{
	public void DestroyInstance()
	{
		Destroy(gameObject);
	}
}
