/*
 * Runs one round of a zombie-defence game as a state machine on m_Status. StartGame picks a random
 * scene, finds its named child roots and parses the level table, then Resume enters SCANING;
 * Update switches to PLAYING while m_SceneRoot is active in the hierarchy and back to SCANING when
 * it is not. While playing, each frame GameLevelCtr applies the next timed level entry to the live
 * spawn settings, UpdateSpawnLogic spawns zombies from them, and timers drive weapon spawns, the
 * bomb cooldown and either the game clock or the recording clock. BigRecruit spends the gold
 * balance from PlatformHelper to drop a dynamite bundle, which BoomRevive detonates against every
 * zombie. Pause, recording, game-over and payment handlers are called from outside and change
 * Time.timeScale, the clocks and which panel UpdateUILayout shows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ZombieDefence
{
    public class ZombieDefenceGameController : MonoBehaviour
    {
        #region ClassDefine

        /// <summary>
        /// One level entry parsed from a '-' separated string in m_ZombieParamStr; GameLevelCtr
        /// copies its fields into the live spawn settings once the elapsed play time reaches
        /// m_Time.
        /// </summary>
        private class ZombieDefenceParams
        {
            public int[] m_BornPoints;
            public int[] m_ZombieType;
            public int m_MaxZombie;
            public int m_ZombieSound;
            public float m_Time;
            public float m_SpawnFrequency;
            public float m_SpawnWeapon;
        }

        /// <summary>
        /// Update acts only in SCANING, PLAYING and REVIVE; the other states wait for an outside
        /// call such as StartGame, Resume or OnBackFromPreview to move on.
        /// </summary>
        public enum GameStatus
        {
            START_SCREEN,
            SCANING,
            PAUSING,
            PLAYING,
            OVER_SCREEN,
            REVIVE
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Recording limit in seconds: Update stops the recording once m_RecodeTime reaches it, and
        /// Start shows it as /mm:ss.
        /// </summary>
        public int m_MaxVideoTime = 20;

        [Header("Basic")]
        public Transform m_SceneRoot;

        /// <summary>
        /// Distance along x between scenes; StartGame sets the camera's WorldTranslation to the
        /// scene index times this value.
        /// </summary>
        public float m_SceneOffset;

        public float m_ReviveTime = 8f;

        public Transform m_CameraRoot;

        public Transform m_GameCamera;

        public Transform[] m_Scenes;

        /// <summary>
        /// Seconds between spawn attempts, not spawns per second; each applied level entry
        /// overwrites it.
        /// </summary>
        public float m_SpawnFrequency = 1f;

        /// <summary>
        /// Cap on the number of children under the character root; no zombie spawns while the cap
        /// is reached.
        /// </summary>
        public int m_MaxZombies = 50;

        public string m_KeyRootName;

        public string m_SpawnPointRootName;

        public string m_CharacterRootName;

        public string m_PropsRootName;

        public string m_DynamiteExplosiveName;

        public string m_DynamiteBundleName;

        public string m_AmmoBoxName;

        public string m_GuideName;

        private int mMusicTime;
        /// <summary>
        /// The spawn sound plays on one zombie in every m_ZombieNumberPlayMusic spawns; mMusicTime
        /// counts spawns since the last sound.
        /// </summary>
        private int m_ZombieNumberPlayMusic;

        [Header("UI")]
        public Transform m_PlayGround;

        public RectTransform m_StartScreen;

        public RectTransform m_ScanUI;

        public RectTransform m_GameUI;

        /// <summary>
        /// Elements hidden while a video is recorded and shown again by BackGameUI.
        /// </summary>
        public RectTransform[] m_GameUISoon;

        public RectTransform m_PauseUI;

        public RectTransform m_GameOverUI;

        public RectTransform m_RecodeVideoUI;

        public RectTransform m_PayUI;

        public RectTransform m_FireButtonUI;

        [Header("UIText")]
        public Text m_TextGameCountDown;

        public Text m_TextQuitCountDown;

        public Text m_TextRecordVideoTime;

        public Text m_TextMaxVideoTime;

        public Text m_TextPayARB;

        public Text m_TextGameOverText;

        public Text m_TextReDuceARB;

        /// <summary>
        /// Gold balance: Start replaces it with PlatformHelper.GetGold(), BigRecruit subtracts from
        /// it and PaySuccess adds to it, and each change is written back with SetGold.
        /// </summary>
        private long ARBFromARCamera = 100;

        /// <summary>
        /// Cost increase per BigRecruit use; the cost starts at StartPayARB and is capped at
        /// MaxPayARB.
        /// </summary>
        public int PayARB = 100;

        public int MaxPayARB = 600;

        /// <summary>
        /// Seconds of play that must pass between BigRecruit uses, counted by m_BombUpdate.
        /// </summary>
        public float m_BombCD = 2f;

        public int StartPayARB;

        public GameObject[] m_ZombiePrefabs;

        /// <summary>
        /// Height the dynamite bundle falls to before it explodes; after the explosion it is put
        /// back at m_DynamiteBundleStartY.
        /// </summary>
        public float m_DynamiteBundleY;

        public float m_DynamiteBundleStartY;

        /// <summary>
        /// Distance the bundle moves per BoomRevive call, which is per frame and not scaled by
        /// Time.deltaTime.
        /// </summary>
        public float m_DynamiteBundleMoveSpd;

        /// <summary>
        /// Level table with one entry per string, in the form
        /// time-spawnPoints-spawnInterval-maxZombies-zombieTypes-soundEvery-weaponInterval;
        /// spawnPoints and zombieTypes are comma lists of indices or ALL. Entries must be in
        /// ascending time order, because GameLevelCtr applies them strictly in sequence.
        /// </summary>
        public string[] m_ZombieParamStr;

        #endregion

        #region Private properties

        private Transform m_KeyRoot;

        private Transform m_SpawnPointRoot;

        private Transform m_CharacterRoot;

        private Transform m_PropsRoot;

        private ParticleSystem m_Dynamite_Explosive;

        private Transform m_DynamiteBundle;

        private Transform m_AmmoBoxRoot;

        private GameObject m_GuideUI;

        List<ZombieDefenceParams> m_ZombieParams;
        /// <summary>
        /// Index of the next level entry to apply; StartGame and GameRestart reset it to 0.
        /// </summary>
        int m_CurZombieParamsNum = 0;

        /// <summary>
        /// Full launch velocity for a zombie at the centre of the explosion; m_HitMinForce is the
        /// floor used farther out.
        /// </summary>
        private Vector3 m_HitForce = new Vector3(400, 1200, 400);
        private Vector3 m_HitMinForce = new Vector3(80, 240, 80);
        private Vector3 m_HitTorque = new Vector3(0, 0, 0);
        private Vector3 m_HitMinTorque = new Vector3(0, 0, 0);

        /// <summary>
        /// Distance at which the explosion force falls to its minimum; it is also passed to
        /// ZombieAI.DieAfterSeconds.
        /// </summary>
        float m_ExplosiveRange = 7f;

        private int BornNumber;
        /// <summary>
        /// Spawn-point child indices and prefab indices of the current level; they stay null until
        /// GameLevelCtr applies the first entry.
        /// </summary>
        private int[] m_BornPoints;
        private int[] m_ZombieTypes;

        /// <summary>
        /// Seconds between weapon spawns for the current level, and the time built up toward the
        /// next one, which CanSpawnWeapon reads.
        /// </summary>
        float m_SpawnWeapon = 0f;
        float m_CurSpawnWeapon = 0f;
        private int m_SceneId;

        private int index;
        #endregion

        #region Public properties
        [Header("Weapon")]
        public WeaponAI m_WeaponAI;
        public GameObject[] m_WeaponPrefabs;
        #endregion

        #region Private properties

        /// <summary>
        /// m_BombUpdate is the time since the last BigRecruit. m_TimeCounter is the game clock and
        /// m_RecodeTime is the clock while recording; the two are added together when recording
        /// ends.
        /// </summary>
        float m_BombUpdate;
        float m_SpawnFrequencyCount;
        float m_TimeCounter;
        float m_RecodeTime;
        float m_ReviveCount;
        /// <summary>
        /// IsClickBigRecruit keeps BoomRevive running each frame until the bundle explodes,
        /// pushZombieAway allows the explosion, and ClickBigRecruitNumber raises the next cost.
        /// </summary>
        bool IsClickBigRecruit;
        bool IsRecordVideo;
        bool pushZombieAway = false;
        int ClickBigRecruitNumber = 0;
        #endregion
        #region Common
        [Header("Common")]
        public UnityEvent m_AutoStopRecord;
        public GameStatus m_Status;
        public UnityEvent m_AutoCancelRecord;
        public ARCameraNetwork m_Network;
        #endregion

        #region Life Cycle


        /// <summary>
        /// Hides every scene until StartGame chooses one, loads the gold balance and shows the
        /// first BigRecruit cost; with m_MaxVideoTime 20 the limit label reads /00:20.
        /// </summary>
        private void Start()
        {
            for (int i = 0; i < m_Scenes.Length; ++i)
            {
                m_Scenes[i].gameObject.SetActive(false);
            }
            ARBFromARCamera = PlatformHelper.GetGold();
            m_TextReDuceARB.text = ARBFromARCamera.ToString();
            m_Status = GameStatus.START_SCREEN;
            m_Scenes[m_SceneId].gameObject.SetActive(false);
            if (m_TextMaxVideoTime) m_TextMaxVideoTime.text = string.Format("/{0:00}:{1:00}", m_MaxVideoTime / 60, m_MaxVideoTime % 60);
            if (StartPayARB == 0)
            {
                m_TextPayARB.text = Localization.L_BIG_RECRUIT_FREE;             
            }
            else
            {
                m_TextPayARB.text = StartPayARB.ToString() + Localization.L_GOLD_NAME;
            }
        }

        private void Update()
        {
            switch (m_Status)
            {
                case GameStatus.START_SCREEN:
                    break;
                case GameStatus.SCANING:
                    // IsPlayable checks whether m_SceneRoot is active in the hierarchy; the chosen
                    // scene is shown only once it is.
                    if (IsPlayable())
                    {
                        m_Status = GameStatus.PLAYING;
                        m_Scenes[m_SceneId].gameObject.SetActive(true);
                        UpdateUILayout();
                    }
                    break;
                case GameStatus.PAUSING:
                    break;
                case GameStatus.PLAYING:
                    // Losing the scene root drops back to SCANING, and nothing below runs until
                    // the root is active again.
                    if (!IsPlayable())
                    {
                        m_Status = GameStatus.SCANING;
                        UpdateUILayout();
                    }
                    else
                    {
                        // GameLevelCtr runs first, so a level reached this frame already sets the
                        // spawn settings that UpdateSpawnLogic uses.
                        GameLevelCtr();
                        UpdateSpawnLogic();
                        UpdateSpawnWeaponLogic();

                        if (IsClickBigRecruit)
                            BoomRevive();

                        if (IsRecordVideo)
                        {
                            m_RecodeTime += Time.deltaTime;
                            // Auto-stop needs the event to be assigned; without it the recording
                            // clock keeps running past the limit.
                            if (m_RecodeTime >= m_MaxVideoTime && m_AutoStopRecord != null)
                            {
                                m_AutoStopRecord.Invoke();
                                StopRecordVideo();
                            }
                            m_TextRecordVideoTime.text = TimeToStr(m_RecodeTime);
                        }
                        else
                        {
                            // Only one clock advances per frame; BackGameUI later adds the
                            // recording time into m_TimeCounter.
                            m_TimeCounter += Time.deltaTime;
                            m_TextGameCountDown.text = TimeToStr(m_TimeCounter);
                        }
                        // The BigRecruit cooldown grows only while playing, so time spent paused
                        // or scanning does not count toward it.
                        m_BombUpdate += Time.deltaTime;
                    }
                    break;
                case GameStatus.OVER_SCREEN:
                    break;
                case GameStatus.REVIVE:
                    BoomRevive();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Adds frame time up to m_SpawnFrequency, then makes at most one spawn attempt and resets.
        /// With a 1 s interval, about one zombie appears per second until m_MaxZombies children
        /// exist.
        /// </summary>
        void UpdateSpawnLogic()
        {
            if (m_SpawnFrequencyCount < m_SpawnFrequency)
            {
                m_SpawnFrequencyCount += Time.deltaTime;
            }
            else
            {
                // The counter is reset below even when the cap blocks the spawn, so a full field
                // waits a whole interval before it tries again.
                if (m_CharacterRoot.childCount < m_MaxZombies)
                {
                    // Random.Range with ints excludes the upper bound, so any listed entry can be
                    // chosen; each index must exist under m_SpawnPointRoot and in m_ZombiePrefabs.
                    Transform root = m_SpawnPointRoot.GetChild(m_BornPoints[Random.Range(0, m_BornPoints.Length)]);
                    GameObject zombie = Instantiate(m_ZombiePrefabs[m_ZombieTypes[Random.Range(0, m_ZombieTypes.Length)]]
                        ,
                        root.position,
                        root.rotation,
                        m_CharacterRoot);
                    // With m_ZombieNumberPlayMusic 3 the sound plays on spawns 1, 4, 7 and so on;
                    // a value of 0 or 1 plays it on every spawn.
                    if (mMusicTime == 0)
                    {
                        zombie.GetComponent<ZombieAI>().PlaySound();//隔多个播放一次防止声音重复
                    }
                    ++mMusicTime;
                    if (mMusicTime >= m_ZombieNumberPlayMusic)
                    {
                        mMusicTime = 0;
                    }
                        
                    zombie.transform.position = root.position;//作用相同
                }
                m_SpawnFrequencyCount = 0;
            }
        }

        /// <summary>
        /// Adds time until the count passes m_SpawnWeapon and then stops; CanSpawnWeapon uses up
        /// that state and restarts the count.
        /// </summary>
        void UpdateSpawnWeaponLogic()
        {
            if (m_CurSpawnWeapon <= m_SpawnWeapon)
            {
                m_CurSpawnWeapon += Time.deltaTime;
            }
        }

        /// <summary>
        /// Rebuilds the level list. An entry without exactly seven fields is skipped, and a
        /// malformed number throws from Parse. For example, 30-ALL-2-20-0,1-3-10 becomes a level at
        /// 30 s with every spawn point, a 2 s interval, 20 zombies, prefabs 0 and 1, the sound on
        /// every 3rd spawn and a weapon interval of 10 s.
        /// </summary>
        void InitZombieParams()
        {
            m_ZombieParams = new List<ZombieDefenceParams>();
            string[] cur;
            foreach (string str in m_ZombieParamStr)//每一个string中是每一关的基本数据
            {
                cur = str.Split('-');
                if (cur.Length == 7)
                {
                    ZombieDefenceParams curParams = new ZombieDefenceParams();
                    m_ZombieParams.Add(curParams);

                    // Floats use the invariant culture, so a '.' decimal point parses on any
                    // device; the int fields use the current culture.
                    curParams.m_Time = float.Parse(cur[0], System.Globalization.CultureInfo.InvariantCulture);
                    curParams.m_SpawnFrequency = float.Parse(cur[2], System.Globalization.CultureInfo.InvariantCulture);
                    curParams.m_ZombieSound = int.Parse(cur[5]);
                    curParams.m_MaxZombie = int.Parse(cur[3]);
                    curParams.m_SpawnWeapon = float.Parse(cur[6], System.Globalization.CultureInfo.InvariantCulture);

                    string[] block = cur[1].Split(',');
                    if (block.Length > 0)
                    {
                        // ALL expands to every child index of m_SpawnPointRoot, so this must run
                        // after StartGame has found that root.
                        if (block[0].Equals("ALL"))
                        {
                            int childCount = m_SpawnPointRoot.transform.childCount;
                            curParams.m_BornPoints = new int[childCount];

                            for (int i = 0; i < childCount; ++i) curParams.m_BornPoints[i] = i;
                        }
                        else
                        {
                            curParams.m_BornPoints = new int[block.Length];

                            for (int i = 0; i < block.Length; ++i) curParams.m_BornPoints[i] = int.Parse(block[i]);
                        }
                    }

                    string[] types = cur[4].Split(',');
                    if (types.Length > 0)
                    {
                        // Here ALL means every prefab in m_ZombiePrefabs.
                        if (types[0].Equals("ALL"))
                        {
                            int typeCount = m_ZombiePrefabs.Length;
                            curParams.m_ZombieType = new int[typeCount];

                            for (int i = 0; i < typeCount; ++i) curParams.m_ZombieType[i] = i;
                        }
                        else
                        {
                            curParams.m_ZombieType = new int[types.Length];

                            for (int i = 0; i < types.Length; ++i) curParams.m_ZombieType[i] = int.Parse(types[i]);
                        }
                    }
                }
            }
        }

        void UpdateReviveLogic()
        {

        }

        /// <summary>
        /// Applies at most one level per frame, once play time plus recording time reaches that
        /// level's start; after the last entry, the final settings stay in force.
        /// </summary>
        void GameLevelCtr()
        {
            if (m_CurZombieParamsNum < m_ZombieParams.Count)//读取对应关卡数据
            {
                ZombieDefenceParams curLevelData = m_ZombieParams[m_CurZombieParamsNum];

                if (m_TimeCounter+m_RecodeTime >= curLevelData.m_Time)//时间为开玩后计时
                {
                    m_SpawnFrequency = curLevelData.m_SpawnFrequency;
                    m_MaxZombies = curLevelData.m_MaxZombie;
                    m_BornPoints = curLevelData.m_BornPoints;
                    m_ZombieNumberPlayMusic = curLevelData.m_ZombieSound;
                    m_ZombieTypes = curLevelData.m_ZombieType;
                    m_SpawnWeapon = curLevelData.m_SpawnWeapon;

                    m_CurZombieParamsNum++;
                }
            }
        }

        void LevelCtr()
        {


        }

        bool IsPlayable()
        {
            return m_SceneRoot.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Hides the five main panels and shows the one for m_Status; REVIVE reuses the game panel.
        /// </summary>
        void UpdateUILayout()
        {
            m_StartScreen.gameObject.SetActive(false);
            m_GameUI.gameObject.SetActive(false);
            m_PauseUI.gameObject.SetActive(false);
            m_ScanUI.gameObject.SetActive(false);
            m_GameOverUI.gameObject.SetActive(false);
            switch (m_Status)
            {
                case GameStatus.START_SCREEN:
                    m_StartScreen.gameObject.SetActive(true);
                    break;
                case GameStatus.SCANING:
                    m_ScanUI.gameObject.SetActive(true);
                    break;
                case GameStatus.PAUSING:
                    m_PauseUI.gameObject.SetActive(true);
                    break;
                case GameStatus.PLAYING:
                    m_GameUI.gameObject.SetActive(true);
                    break;
                case GameStatus.OVER_SCREEN:
                    // Ending the game while recording cancels the recording and folds its time
                    // into the game clock before the score is taken.
                    if(IsRecordVideo)
                    {
                        m_AutoCancelRecord?.Invoke();
                        IsRecordVideo = false;
                        m_TimeCounter += m_RecodeTime;
                        m_RecodeTime = 0;
                        for (int i = 0; i < m_GameUISoon.Length; ++i)
                        {
                            m_GameUISoon[i].gameObject.SetActive(true);
                        }
                        m_RecodeVideoUI.gameObject.SetActive(false);
                    }
                    RankData data = m_GameOverUI.gameObject.GetComponent<RankData>();
                    if(data != null)
                    {
                        // The score is the survival time truncated to whole seconds, so 95.8 s
                        // gives 95; the upload happens only if the game-over panel has a RankData
                        // component.
                        data.RankResult = (long)m_TimeCounter;
                        UploadPlayerData();
                    }
                    m_GameOverUI.gameObject.SetActive(true);
                    break;
                case GameStatus.REVIVE:
                    m_GameUI.gameObject.SetActive(true);
                    break;
            }

            // Any state other than playing closes the recording UI; for OVER_SCREEN the recording
            // was already cleared above, so this does not run a second time.
            if (m_Status != GameStatus.PLAYING && IsRecordVideo)//此时为在录制视频界面
            {
                BackGameUI();
                m_AutoCancelRecord?.Invoke();
            }
        }

        /// <summary>
        /// Called each frame while IsClickBigRecruit is set or the state is REVIVE, and only while
        /// the chosen scene is active. Moves the bundle down toward m_DynamiteBundleY; on arrival
        /// it resets the bundle, plays the explosion and kills every ZombieAI under the character
        /// root.
        /// </summary>
        void BoomRevive()
        {
            if (m_Scenes[m_SceneId].gameObject.activeInHierarchy)
            {
                {
                    //bomb move
                    m_DynamiteBundle.position = Vector3.MoveTowards(m_DynamiteBundle.position,
                        new Vector3(m_DynamiteBundle.position.x, m_DynamiteBundleY, m_DynamiteBundle.position.z),
                        m_DynamiteBundleMoveSpd);
                    // pushZombieAway is set only by BigRecruit, so the explosion happens once per
                    // use.
                    if (m_DynamiteBundle.position.y <= m_DynamiteBundleY && pushZombieAway)
                    {
                        IsClickBigRecruit = false;
                        m_DynamiteBundle.gameObject.SetActive(false);
                        m_DynamiteBundle.position = new Vector3(m_DynamiteBundle.position.x,
                            m_DynamiteBundleStartY,
                            m_DynamiteBundle.position.z);

                        pushZombieAway = false;
                        m_Dynamite_Explosive.Play();
                        m_Dynamite_Explosive.gameObject.GetComponent<AudioSource>().Play();
                        ZombieAI[] zombies = m_CharacterRoot.GetComponentsInChildren<ZombieAI>();
                        for (int i = 0; i < zombies.Length; ++i)
                        {
                            zombies[i].HP = 0;//血量改为0死亡后
                            // m_ExplosiveRange is passed as the delay in seconds before the zombie
                            // is removed.
                            zombies[i].DieAfterSeconds(m_ExplosiveRange);
                            //爆炸力
                            Rigidbody rigidbody = zombies[i].gameObject.GetComponent<Rigidbody>();
                            if (rigidbody != null)
                            {
                                float dis = Vector3.Magnitude(zombies[i].gameObject.transform.position - m_Dynamite_Explosive.transform.position);

                                // Force grows linearly with closeness. At 3.5 units the scale is
                                // 0.5, giving x 200 and y 600 from m_HitForce; from 7 units out
                                // the scale is 0 or negative, and the m_HitMinForce values 80 and
                                // 240 apply.
                                float scale = 1f - dis / m_ExplosiveRange;

                                Vector3 force = (zombies[i].gameObject.transform.position - m_Dynamite_Explosive.transform.position).normalized;

                                force.x *= Mathf.Max(m_HitMinForce.x, m_HitForce.x * scale);
                                force.y *= Mathf.Max(m_HitMinForce.y, m_HitForce.y * scale);
                                force.z *= Mathf.Max(m_HitMinForce.z, m_HitForce.z * scale);


                                // The direction points away from the blast, but y is made positive
                                // so every zombie is thrown upward, even one below the charge.
                                force.y = Mathf.Abs(force.y);

                                // VelocityChange ignores the rigidbody's mass, so zombies at the
                                // same distance all get the same speed.
                                rigidbody.AddForce(force, ForceMode.VelocityChange);
                                Vector3 torque = m_HitMinTorque;
                                torque.x = Mathf.Max(m_HitMinTorque.x, m_HitTorque.x * scale);
                                torque.y = Mathf.Max(m_HitMinTorque.y, m_HitTorque.y * scale);
                                torque.z = Mathf.Max(m_HitMinTorque.z, m_HitTorque.z * scale);

                                rigidbody.AddTorque(torque, ForceMode.VelocityChange);
                            }
                            // The status is set inside the per-zombie loop, so it returns to
                            // PLAYING only when at least one ZombieAI was found.
                            m_Status = GameStatus.PLAYING;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the player data string from PlatformHelper through a coroutine on m_Network; an
        /// empty string sends nothing.
        /// </summary>
        void UploadPlayerData()
        {
            string str = PlatformHelper.GetPlayerData();
            if (str != string.Empty)
            {
                StartCoroutine(m_Network.UserUpdateBaseInfo(str, null));
            }
            
        }
        #region Public Method

        /// <summary>
        /// The format follows IsRecordVideo, not which clock is passed in: mm:ss while recording,
        /// hh:mm:ss otherwise. 3725.6 s gives 01:02:05, and 75 s while recording gives 01:15.
        /// </summary>
        public string TimeToStr(float time)
        {
            if (IsRecordVideo)
            {
                int second = (int)time;

                int sec = second % 60;
                int min = second / 60;

                return string.Format("{0:00}:{1:00}", min, sec);
            }
            int totalSeconds = (int)time;

            int seconds = totalSeconds % 60;
            int minutes = totalSeconds / 60;

            int hours = minutes / 60;
            minutes %= 60;

            return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
        }

        public Transform GetKeyRoot()
        {
            return m_KeyRoot;
        }

        public Transform GetCharacterRoot()
        {
            return m_CharacterRoot;
        }

        public Transform GetPropsRoot()
        {
            return m_PropsRoot;
        }

        public Transform GetAmmoBoxRoot()
        {
            return m_AmmoBoxRoot;
        }

        public Transform GetCurrentScene()
        {
            return m_Scenes[m_SceneId];
        }

        /// <summary>
        /// Works only from START_SCREEN. Picks a random scene, moves the camera to it and finds the
        /// scene's roots at &lt;scene&gt;/Terrain/&lt;name&gt;; only the guide root is checked for
        /// null.
        /// </summary>
        public void StartGame()
        {
            if (m_Status == GameStatus.START_SCREEN)
            {
                m_SceneId = Random.Range(0, m_Scenes.Length);

                var camera = m_GameCamera.GetComponent<MultiMapCamera>();
                if (camera != null)
                {
                    // Scene 2 with an offset of 100 puts the camera at x = 200.
                    camera.WorldTranslation = new Vector3(m_SceneId * m_SceneOffset, 0, 0);
                }

                m_KeyRoot = m_SceneRoot.Find(m_Scenes[m_SceneId].name + "/Terrain/" + m_KeyRootName);
                m_SpawnPointRoot = m_SceneRoot.Find(m_Scenes[m_SceneId].name + "/Terrain/" + m_SpawnPointRootName);
                m_CharacterRoot = m_SceneRoot.Find(m_Scenes[m_SceneId].name + "/Terrain/" + m_CharacterRootName);
                m_PropsRoot = m_SceneRoot.Find(m_Scenes[m_SceneId].name + "/Terrain/" + m_PropsRootName);
                m_AmmoBoxRoot = m_SceneRoot.Find(m_Scenes[m_SceneId].name + "/Terrain/" + m_AmmoBoxName);
                m_Dynamite_Explosive = m_SceneRoot.Find(m_Scenes[m_SceneId].name + "/Terrain/" + m_DynamiteExplosiveName).GetComponent<ParticleSystem>();
                m_DynamiteBundle = m_SceneRoot.Find(m_Scenes[m_SceneId].name + "/Terrain/" + m_DynamiteBundleName);
                Transform guideUI = m_SceneRoot.Find(m_Scenes[m_SceneId].name + "/Terrain/" + m_GuideName);
                if (guideUI != null)
                {
                    m_GuideUI = guideUI.gameObject;
                }

                // Each round reads the level data again from its own scene's spawn points ("ALL"),
                // from the first level and with the clock at zero.
                InitZombieParams();
                m_CurZombieParamsNum = 0;
                m_TimeCounter = 0;

                // Resume enters SCANING; Update switches to PLAYING and shows the scene once the
                // scene root is active.
                Resume();
            }
        }

        /// <summary>
        /// Restarts in the current scene without parsing the levels again: the clock, cost step,
        /// level index, cooldown and weapon timer go back to zero, and play resumes directly in
        /// PLAYING.
        /// </summary>
        public void GameRestart()
        {
            m_TimeCounter = 0;
            if (StartPayARB == 0)
            {
                m_TextPayARB.text = Localization.L_BIG_RECRUIT_FREE;
            }
            else
            {
                m_TextPayARB.text = StartPayARB.ToString() + Localization.L_GOLD_NAME;
            }
            ClickBigRecruitNumber = 0;
            m_CurZombieParamsNum = 0;
            m_BombUpdate = 0;

            m_CurSpawnWeapon = 0;
            IsRecordVideo = false;
            m_Status = GameStatus.PLAYING;
            // Releases the fire button in case it was held when the last game ended.
            m_FireButtonUI.GetComponent<RepeatButton>().OnPointerExit(null);
            m_WeaponAI.ResetToDefault();
            UpdateUILayout();
        }

        /// <summary>
        /// Setting timeScale to 0 makes Time.deltaTime zero, which stops every timer in Update;
        /// Resume or OnBackFromPreview sets it back to 1.
        /// </summary>
        public void Pause()
        {
            Time.timeScale = 0;
            m_TextQuitCountDown.text = "生存时间："+TimeToStr(m_TimeCounter);

            m_Status = GameStatus.PAUSING;
            UpdateUILayout();
        }
        /// <summary>
        /// Pauses like Pause but leaves the panels unchanged.
        /// </summary>
        public void TakePhoto()
        {
            Time.timeScale = 0;
            m_Status = GameStatus.PAUSING;
        }
        /// <summary>
        /// From here Update advances m_RecodeTime instead of m_TimeCounter, until BackGameUI folds
        /// it back.
        /// </summary>
        public void TakeVideo()
        {
            IsRecordVideo = true;
            for (int i = 0; i < m_GameUISoon.Length; ++i)
            {
                m_GameUISoon[i].gameObject.SetActive(false);
            }
            m_RecodeVideoUI.gameObject.SetActive(true);
        }
        /// <summary>
        /// Restores the game UI, then freezes time in PAUSING; OnBackFromPreview resumes.
        /// </summary>
        public void StopRecordVideo()
        {
            BackGameUI();
            Time.timeScale = 0;
            m_Status = GameStatus.PAUSING;
        }
        /// <summary>
        /// Ends recording and adds its time to the game clock, so 30 s played plus 12 s recorded
        /// gives 42 s; the game panel is shown unless the state is SCANING.
        /// </summary>
        public void BackGameUI()
        {
            IsRecordVideo = false;
            m_TimeCounter += m_RecodeTime;
            m_RecodeTime = 0;
            for (int i = 0; i < m_GameUISoon.Length; ++i)
            {
                m_GameUISoon[i].gameObject.SetActive(true);
            }
            m_RecodeVideoUI.gameObject.SetActive(false);
            if (m_Status != GameStatus.SCANING)
            {
                m_GameUI.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Returns to PLAYING only from PAUSING; in SCANING, the scene-root check in Update still
        /// decides.
        /// </summary>
        public void OnBackFromPreview()
        {
            BackGameUI();
            Time.timeScale = 1;
            if (m_Status == GameStatus.PAUSING)
            {
                m_Status = GameStatus.PLAYING;
            }
        }
        /// <summary>
        /// Goes through SCANING instead of straight to PLAYING, so play restarts only when the
        /// scene root is active.
        /// </summary>
        public void Resume()
        {
            Time.timeScale = 1;
            m_Status = GameStatus.SCANING;
            UpdateUILayout();
        }

        /// <summary>
        /// The guard stops a repeated call from scoring and uploading twice.
        /// </summary>
        public void GameOver()
        {
            if (m_Status != GameStatus.OVER_SCREEN)
            {
                m_Status = GameStatus.OVER_SCREEN;
                UpdateUILayout();
            }
        }

        /// <summary>
        /// Adds a fixed 600 gold, saves it with SetGold and uploads the player data.
        /// </summary>
        public void PaySuccess()
        {
	    m_PayUI.GetComponent<ZombiePayForARCamera>().OnPaySuccess();
            ARBFromARCamera += 600;
            m_TextReDuceARB.text = ARBFromARCamera.ToString();     
            PlatformHelper.SetGold(ARBFromARCamera);
            UploadPlayerData();
        }
        public void PayFailed()
        {
	    m_PayUI.GetComponent<ZombiePayForARCamera>().OnPayFailed();
        }

        /// <summary>
        /// Returns true at most once per interval and restarts the count, so the caller that gets
        /// true should spawn the weapon.
        /// </summary>
        public bool CanSpawnWeapon()
        {
            bool bSpawn = false;
            if (m_CurSpawnWeapon > m_SpawnWeapon)
            {
                m_CurSpawnWeapon = 0;
                bSpawn = true;
            }
            return bSpawn;
        }

        /// <summary>
        /// Needs PLAYING and more than m_BombCD seconds since the last use. The cost is StartPayARB
        /// plus PayARB per earlier use, capped at MaxPayARB: with 0, 100 and 600, uses cost 0, 100,
        /// 200 and so on up to 600. A short balance opens the pay panel, which freezes time;
        /// otherwise the gold is spent and the bundle starts falling.
        /// </summary>
        public void BigRecruit()
        {
            if (m_Status == GameStatus.PLAYING && m_BombUpdate > m_BombCD)
            {
                int needARB = Mathf.Min(StartPayARB + PayARB * ClickBigRecruitNumber,MaxPayARB);

                if (ARBFromARCamera < needARB)
                {
                    m_PayUI.gameObject.SetActive(true);
                }
                else
                {
                    ClickBigRecruitNumber++;
                    // The label shows the cost of the next use.
                    m_TextPayARB.text = Mathf.Min(needARB + PayARB,MaxPayARB).ToString()+Localization.L_GOLD_NAME;
                    ARBFromARCamera -= needARB;
                    m_TextReDuceARB.text = ARBFromARCamera.ToString();
                
                    PlatformHelper.SetGold(ARBFromARCamera);
                    UploadPlayerData();
                    // Update calls BoomRevive every frame while this is set.
                    IsClickBigRecruit = true;
                    m_BombUpdate = 0;
                    m_DynamiteBundle.gameObject.SetActive(true);
                    m_ReviveCount = 0;
                    pushZombieAway = true;

                    PlatformHelper.reportCustomEvent(Localization.L_ZOMBIE_TD,Localization.L_ZOMBIE_TD_PAY_GOLD,needARB.ToString());
                }
            }
        }

        /// <summary>
        /// On Android, asks the current activity through JNI to run finishUnity; on other platforms
        /// it does nothing.
        /// </summary>
        public void ApplicationQuit()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("finishUnity");
            }
        }

        public GameObject GetGuideUI()
        {
            return m_GuideUI;
        }
        #endregion

        #region Private Method
        void AllZombieDie()
        {

        }
        #endregion

        #region SetProperties
        /// <summary>
        /// True in OVER_SCREEN and REVIVE.
        /// </summary>
        public bool isGameOver
        {
            get
            {
                return m_Status == GameStatus.OVER_SCREEN || m_Status == GameStatus.REVIVE;
            }
        }

        /// <summary>
        /// StartGame only works from START_SCREEN, so this must run before a new scene can be
        /// picked.
        /// </summary>
        public void ToStartScreen()
        {
            m_Status = GameStatus.START_SCREEN;
            UpdateUILayout();
        }
        #endregion

        #region GetProperties
        public GameStatus status
        {
            get
            {
                return m_Status;
            }
        }
        #endregion
    }
}
