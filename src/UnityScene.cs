using UnityEngine;

/// <summary>
/// The global object's entry to its network client and UI system, as the scene joins them.
/// </summary>
public class UnityScene : MonoBehaviour
{
	public ARCameraNetwork network;
	public UiSystem uiSystem;
}
