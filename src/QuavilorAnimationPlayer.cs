/*
 * Plays a startup clip on enable, then crossfades to the special clip at random intervals. A click
 * crossfades to the touch clip and restarts the wait.
 */
using UnityEngine;

public class QuavilorAnimationPlayer : MonoBehaviour
{
    public string m_StartupAnim;
    public string m_SpecialAnim;
    public string m_TouchAnim;

    public Vector2 m_SpecialAnimEverySeconds = new Vector2(5f, 10f);

    Animator m_Animator;
    float m_NextTime;
    float m_CurTime;

    private void OnEnable()
    {
        m_Animator = GetComponent<Animator>();
        if (m_Animator != null && m_StartupAnim != string.Empty)
        {
            m_Animator.Play(m_StartupAnim);
        }

        m_CurTime = 0;
        // The wait is a random float between x and y, for example 5 to 10 seconds, and it is drawn
        // again after each special clip.
        m_NextTime = UnityEngine.Random.Range(m_SpecialAnimEverySeconds.x, m_SpecialAnimEverySeconds.y);
    }

    // Update is called once per frame
    void Update()
    {
        m_CurTime += Time.deltaTime;
        if (m_CurTime >= m_NextTime)
        {
            if (m_SpecialAnim != string.Empty)
            {
                m_Animator.CrossFade(m_SpecialAnim, 0.1f);
            }
            m_CurTime = 0;
            m_NextTime = UnityEngine.Random.Range(m_SpecialAnimEverySeconds.x, m_SpecialAnimEverySeconds.y);
        }
    }

    private void OnMouseDown()
    {
        if (m_TouchAnim != string.Empty)
        {
            m_Animator.CrossFade(m_TouchAnim, 0.1f);
            // Resetting the timer here pushes back the next special clip by the full interval.
            m_CurTime = 0;
        }
    }
}
