/*
 * Drives a scan mini-game as a state machine. While scanning and while keeping stable, it reads a
 * 4x4 grid of pixels from a render texture each frame and compares them with the previous frame. A
 * steady, non-uniform picture held for m_ScanTime moves to the stable phase, and held for another
 * m_StableTime it shows the scan target. After m_FinishTime more, it reports success to m_Result.
 * Every status change goes through UpdateUILayout, and RestartGame returns to scanning with a new
 * target and hint.
 */
using UnityEngine;
using UnityEngine.UI;


public class QuavilorGameController : MonoBehaviour {

	public enum GameStatus{
		SCANING, 
		KEEP_STABLE, 
		WAITING_FINISH,
		FINISHING
	}

	[Header("Base")]
	public ScanLineBehaviour m_ScanLineBehaviour;
	public GameObject m_ScanTarget;
	public ParseSpawnResult m_Result;
	public RenderTexture m_RenderTexture;

	[Header("UI")]
	public RectTransform m_ScanUI;
	public RectTransform m_KeepStableUI;
	public Text m_Progress;
	public RectTransform m_FinishUI;
	public RectTransform m_URLButton;
	public RectTransform m_RestartButton;
	public RandomText m_RandomHint;

	public float m_ScanTime = 2.0f;
	public float m_StableTime = 3.0f;
	public float m_FinishTime = 3.0f;
	public float m_StableThreshold = 0.1f;

	//采样点
	Vector2[] m_Samples = new Vector2[]{
		new Vector2(0.2f, 0.2f), new Vector2(0.4f, 0.2f), new Vector2(0.6f, 0.2f), new Vector2(0.8f, 0.2f),
		new Vector2(0.2f, 0.4f), new Vector2(0.4f, 0.4f), new Vector2(0.6f, 0.4f), new Vector2(0.8f, 0.4f),
		new Vector2(0.2f, 0.6f), new Vector2(0.4f, 0.6f), new Vector2(0.6f, 0.6f), new Vector2(0.8f, 0.6f),
		new Vector2(0.2f, 0.8f), new Vector2(0.4f, 0.8f), new Vector2(0.6f, 0.8f), new Vector2(0.8f, 0.8f)
	};

	/// <summary>
	/// These are indexed in step with m_Samples; m_LastColors holds the previous frame's samples
	/// for IsStable.
	/// </summary>
	Color[] m_Colors = new Color[16];
	Color[] m_LastColors = new Color[16];

	private Texture2D m_TestTexture;

	private float m_CurScanTime;
	private float m_CurStableTime;
	private float m_CurFinishTime;

	private GameStatus m_Status;

	// Use this for initialization
	void Start () {
		//初始设置
		m_Status = GameStatus.SCANING;
		m_CurStableTime = 0;
		m_CurScanTime = 0;
		m_CurFinishTime = 0;

		UpdateUILayout();
	}
	
	// Update is called once per frame
	void Update () {
		switch(m_Status)
		{
		case GameStatus.SCANING:
			//截取RenderTexture中的像素
			CaptureColors();

			// The timer grows only over consecutive stable frames; any unstable frame resets it.
			if(IsStable())
			{
				m_CurScanTime += Time.deltaTime;
				if(m_CurScanTime >= m_ScanTime)
				{
					//切换状态
					m_Status = GameStatus.KEEP_STABLE;
					m_CurScanTime = 0;
					//更新UI面板
					UpdateUILayout();
				}
			}
			else
			{
				m_CurScanTime = 0;

			}
			//每帧保存像素颜色
			SaveLastColors();
			break;

		case GameStatus.KEEP_STABLE:
			CaptureColors();
			if(IsStable())
			{
				m_CurStableTime += Time.deltaTime;
				if(m_CurStableTime >= m_StableTime)
				{
					//切换状态
					m_Status = GameStatus.WAITING_FINISH;
					//碎片出现
					m_ScanTarget.SetActive(true);

					m_CurStableTime = 0;
					//更新UI面板
					UpdateUILayout();
				}

				//更新进度文字提示
				m_Progress.text = "正在识别：" + (int)(m_CurStableTime * 100 / m_StableTime) + "%";
			}
			else
			{
				//重归
				m_CurStableTime = 0;
				// Losing stability here drops back to scanning, so the scan time must be met again
				// from zero.
				m_Status = GameStatus.SCANING;
				//更新UI面板
				UpdateUILayout();
			}
			//每帧保存像素颜色
			SaveLastColors();
			break;

		// No pixels are sampled in this state, so the finish delay runs whatever the camera sees.
		case GameStatus.WAITING_FINISH:
			//碎片出现后静止时间
			if( m_CurFinishTime >= m_FinishTime)
			{
				//切换状态
				m_CurFinishTime = 0;
				m_Status = GameStatus.FINISHING;

				//通知
				m_Result.OnSuccess();
				//更新UI面板
				UpdateUILayout();
			}
			else
			{
				m_CurFinishTime += Time.deltaTime;
			}
			break;

		case GameStatus.FINISHING:
			break;
		}
	}

	public void RestartGame()
	{
		//恢复初始设置
		m_Status = GameStatus.SCANING;
		m_CurStableTime = 0;
		m_CurScanTime = 0;
		m_CurFinishTime = 0;

		//更新UI面板
		UpdateUILayout();

		//隐藏扫描对象
		m_ScanTarget.SetActive(false);

		m_Result.GetNextRandomScanTarget();

		m_RandomHint.RandomNext();
	}

