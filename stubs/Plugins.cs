// Stand-ins for the game's other plug-ins, each plain: Google Analytics (the fields it is given), OneAudience
// (init), the carousel of promotions, NGUI's UILabel (logs the text it would display) and a native dialog that
// the host answers.
using System;
using System.Collections;
using UnityEngine;

/// <summary>Stand-in for the Google Analytics plug-in: holds its settings.</summary>
public class GoogleAnalyticsV3 : MonoBehaviour
{
	public string IOSTrackingCode;
	public string androidTrackingCode;
	public string productName;
	public string bundleIdentifier;
	public string bundleVersion;
}

/// <summary>Stand-in for the OneAudience SDK.</summary>
public class OneAudienceUnity : MonoBehaviour
{
	public void init(string appKey)
	{
		Debug.Log("OneAudienceUnity: init " + appKey);
	}
}

/// <summary>
/// Stand-in for the promotions carousel: shown on start only when showOnStart is set, then closed after the
/// timeout.
/// </summary>
public class CarouselPromotionsViewController : MonoBehaviour
{
	public bool showOnStart;

	public void ShowIfMustShowOnStart(Action<bool> shown, Action closed, float timeout)
	{
		shown(showOnStart);
		if (showOnStart)
		{
			StartCoroutine(close(closed, timeout));
		}
	}

	private IEnumerator close(Action closed, float timeout)
	{
		yield return new WaitForSeconds(timeout);
		closed();
	}
}

/// <summary>Stand-in for NGUI's label: logs the text it would display.</summary>
public class UILabel : MonoBehaviour
{
	private string shownText;

	public string text
	{
		get { return shownText; }
		set
		{
			shownText = value;
			Debug.Log("UILabel: " + value);
		}
	}
}

/// <summary>Stand-in for the native dialog: the host presses yes or no on the last one shown.</summary>
public class Dialog
{
	public static Dialog Shown;
	public event Action<bool> OnComplete;

	public static Dialog Create(string title, string message, string yes, string no)
	{
		Debug.Log("Dialog: " + title + ": " + message + " [" + yes + "/" + no + "]");
		Shown = new Dialog();
		return Shown;
	}

	public void Press(bool yes)
	{
		if (OnComplete != null)
		{
			OnComplete(yes);
		}
	}
}
