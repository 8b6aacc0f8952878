/*
 * Drives one zombie: each frame it walks its NavMeshAgent toward one randomly chosen child of the
 * controller's key root, and once killed it counts down and destroys itself. The first call to
 * DieAfterSeconds starts the death: it may play a death sound, stops navigation, turns on gravity
 * and may drop a random weapon pickup at the zombie's position. Other scripts read dead and change
 * HP, which starts at m_HP.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZombieDefence
{
    [RequireComponent(typeof(NavMeshAgent))]
    public class ZombieAI : MonoBehaviour
    {
        private ZombieDefenceGameController m_GameController;
        private NavMeshAgent m_NavAgent;
        private Collider m_Collider;
        private Rigidbody m_RigidBody;
        public int m_HP;
        public float m_Speed;

        private Transform m_KeyRoot;
        private int m_KeyId = -1;

        private int m_CurrentHp;
        /// <summary>
        /// -1 means alive; any value of 0 or above means dying, which is what dead reports.
        /// </summary>
        private float m_DieCountdown = -1;

        public AudioClip[] mAudioClip;//喪屍叫聲music
        public AudioClip[] ZombieDieClip;//喪屍死亡聲
        public int MusicNumber;//隨機喪屍叫聲值
        private int PlayMusicNumber;
        private AudioSource mAudioSource;

        private void Awake()
        {
            m_GameController = GameObject.Find("ZombieDefenceGameController").GetComponent<ZombieDefenceGameController>();
            m_NavAgent = GetComponent<NavMeshAgent>();
            m_Collider = GetComponent<Collider>();
            m_RigidBody = GetComponent<Rigidbody>();
            m_KeyRoot = m_GameController.GetKeyRoot();
            m_CurrentHp = m_HP;
            GetComponent<NavMeshAgent>().speed = m_Speed;
        }

        //喪屍叫聲
        public void PlaySound()
        {
            mAudioSource = GetComponent<AudioSource>();
            int a = Random.Range(0, mAudioClip.Length);
            mAudioSource.clip = mAudioClip[a];
            mAudioSource.Play();
        }

        public void DieMusic()
        {
            mAudioSource = GetComponent<AudioSource>();
            // Range excludes MusicNumber, so the sound plays with a chance of 1 in MusicNumber: 4
            // gives 1 in 4, and 1 or less never plays.
            PlayMusicNumber = Random.Range(0, MusicNumber);
            if (PlayMusicNumber == 1)
            {
                int a = Random.Range(0, ZombieDieClip.Length);
                mAudioSource.clip = ZombieDieClip[a];
                mAudioSource.Play();
            }
        }


        // Update is called once per frame
        void Update ()
        {
            if (m_DieCountdown >= 0)
            {
                m_DieCountdown -= Time.deltaTime;
                if (m_DieCountdown <= 0)
                {
                    Destroy(gameObject);
                }
                return;
            }
            // The target key is chosen once, and only after the key root has children; until then
            // the zombie waits in place.
            if (m_KeyId == -1)
            {
                if (m_KeyRoot.childCount > 0)
                {
                    m_KeyId = Random.Range(0, m_KeyRoot.childCount);
                }
                return;
            }
            Transform key = m_KeyRoot.GetChild(m_KeyId);
            // The destination is sent again every frame, so a moving key is followed.
            m_NavAgent.SetDestination(key.position);
	    }

        public void DieAfterSeconds(float seconds)
        {
            // Death effects run only on the first call. Later calls still overwrite the countdown,
            // and a negative value while alive leaves the zombie alive.
            if(m_DieCountdown < 0 && seconds >= 0)
            {
                DieMusic();
                if(m_Collider != null)
                {
                    m_Collider.enabled = true;
                }
                m_NavAgent.enabled = false;
                m_RigidBody.useGravity = true;
                if (m_GameController.CanSpawnWeapon())
                {
                    int spawnType = Random.Range(0, m_GameController.m_WeaponPrefabs.Length);
                    GameObject go = GameObject.Instantiate(m_GameController.m_WeaponPrefabs[spawnType], m_GameController.GetAmmoBoxRoot(), false);
                    go.transform.position = transform.position;
                }
            }
            // With seconds 0, the next Update lowers the countdown below zero and destroys the
            // zombie.
            m_DieCountdown = seconds;
        }

        public int HP
        {
            get { return m_CurrentHp; }
            set { m_CurrentHp = value; }
        }

        public bool dead
        {
            get { return m_DieCountdown >= 0; }
        }
    }
}
