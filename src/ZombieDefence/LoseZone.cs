/*
 * Ends the game when any living zombie comes within m_Distance of this object, then destroys every
 * zombie under the character root, dead ones included. It checks once per frame until the
 * controller reports game over.
 */
using UnityEngine;

namespace ZombieDefence
{
    public class LoseZone : MonoBehaviour
	{
		public ZombieDefenceGameController m_GameController;
		public float m_Distance = 1f;

		void Update ()
		{
	        if(m_GameController.isGameOver)
            {
                return;
            }
            Transform root = m_GameController.GetCharacterRoot();
	        ZombieAI[] zombies = root.GetComponentsInChildren<ZombieAI>();
            // Squared distances are compared to skip a square root; with m_Distance 1 the
            // threshold is also 1.
            float sqrCloseDistance = m_Distance * m_Distance;
            foreach (ZombieAI zombie in zombies)
            {
                if(zombie.dead)
                {
                    continue;
                }
	            float sqrDistance = Vector3.SqrMagnitude(zombie.transform.position - transform.position);
                if(sqrDistance < sqrCloseDistance)
                {
                    m_GameController.GameOver();
                    for(int i = 0; i < zombies.Length; ++i)
                    {
                        Destroy(zombies[i].gameObject);
                    }
                    break;
                }
            }
		}
	}
}
