/*
 * Tweens a target transform between two reference transforms over m_Time seconds. Start and
 * OnDisable reset the clock and snap the target to the start pose, so each enable replays the
 * move. Each frame, the elapsed fraction goes through the move curve, or optionally a rotate
 * curve, into Lerp.
 */
using UnityEngine;

public class MoveFromTo : MonoBehaviour {

	public Transform m_Target;
	public Transform m_From;
	public Transform m_To;

	public bool m_ApplyRotation;

	//动画时间
	public float m_Time = 1.0f;

	//对被控制的物体的移动进行调整(先慢后快, 线性移动等)
	public AnimationCurve m_MoveCurve;

	public bool m_UseRotateCurve;
	public AnimationCurve m_RotateCurve;

	private float mCurTime;


	// Use this for initialization
	void Start () {
		mCurTime = 0;

		UpdateTargetMove(0);
		UpdateTargetRotate(0);
	}
	
	// Update is called once per frame
	void Update () {

		if(m_Target != null && m_From != null && m_To != null)
		{

			// A non-positive duration snaps straight to the end pose, rotation included, even when
			// m_ApplyRotation is off.
			if(m_Time <= 0)
			{
				UpdateTargetMove(1);
				UpdateTargetRotate(1);
			}
			else
			{
				//要调整移动量(Lerp区别于线性的移动, 如: 渐快, 渐慢...)
				//0 ~ 1
				//根据曲线求取change, 结果为 0 ~ 1
				float moveChange = m_MoveCurve.Evaluate(Mathf.Clamp(mCurTime/m_Time, 0, 1));

				//调整Target的移动
				UpdateTargetMove(moveChange);

				if(m_ApplyRotation)
				{
					if(m_UseRotateCurve)
					{
						//求取路径上的旋转过渡量
						float rotateChange = m_RotateCurve.Evaluate(Mathf.Clamp(mCurTime/m_Time, 0, 1));

						//调整Target的旋转
						UpdateTargetRotate(rotateChange);
					}
					else
					{
						UpdateTargetRotate(moveChange);
					}
				}
			}

			// The clock stops once it reaches m_Time, so the clamped fraction stays at 1; for
			// example, with m_Time 2 the fraction is 0.5 after 1 second.
			if(mCurTime < m_Time)
			{
				//线性过程, 计时
				mCurTime += Time.deltaTime;
			}
		}

	}

	private void UpdateTargetMove(float lerp)
	{
		m_Target.position = Vector3.Lerp(m_From.position, m_To.position, lerp);
	}

	private void UpdateTargetRotate(float lerp)
	{
		m_Target.rotation = Quaternion.Lerp(m_From.rotation, m_To.rotation, lerp);
	}

	void OnDisable()
	{
		mCurTime = 0;

		UpdateTargetMove(0);
		UpdateTargetRotate(0);
	}

}
