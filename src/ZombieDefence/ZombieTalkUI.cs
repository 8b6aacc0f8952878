/*
 * Shows a talk bubble over a random living zombie now and then. While the game controller is
 * active, Update counts toward a randomly drawn wait, then ChooseTalker picks one child of the
 * character root. While that talker stays alive, CheckTalker keeps it, and UpdateTalkPosition
 * moves the bubble to its screen position until m_TalkSeconds pass. The bubble is this object's
 * children, toggled by ShowTalk. When the controller is inactive, the talker is cleared at once.
 */
namespace ZombieDefence
{
    using UnityEngine;

    public class ZombieTalkUI : MonoBehaviour
    {
        /// <summary>
        /// Mean wait in seconds; each real wait is drawn between half and double this value.
        /// </summary>
        public float                m_Frequency = 15f;
        public float                m_TalkSeconds = 5f;
        public Camera               m_GameCamera;
        public ZombieDefenceGameController  m_GameController;
        /// <summary>
        /// A negative value means a new wait must be drawn on the next frame.
        /// </summary>
        private float               m_NextFrequency = -1f;
        private float               m_FrequencyCount = 0f;
        private float               m_CurTalkSecond = 0f;
        private Transform           m_Talker = null;

// Use this for initialization
        void Start ()
        {
        }
    
    // Update is called once per frame
        void Update ()
        {
            if (m_NextFrequency < 0f) {
                // With the default of 15, the wait falls between 7.5 and 30 seconds.
                m_NextFrequency = Random.Range(m_Frequency*0.5f, m_Frequency*2.0f);
            }

            if (m_GameController.isActiveAndEnabled) {
                m_FrequencyCount += Time.deltaTime;
                if (m_FrequencyCount >= m_NextFrequency) {
                    ChooseTalker();

                    if(m_Talker != null) {
                        m_CurTalkSecond = 0.0f;
                        ShowTalk(true);
                    } else {
                        // A miss drops the talker, so its bubble goes too.
                        ShowTalk(false);
                    }
                    // The count resets even when no living zombie was picked, so a miss waits a
                    // full interval, and the next wait is drawn anew.
                    m_FrequencyCount = 0.0f;
                    m_NextFrequency = -1f;
                }
            } else {
                // While the controller is off, the elapsed count resets but the drawn wait is kept
                // for later.
                m_Talker = null;
                ShowTalk(false);
                m_FrequencyCount = 0.0f;
            }

            // This runs after choosing, so a talker picked this frame is placed on the same frame.
            if (m_Talker != null) {
                if (!CheckTalker()) {
                    m_Talker = null;
                    ShowTalk(false);
                    m_CurTalkSecond = 0.0f;
                } else {
                    m_CurTalkSecond += Time.deltaTime;
                    if (m_CurTalkSecond < m_TalkSeconds) {
                        UpdateTalkPosition();
                    } else {
                        m_Talker = null;
                        ShowTalk(false);
                        m_CurTalkSecond = 0.0f;
                    }
                }
            }
        }

        private void ChooseTalker()
        {
            m_Talker = null;
            if (m_GameController.GetCharacterRoot().childCount > 0) {
                // The integer overload excludes the maximum, so the index always names an existing
                // child. Only one child is tried, so picking a dead one gives no talker this time.
                int index = Random.Range(0, m_GameController.GetCharacterRoot().childCount);
                Transform roleTransform = m_GameController.GetCharacterRoot().GetChild(index);
                ZombieAI roleAI = roleTransform.GetComponent<ZombieAI>();
                if (!roleAI.dead) {
                    m_Talker = roleTransform;
                }
            }
        }

        private bool CheckTalker()
        {
            if (m_Talker == null) {
                return false;
            }

            // This is checked every frame, so the bubble goes away as soon as its zombie dies.
            ZombieAI roleAI = m_Talker.GetComponent<ZombieAI>();
            if (!roleAI.dead) {
                return true;
            }

            return false;
        }

        private void ShowTalk(bool show)
        {
            // Only the children are toggled, not this object, so Update keeps running while the
            // bubble is hidden.
            for (int i = 0; i < transform.childCount; ++i) {
                transform.GetChild(i).gameObject.SetActive(show);
            }
        }

        private void UpdateTalkPosition()
        {
            if(m_Talker != null && m_GameCamera != null) {
                Vector3 talkerPosition = m_GameCamera.WorldToScreenPoint(m_Talker.position);
                // Depth from the camera is dropped, so only the screen x and y are used.
                talkerPosition.z = 0.0f;
                transform.position = talkerPosition;
            }
        }
    }
}
