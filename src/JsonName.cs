/*
 * Holds static nickname and score strings that any code can reach without an instance.
 */
using UnityEngine;

public class JsonName : MonoBehaviour {

    public static string nickname;
    public static string score;
}
