using UnityEngine;

/// <summary>
/// The global object's entry to its network client and UI system, found on it or its children.
/// </summary>
public class UnityScene : MonoBehaviour
{
	public ARCameraNetwork network;
	public UiSystem uiSystem;

	private void Awake()
	{
		if(network == null)
		{
			network = GetComponentInChildren<ARCameraNetwork>(true);
		}
		if(uiSystem == null)
		{
			uiSystem = GetComponentInChildren<UiSystem>(true);
		}
	}
}
