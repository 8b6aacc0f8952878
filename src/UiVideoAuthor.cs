/*
 * Fills the author label once at start with the platform nickname followed by a fixed suffix.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiVideoAuthor : MonoBehaviour
{
    public Text author;

    private string nickName;

    void Start()
    {
        if (string.IsNullOrEmpty(nickName))
        {
            nickName = PlatformHelper.GetNickName();
            author.text = nickName + " 作品";
        }
    }
}
