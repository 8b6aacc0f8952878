using UnityEngine;

/// <summary>
/// Scales m_Target from m_From to m_To over m_Time along m_ScaleCurve.
/// </summary>
public class ScaleFromTo : MonoBehaviour {

	public Transform m_Target;
	public Vector3 m_From = new Vector3(1,1,1);
	public Vector3 m_To = new Vector3(1, 1, 1);

	//对被控制的物体的缩放进行调整(先慢后快, 线性等)
	public AnimationCurve m_ScaleCurve;


	//动画时间
	public float m_Time = 1.0f;

	private float mCurTime;


	// Use this for initialization
	void Start () {
		mCurTime = 0;

		UpdateTarget(0);
		
	}
	
	// Update is called once per frame
	void Update () {

		if(m_Target != null)
		{

			// Non-positive time jumps straight to the end scale and avoids dividing by zero.
			if (m_Time <= 0)
			{
				UpdateTarget(1);

			}
			else
			{
				//要调整缩放量(Lerp区别于线性的移动, 如: 渐快, 渐慢...)
				//0 ~ 1
				//根据曲线求取change, 结果为 0 ~ 1
				float change = m_ScaleCurve.Evaluate(Mathf.Clamp(mCurTime / m_Time, 0, 1));

				//调整Target的缩放
				UpdateTarget(change);

			}

			if (mCurTime < m_Time)
			{
				//线性过程, 计时
				mCurTime += Time.deltaTime;
			}
		}

	}

	private void UpdateTarget(float lerp)
	{
		m_Target.localScale = Vector3.Lerp(m_From, m_To, lerp);
	}

	void OnDisable()
	{
		// Re-enabling the object replays the scale animation from m_From.
		mCurTime = 0;

		UpdateTarget(0);
	}
}
