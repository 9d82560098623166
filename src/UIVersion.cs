/*
 * Shows the app bundle version, prefixed with "v", on this object's UILabel.
 */
using UnityEngine;

public class UIVersion : MonoBehaviour
{
	private UILabel label;


	// Use this for initialization
	void Start ()
	{
		label = GetComponent<UILabel>();			
		label.text = "v" + AppEventHandlerData.Instance.BundleVersion;
	}
}
