/*
 * Drives a payment dialog made of four panels. Enabling it shows the first panel and freezes game
 * time, the pay buttons call PlatformHelper.DoPay, and the controller's PaySuccess and PayFailed
 * switch it to a result panel.
 */
using UnityEngine;

public class ZombiePayForARCamera : MonoBehaviour
{
    public RectTransform m_BackGroundOne;
    public RectTransform m_BackGroundTwo;
    public RectTransform m_PaySuccess;
    public RectTransform m_PayFailed;
    public RectTransform m_Zhifubao;
    public RectTransform m_WeChat;

    /// <summary>
    /// Each time the dialog opens, it starts on the first panel and time stays frozen until
    /// OnDisable sets timeScale back to 1.
    /// </summary>
    private void OnEnable()
    {
        m_BackGroundOne.gameObject.SetActive(true);
        m_BackGroundTwo.gameObject.SetActive(false);
        m_PaySuccess.gameObject.SetActive(false);
        m_PayFailed.gameObject.SetActive(false);
        Time.timeScale = 0;
    }


    private void OnDisable()
    {
        Time.timeScale = 1;
    }
    /// <summary>
    /// Disabling this object first runs OnDisable, which resumes game time.
    /// </summary>
    public void QuitPay()
    {
        this.gameObject.SetActive(false);
        m_BackGroundOne.gameObject.SetActive(false);
        m_BackGroundTwo.gameObject.SetActive(false);
        m_PaySuccess.gameObject.SetActive(false);
        m_PayFailed.gameObject.SetActive(false);
    }


    public void ToPay()
    {
        m_BackGroundOne.gameObject.SetActive(false);
        m_BackGroundTwo.gameObject.SetActive(true);
        m_PaySuccess.gameObject.SetActive(false);
        m_PayFailed.gameObject.SetActive(false);
    }
    /// <summary>
    /// Both pay buttons pass fixed arguments to PlatformHelper.DoPay.
    /// </summary>
    public void Zhifubao()
    {
	PlatformHelper.DoPay(1,2);
    }
    public void WeChat()
    {
	PlatformHelper.DoPay(1,1);
    }
    public void OnPaySuccess()
    {
        m_BackGroundOne.gameObject.SetActive(false);
        m_BackGroundTwo.gameObject.SetActive(false);
        m_PaySuccess.gameObject.SetActive(true);
        m_PayFailed.gameObject.SetActive(false);
    }
    public void OnPayFailed()
    {
        m_BackGroundOne.gameObject.SetActive(false);
        m_BackGroundTwo.gameObject.SetActive(false);
        m_PaySuccess.gameObject.SetActive(false);
        m_PayFailed.gameObject.SetActive(true);
    }

}
