/*
 * Displays one leaderboard row. RankData sets the name, score and rank strings right after
 * instantiating it, and Start copies them into the three Text fields once, so later changes are
 * not shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankDataItem : MonoBehaviour
{
    public Text m_UserNameText;
    public Text m_ScoreText;
    public Text m_RankText;

    [HideInInspector]public string m_UserName;
    [HideInInspector]public string m_Score;
    [HideInInspector]public string m_Rank;

    // Use this for initialization
    void Start ()
    {
        m_UserNameText.text = m_UserName;
        m_ScoreText.text = m_Score;
        m_RankText.text = m_Rank;
    }
	
	// Update is called once per frame
	void Update ()
    {

    }
}
