using UnityEngine;

/// <summary>
/// The scan UI's scanning line: while ScanEnabled it sweeps from m_Top down to m_Bottom every
/// m_Time seconds, then starts again at the top; switched off it stays where it is.
/// </summary>
public class ScanLineBehaviour : MonoBehaviour {

	public float m_Top = 400f;
	public float m_Bottom = -400f;

	//扫描一次的时间
	public float m_Time = 2.0f;

	private float mCurTime;

	public bool ScanEnabled { get; set; }

	// Update is called once per frame
	void Update () {
		if(ScanEnabled && m_Time > 0)
		{
			mCurTime = (mCurTime + Time.deltaTime) % m_Time;

			Vector3 pos = transform.localPosition;
			pos.y = m_Top + (m_Bottom - m_Top) * mCurTime / m_Time;
			transform.localPosition = pos;
		}
	}
}
