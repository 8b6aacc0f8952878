/*
 * Fires one projectile per shot, with a cooldown between shots. StartFire accepts a shot only
 * while the weapon is ready; it plays the fire animation and optional sound and spawns a
 * projectile aimed at the given target. Update then counts the cooldown down and returns the
 * weapon to Idle.
 */
using UnityEngine;

namespace ZombieDefence
{
    public class WeaponEventHandler : MonoBehaviour
    {
        public GameObject m_ProjectilePrefab;
        public Transform m_LaunchPoint;
        public AudioClip m_FireAudio;
        public ParticleSystem m_GunFire;
        public float m_CoolDown;
        public int m_Ammo;
        private Animator m_WeaponAnim;
        private AudioSource m_AudioSource;

        private Vector3 m_AimTarget;

        /// <summary>
        /// 0 means ready to fire; 1 means cooling down after a shot.
        /// </summary>
        private int m_Status = 0;
        private float m_CurCoolDown = 0;

        // Use this for initialization
        void Start ()
        {
            m_WeaponAnim = GetComponent<Animator>();
            m_AudioSource = GetComponent<AudioSource>();
        }
	
        // Update is called once per frame
        void Update ()
        {
            if (m_Status == 1)
            {
                // The cooldown reaching zero is only noticed on the next frame, so an m_CoolDown
                // of 0.5 blocks firing for a little over half a second.
                if (m_CurCoolDown <= 0)
                {
                    m_Status = 0;
                    m_CurCoolDown = 0;
                    m_WeaponAnim.Play("Idle");
                    return;
                }
                m_CurCoolDown -= Time.deltaTime;
            }
        }

        public bool StartFire(Vector3 target)
        {
            if (m_Status == 0)
            {
                m_AimTarget = target;
                m_WeaponAnim.Play("Fire");
                m_Status = 1;
                m_CurCoolDown = m_CoolDown;

                if (m_FireAudio != null && m_AudioSource != null)
                {
                    m_AudioSource.clip = m_FireAudio;
                    m_AudioSource.Play();
                }
                OnFire();
                return true;
            }
            return false;
        }


        public void OnFire()
        {
            GameObject projectile = GameObject.Instantiate(m_ProjectilePrefab);
            projectile.transform.position = m_LaunchPoint.position;
            // Facing the target matters because ProjectileAI moves the projectile along its
            // forward axis.
            projectile.transform.forward = (m_AimTarget - m_LaunchPoint.position).normalized;

            if (m_GunFire != null)
            {
                m_GunFire.Play();
            }
        }
    }
}
