/*
 * Progress overlay whose only behaviour is setting an optional tip label's text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiProgress : MonoBehaviour
{
	public Text mTipText = null;

	private void Start()
	{
		
	}

	private void Update()
	{
		
	}

	public void SetTip(string tip)
	{
		if(mTipText)
		{
			mTipText.text = tip;
		}
	}


}
