/*
 * Keeps exactly one of m_Targets active, chosen uniformly at Start, and deactivates all the
 * others.
 */
using UnityEngine;

namespace ZombieDefence
{
    public class RandomActive : MonoBehaviour
	{
        public GameObject[] m_Targets;

        // Use this for initialization
        void Start ()
        {
            if (m_Targets != null)
            {
                // The integer Range excludes its upper bound, so the index runs from 0 to Length -
                // 1; an empty array activates nothing.
                int randSelect = Random.Range(0, m_Targets.Length);
                for(int i = 0; i < m_Targets.Length; ++i)
                {
                    if(i == randSelect)
                    {
                        m_Targets[i].SetActive(true);
                    }
                    else
                    {
                        m_Targets[i].SetActive(false);
                    }
                }
            }
        }
	}
}
