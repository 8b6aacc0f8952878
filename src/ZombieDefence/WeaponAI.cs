/*
 * Holds the player's current weapon instance and its remaining ammo, and fires that weapon toward
 * a point m_TargetDistance ahead. It swaps weapons by destroying the old instance and creating a
 * new one under this object. Weapons whose m_Ammo is 0 never run out, while others count down and
 * fall back to the default prefab when empty. Each frame it refreshes the ammo text and shows the
 * weapon only while the controller status is PLAYING or REVIVE.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZombieDefence
{
    public class WeaponAI : MonoBehaviour
    {
        public WeaponEventHandler m_DefaultWeaponPrefab;
        public WeaponEventHandler m_CurrentWeaponInstance;
        public Animator m_AimAnimator;
        public Text m_AmmoText;
        /// <summary>
        /// Set only by ChangeWeapon from the new weapon's m_Ammo, so it starts at 0 for the
        /// instance assigned in the Inspector.
        /// </summary>
        private int m_AmmoLeft;
        private ZombieDefenceGameController m_GameController;

        public float m_TargetDistance = 100f;

        // Use this for initialization
        void Start ()
        {
            m_GameController = GameObject.Find("ZombieDefenceGameController").GetComponent<ZombieDefenceGameController>();
            UpdateGunActivity();
        }
	
        // Update is called once per frame
        void Update ()
        {
            if (m_CurrentWeaponInstance != null)
            {
                if (m_CurrentWeaponInstance.m_Ammo == 0)
                {
                    m_AmmoText.text = "∞";
                }
                else
                {
                    m_AmmoText.text = string.Empty + m_AmmoLeft;
                }
            }
            UpdateGunActivity();
        }

        public void ChangeWeapon(GameObject weaponPrefab)
        {
            // Does nothing when no weapon is equipped, because a replacement is only made after
            // destroying a current one.
            if (weaponPrefab != null && m_CurrentWeaponInstance != null)
            {
                Destroy(m_CurrentWeaponInstance.gameObject);
                m_CurrentWeaponInstance = GameObject.Instantiate(weaponPrefab, transform, false).GetComponent<WeaponEventHandler>();
                m_AmmoLeft = m_CurrentWeaponInstance.m_Ammo;
            }
        }

        public void FireWeapon()
        {
            if (m_CurrentWeaponInstance != null)
            {
                Vector3 target = transform.position + transform.forward * m_TargetDistance;
                // StartFire returns false during cooldown, so a blocked shot neither plays the aim
                // animation nor spends ammo.
                if (m_CurrentWeaponInstance.StartFire(target))
                {
                    if (m_AimAnimator != null)
                    {
                        m_AimAnimator.Play("Aim");
                    }
                    if (m_CurrentWeaponInstance.m_Ammo != 0)
                    {
                        --m_AmmoLeft;
                        // With m_Ammo 3, the third shot brings the count to 0 and switches back to
                        // the default weapon.
                        if (m_AmmoLeft <= 0)
                        {
                            ChangeWeapon(m_DefaultWeaponPrefab.gameObject);
                        }
                    }
                }
            }
        }

        public void ResetToDefault()
        {
            ChangeWeapon(m_DefaultWeaponPrefab.gameObject);
        }

        void UpdateGunActivity()
        {
            if (m_GameController.status == ZombieDefenceGameController.GameStatus.PLAYING ||
                m_GameController.status == ZombieDefenceGameController.GameStatus.REVIVE)
            {
                if (m_CurrentWeaponInstance != null && !m_CurrentWeaponInstance.gameObject.activeSelf)
                {
                    m_CurrentWeaponInstance.gameObject.SetActive(true);
                }
            }
            else
            {
                if (m_CurrentWeaponInstance != null && m_CurrentWeaponInstance.gameObject.activeSelf)
                {
                    m_CurrentWeaponInstance.gameObject.SetActive(false);
                }
            }
        }
    }
}
