/*
 * Payment panel that steps through its states by toggling four child panels. The first background
 * shows on enable and the second on ToPay. Zhifubao and WeChat start a payment through
 * PlatformHelper.DoPay, and OnPaySuccess or OnPayFailed shows the result panel and runs the
 * matching callback. QuitPay hides everything and clears both callbacks, so they must be set again
 * for each new payment.
 */
using UnityEngine;

public class UIPay : UiBase 
{
	public RectTransform m_BackGroundOne;
	public RectTransform m_BackGroundTwo;
	public RectTransform m_PaySuccess;
	public RectTransform m_PayFailed;
	public RectTransform m_Zhifubao;
	public RectTransform m_WeChat;

	public delegate void OnPayResultHandler();
	public OnPayResultHandler OnPaySuccessCallback;
	public OnPayResultHandler OnPayFailedCallback;

	void OnEnable()
	{
		// Every enable starts again at the first screen, even if a result panel was left showing.
		m_BackGroundOne.gameObject.SetActive( true );
		m_BackGroundTwo.gameObject.SetActive( false );
		m_PaySuccess.gameObject.SetActive( false );
		m_PayFailed.gameObject.SetActive( false );
	}

	void OnDisable()
	{

	}

	public void QuitPay()
	{
		gameObject.SetActive( false );
		m_BackGroundOne.gameObject.SetActive( false );
		m_BackGroundTwo.gameObject.SetActive( false );
		m_PaySuccess.gameObject.SetActive( false );
		m_PayFailed.gameObject.SetActive( false );
		// Once cleared, a result reported after quitting only switches panels and calls nothing.
		OnPaySuccessCallback = null;
		OnPayFailedCallback = null;
	}

	public void ToPay()
	{
		m_BackGroundOne.gameObject.SetActive( false );
		m_BackGroundTwo.gameObject.SetActive( true );
		m_PaySuccess.gameObject.SetActive( false );
		m_PayFailed.gameObject.SetActive( false );
	}

	public void Zhifubao()
	{
		// The two payment buttons differ only in the second argument: 2 here, 1 in WeChat.
		PlatformHelper.DoPay( 1, 2 );
	}

	public void WeChat()
	{
		PlatformHelper.DoPay( 1, 1 );
	}

	public void OnPaySuccess()
	{
		m_BackGroundOne.gameObject.SetActive( false );
		m_BackGroundTwo.gameObject.SetActive( false );
		m_PaySuccess.gameObject.SetActive( true );
		m_PayFailed.gameObject.SetActive( false );
		// The callback runs after the success panel is shown; if it is unset, only the panels
		// change.
		if( OnPaySuccessCallback != null )
			OnPaySuccessCallback();
	}

	public void OnPayFailed()
	{
		m_BackGroundOne.gameObject.SetActive( false );
		m_BackGroundTwo.gameObject.SetActive( false );
		m_PaySuccess.gameObject.SetActive( false );
		m_PayFailed.gameObject.SetActive( true );
		// As with success, the panel switch comes first and the callback is optional.
		if( OnPayFailedCallback != null )
			OnPayFailedCallback();
	}
}
