/*
 * Plays a weighted random Animator state every m_DeltaTime seconds, and a touch animation on
 * click.
 */
using UnityEngine;

[System.Serializable]
public class RandomAnimPercent
{
	public string m_Name;
	public float m_Percent;
}

public class RandomAnimation : MonoBehaviour {

	public Animator m_Target;
	public RandomAnimPercent[] m_Animations;
	public float m_DeltaTime = 1.0f;
	public string m_TouchAnim;

	private float mTotal;
	private float mCurDeltaTime;

	// Use this for initialization
	void Start () {
		
		//参数校验
		if(m_Animations != null && m_Target != null)
		{
			//求取动画总概率量
			foreach(RandomAnimPercent anim in m_Animations)
			{
				// The total is summed only once here, so weights changed later are not reflected.
				mTotal += anim.m_Percent;
			}

		}

	}
	
	// Update is called once per frame
	void Update () {
		if(m_Animations != null && m_Target != null)
		{
			//记录时间
			mCurDeltaTime += Time.deltaTime;
			//定时播放Animation
			if(mCurDeltaTime >= m_DeltaTime)
			{
				//随机动画
				//几种随机动画叠加的总概率为mTotal.
				float rnd = Random.Range(0, mTotal);
				//求取概率落在哪一个动画区间
				foreach(RandomAnimPercent anim in m_Animations)
				{
					// Subtracting each weight walks the intervals. For example, with weights 2, 1,
					// 1 and rnd 2.5, the first is skipped (2.5 ≥ 2), then 0.5 < 1 picks the
					// second.
					if(rnd < anim.m_Percent)
					{
						m_Target.CrossFade(anim.m_Name, 0.1f);
						break;
					}
					else
					{
						rnd -= anim.m_Percent;
					}
				}

				//重置记时
				mCurDeltaTime = 0;
			}
		}
	}

	void OnMouseDown()
	{
		//点击事件
		if(m_Target != null)
		{
			if(m_TouchAnim != string.Empty)
			{
				m_Target.CrossFade(m_TouchAnim, 0.1f);
				// Restarting the timer delays the next random animation by a full interval.
				mCurDeltaTime = 0;
			}
		}
	}
}
