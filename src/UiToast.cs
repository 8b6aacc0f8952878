/*
 * Shows a message text and destroys its own object once an animation reports it has finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiToast : MonoBehaviour, IAnimationHandler
{
    public Text text;

    public void SetText(string msg)
    {
        text.text = msg;
    }

    public void OnAnimationFinish(string animation)
    {
        gameObject.transform.parent = null;
        Destroy(gameObject);
    }
}
