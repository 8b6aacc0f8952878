/*
 * At Start, shows each child on its own with chance m_Percent out of 100 and hides it otherwise.
 */
using UnityEngine;

namespace ZombieDefence
{
    public class RandomActivePercent : MonoBehaviour
    {
        [Range(0f, 100f)]
        public float m_Percent = 50f;

        // Use this for initialization
        void Start()
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                // With 25, about one child in four stays active; with 0, every child is hidden.
                bool randActive = Random.Range(0f, 100f) < m_Percent;
                if (randActive)
                {
                    transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }
}
