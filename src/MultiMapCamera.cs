using UnityEngine;

public class MultiMapCamera : MonoBehaviour {
    public MultiMapCamera()
    {

    }

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
		if(transform.parent != null)
        {
            // This keeps a fixed world-space offset from the parent, ignoring the parent's
            // rotation and scale.
            transform.position = transform.parent.position + WorldTranslation;
        }
	}

    public Vector3 WorldTranslation { get; set; }
}
