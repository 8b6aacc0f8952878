/*
 * On enable, maps m_Result's scan target name to a display name and writes a success message with
 * it; an unrecognised target leaves the name empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICaptureResult : MonoBehaviour {

	public Text m_Text;
	public ParseSpawnResult m_Result;

	void OnEnable()
	{
		//根据目标名显示获取的玩偶名
		string getName = string.Empty;
		switch(m_Result.scanTarget)
		{
		case "quavilor_bingxin":
			getName = "冰心";
			break;
		case "quavilor_tianji":
			getName = "天机";
			break;
		case "quavilor_taixu":
			getName = "太虚";
			break;
		case "quavilor_wangliang":
			getName = "魍魉";
			break;
		case "quavilor_yijian":
			getName = "弈剑";
			break;
		case "quavilor_yunlu":
			getName = "云麓";
			break;
		}
		m_Text.text = "成功获得《天下》手游" + getName + "AR玩偶一个";
	}

}
