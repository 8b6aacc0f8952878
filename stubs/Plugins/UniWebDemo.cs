// Stands in for the web-view plug-in's demo (UniWebDemo); the web view is a browser, so its alerts are printed.
using UnityEngine;

public class UniWebDemo : MonoBehaviour
{
	public void ShowAlertInWebview(float time, bool first)
	{
		Debug.Log("[webview] alert: hit after " + time + " s" + (first ? " (first)" : ""));
	}
}
