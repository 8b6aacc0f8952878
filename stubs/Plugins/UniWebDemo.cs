// Stands in for the web-view plug-in's demo (UniWebDemo); the web view is a browser, so its alerts are recorded and printed.
using System.Collections.Generic;
using UnityEngine;

public class UniWebDemo : MonoBehaviour
{
	public readonly List<string> Alerts = new List<string>();

	public void ShowAlertInWebview(float time, bool first)
	{
		Alerts.Add(time + "|" + first);
		Debug.Log("[webview] alert: hit after " + time + " s" + (first ? " (first)" : ""));
	}
}
