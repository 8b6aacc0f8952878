using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MirrorCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
		MirrorFlipCamera (GetComponent<Camera> ());
	}

	// Update is called once per frame, useless now
	void Update () {
		
	}

	/// <summary>
	/// Flips the projection on Y to mirror the view vertically.
	/// </summary>
	void MirrorFlipCamera(Camera camera)
	{
		Matrix4x4 mat = camera.projectionMatrix;
		mat = mat * Matrix4x4.Scale (new Vector3 (1, -1, 1));

		camera.projectionMatrix = mat;
	}
}
