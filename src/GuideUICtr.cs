/*
 * Hides the guide panels DestroyTime seconds after Start: first the controller's guide UI, if it
 * returns one, and then this object's m_GuideUI.
 */
using UnityEngine;

public class GuideUICtr : MonoBehaviour
{
	public ZombieDefence.ZombieDefenceGameController m_GameController;
	public GameObject m_GuideUI;
	public int DestroyTime;

	// Use this for initialization
	void Start ()
    {
        Invoke("DestroyUI", DestroyTime);
	}

    void DestroyUI()
    {
        if (m_GameController.GetGuideUI())
        {
            m_GameController.GetGuideUI().SetActive(false);
        }
        m_GuideUI.SetActive(false);
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }
}