	/// <summary>
	/// Hides all three panels first, then shows the one for the current status; WAITING_FINISH
	/// shows none. The URL and restart buttons are optional and null-checked.
	/// </summary>
	private void UpdateUILayout()
	{
		//关闭所有UI面板
		m_ScanUI.gameObject.SetActive(false);
		m_KeepStableUI.gameObject.SetActive(false);
		m_FinishUI.gameObject.SetActive(false);

		//根据状态打开/关闭指定UI面板
		switch(m_Status)
		{
		case GameStatus.SCANING:
			m_ScanUI.gameObject.SetActive(true);
			//打开ScanLine滚动
			m_ScanLineBehaviour.ScanEnabled = true;

			if(m_URLButton != null)
				m_URLButton.gameObject.SetActive(false);
			if(m_RestartButton != null)
				m_RestartButton.gameObject.SetActive(false);
			break;

		case GameStatus.KEEP_STABLE:
			m_KeepStableUI.gameObject.SetActive(true);
			//停止ScanLine线滚动
			m_ScanLineBehaviour.ScanEnabled = false;
			break;

		case GameStatus.WAITING_FINISH:
			break;

		case GameStatus.FINISHING:
			m_FinishUI.gameObject.SetActive(true);

			//状态为FINISHING时, 显示URL功能按钮
			if(m_URLButton != null)
				m_URLButton.gameObject.SetActive(true);
			if(m_RestartButton != null)
				m_RestartButton.gameObject.SetActive(true);
			break;
		}
	}

	private void CaptureColors()
	{
		//生成一个和RenderTexture相同尺寸的Texture2D
		if( m_TestTexture == null)
		{
			//第3个参数值表示RGB格式, 无Alpha通道
			m_TestTexture = new Texture2D(m_RenderTexture.width, 
				m_RenderTexture.height, 
				TextureFormat.RGB24, false);
		}

		//从RenderTexture中读取ReadPixels到Texture2D
		//活动的RenderTexture写入Texture2D
		RenderTexture temp = RenderTexture.active;
		// ReadPixels copies from the active render texture, so m_RenderTexture is made active and
		// the previous one is put back.
		RenderTexture.active = m_RenderTexture;
		m_TestTexture.ReadPixels(new Rect(0, 0, m_RenderTexture.width, m_RenderTexture.height), 
			0, 0);
		RenderTexture.active = temp;

		//采样获取颜色数组
		for(int i = 0; i < m_Colors.Length; i ++)
		{
			// Samples sit at 20, 40, 60 and 80 percent of each axis; for example, a 640-wide
			// texture gives x = 128, 256, 384, 512. A sample that falls outside the texture keeps
			// its previous colour.
			int x = (int)(m_Samples[i].x * m_TestTexture.width);
			int y = (int)(m_Samples[i].y * m_TestTexture.height);

			if(x >= 0 && x < m_TestTexture.width && y >= 0 && y < m_TestTexture.height)
				m_Colors[i] = m_TestTexture.GetPixel(x, y);

		}
	}

	private void SaveLastColors()
	{
		for(int i = 0; i < m_Colors.Length; i ++)
		{
			m_LastColors[i] = m_Colors[i];
		}
	}

	//比较颜色相似度, 得出是否稳定的结论.
	private bool IsStable()
	{
		// Index 8 of 16 samples, the point at (0.2, 0.6), is the reference for the uniform-colour
		// test.
		int mid = m_Colors.Length / 2;

		int totalSimilarFrame = m_Colors.Length;

		int totalSameFrame = m_Colors.Length;

		//相邻采样点相似程度
		for(int i = 0; i < m_Colors.Length; i ++)
		{
			//当前屏幕第i格与上一次的同一格颜色对比, 不相似则-1
			if(Mathf.Abs(m_Colors[i].r - m_LastColors[i].r) > m_StableThreshold ||
				Mathf.Abs(m_Colors[i].g - m_LastColors[i].g) > m_StableThreshold ||
				Mathf.Abs(m_Colors[i].b - m_LastColors[i].b) > m_StableThreshold)
			{
				totalSimilarFrame -= 1;
			}

			//当前屏幕第i格与中间格颜色对比, 不相似则-1
			if(Mathf.Abs(m_Colors[i].r - m_Colors[mid].r) > m_StableThreshold ||
				Mathf.Abs(m_Colors[i].g - m_Colors[mid].g) > m_StableThreshold ||
				Mathf.Abs(m_Colors[i].b - m_Colors[mid].b) > m_StableThreshold)
			{
				totalSameFrame -= 1;

			}
		}

		//如果绝大多数采样点都不动, 且画面不是单一颜色
		if((float)totalSimilarFrame / m_Colors.Length > (1-m_StableThreshold) &&
			(float)totalSameFrame / m_Colors.Length < (1-m_StableThreshold) )
		{
			// With 16 samples and threshold 0.1, more than 90% must be unchanged, so at most one
			// sample may move. Fewer than 90% may match the middle sample, so at least two must
			// differ from it.
			return true;
		}

		return false;
	}
}
