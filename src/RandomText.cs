/*
 * Shows a random entry from m_Strings in the Text, on start and on each RandomNext call.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomText : MonoBehaviour
{
    public Text m_Text;
    public string[] m_Strings;

    // Use this for initialization
    void Start()
    {
        RandomNext();
    }

    public void RandomNext()
    {
        // The integer Range leaves out its upper bound, so the index is always valid.
        int index = UnityEngine.Random.Range(0, m_Strings.Length);
        m_Text.text = m_Strings[index];
    }
}
