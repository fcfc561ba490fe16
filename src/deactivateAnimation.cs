/*
 * Disables the Animator component on this same object when deactivate is called.
 */
using UnityEngine;

public class deactivateAnimation : MonoBehaviour {

	public void deactivate()
	{
		GetComponent<Animator>().enabled = false;
	}
}
