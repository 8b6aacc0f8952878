/*
 * Static read-only wrappers that expose the current screen height and width in pixels.
 */
using UnityEngine;

public class UniWebViewHelper
{

    public static int screenHeight
    {
        get
        {
            return Screen.height;
        }
    }

    public static int screenWidth
    {
        get
        {
            return Screen.width;
        }
    }
}
