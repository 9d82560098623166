/*
 * Unity component that hides its object on enable and starts an ad-mediation test on click.
 */
using UnityEngine;

public class UITestAds : MonoBehaviour {
	
	void OnEnable () {
		gameObject.SetActive(false);
	}

	void OnClick(){
		MobusiMediation.InitTest ("YOUR_MOBUSI_ACCESS_TOKEN");
	}
}
