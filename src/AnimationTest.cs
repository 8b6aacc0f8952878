using UnityEngine;

/// <summary>
/// Number keys 1 to 3 cross-fade the Animator over 0.1s; does nothing without an Animator on this
/// object.
/// </summary>
public class AnimationTest : MonoBehaviour {

	private Animator m_Animator;

	// Use this for initialization
	void Start () {
		m_Animator = GetComponent <Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		if(m_Animator != null)
		{
			if(Input.GetKeyDown("1"))
			{
				m_Animator.CrossFade("idle", 0.1f);
			}
			else if(Input.GetKeyDown("2"))
			{
				m_Animator.CrossFade("idle_special", 0.1f);
			}
			else if(Input.GetKeyDown("3"))
			{
				m_Animator.CrossFade("skill", 0.1f);
			}

		}

	}
}
