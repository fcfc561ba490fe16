using UnityEngine;

public class deactivate : MonoBehaviour {

	void deactivateObject()
	{
#if UNITY_IOS
		Handheld.StopActivityIndicator();
		#endif

		this.gameObject.SetActive(false);
	}

}
