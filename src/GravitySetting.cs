using UnityEngine;

public class GravitySetting : MonoBehaviour
{

    public Vector3 m_Gravity;

    // Use this for initialization
    void Start ()
    {

    }

    // Update is called once per frame
    void Update ()
    {

    }

    /// <summary>
    /// Set in Awake so gravity is in place before any Start or physics step.
    /// </summary>
    void Awake ()
    {
        Physics.gravity = m_Gravity;
    }
}
