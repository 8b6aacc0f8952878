/*
 * Measures the seconds from start until this object collides with one named Target, and reports
 * every such hit to the web view demo.
 */
using UnityEngine;

public class UniWebViewCube : MonoBehaviour
{

    public UniWebDemo webViewDemo;

    float startTime;
    bool firstHit = true;
    void Start()
    {
        startTime = Time.time;
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.name == "Target")
        {
            webViewDemo.ShowAlertInWebview(Time.time - startTime, firstHit);
            // Only the first hit passes true; later hits pass false.
            firstHit = false;
        }
    }
}
