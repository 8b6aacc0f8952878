/*
 * Holds a destructible prop's hit points and mass for ProjectileAI, which lowers HP and calls
 * OnHit once HP is at or below zero. OnHit removes every rigidbody constraint and turns on gravity
 * so the prop falls freely, then marks it dead.
 */
using UnityEngine;

namespace ZombieDefence
{
    public class PropAI : MonoBehaviour
    {
        public int m_HP;
        public float m_Mass = 1f;

        private Rigidbody m_RigidBody;
        private int m_CurrentHp;
        private bool m_IsDead;

        // Use this for initialization
        void Start ()
        {
            m_RigidBody = GetComponent<Rigidbody>();
            m_CurrentHp = m_HP;
        }
	
        void Update ()
        {
	
        }

        public void OnHit()
        {
            m_RigidBody.constraints = RigidbodyConstraints.None;
            m_RigidBody.useGravity = true;
            m_IsDead = true;
        }

        public int HP
        {
            get { return m_CurrentHp; }
            set { m_CurrentHp = value; }
        }

        public float Mass
        {
            get { return m_Mass; }
        }

        public bool dead
        {
            get { return m_IsDead; }
        }
    }
}
