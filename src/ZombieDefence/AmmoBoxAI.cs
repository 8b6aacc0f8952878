using UnityEngine;

namespace ZombieDefence
{
    public class AmmoBoxAI : MonoBehaviour
    {
        public GameObject m_WeaponPrefab;
        private ZombieDefenceGameController m_GameController;
        private bool m_Taken;

        void Awake ()
        {
            m_GameController = GameObject.Find("ZombieDefenceGameController").GetComponent<ZombieDefenceGameController>();
        }

        /// <summary>
        /// A shot through the box hands its weapon to the player and removes the box, once.
        /// </summary>
        public void GetWeapon()
        {
            if (m_Taken)
            {
                return;
            }
            m_Taken = true;
            m_GameController.m_WeaponAI.ChangeWeapon(m_WeaponPrefab);
            Destroy(gameObject);
        }
    }
}
