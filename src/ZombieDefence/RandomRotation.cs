/*
 * Gives the object a random rotation at Start. Each Euler axis is drawn between the x and y of its
 * Vector2 and applied locally or in world space, as m_UseLocal selects.
 */
using UnityEngine;

namespace ZombieDefence
{
    public class RandomRotation : MonoBehaviour
	{
		public bool m_UseLocal;
		public Vector2 m_X = new Vector2(0f, 0f);
		public Vector2 m_Y = new Vector2(0f, 0f);
		public Vector2 m_Z = new Vector2(0f, 0f);

        // Use this for initialization
        void Start()
        {
            Vector3 euler = new Vector3();
            // Results are clamped to 0 to 360, so a range of (-30, 30) yields 0 about half the
            // time.
            euler.x = Mathf.Clamp(Random.Range(m_X.x, m_X.y), 0f, 360f);
            euler.y = Mathf.Clamp(Random.Range(m_Y.x, m_Y.y), 0f, 360f);
            euler.z = Mathf.Clamp(Random.Range(m_Z.x, m_Z.y), 0f, 360f);
            if (m_UseLocal)
            {
                transform.localRotation = Quaternion.Euler(euler);
            }
            else
            {
                transform.rotation = Quaternion.Euler(euler);
            }
        }
    }
}
