/*
 * Shows the zombie mode leaderboard each time its panel is enabled. It clears the old rows, reads
 * the stored best score once, and reports play stats. It then uploads the new result if it beats
 * that best, and finally fetches and lays out the rank list. Network calls run as coroutines on
 * the network object taken from the global scene object in Awake, and their callbacks lead into
 * getRank and then deserializeRankData. When offline, the update is put off, Update retries it
 * once the connection returns, and onUiShow shows a single error toast.
 */
using LitJson;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;

public class RankData : MonoBehaviour
{
    public ZombieDefence.ZombieDefenceGameController m_ZombieDefenceGameController;
    public GameObject m_PaihangGridUI;
    public GameObject m_UserScore;
    public GameObject m_RankDataItemTemplate;

    public int m_MaxUserNum;

    ARCameraNetwork network;
    private readonly string RANK_DATA_KEY = "zombie_rank_total";
    /// <summary>
    /// -1 means the stored best has not been read yet. OnEnable reads it only while the value is
    /// negative, so it stays unread, and is tried again, when a read finds no rank entry.
    /// </summary>
    private long m_LastScore = -1;

    /// <summary>
    /// Result of the finished game; it must be set before the panel is enabled, because OnEnable
    /// compares it with m_LastScore and reports it.
    /// </summary>
    private long mRankResult;

    public long RankResult
    {
        get
        {
            return mRankResult;
        }
        set
        {
            mRankResult = value;
        }
    }

    UnityScene mUS;
    private void Awake()
    {
        if (network == null)
        {
            GameObject GlobalObj = GameObject.Find(GlobalSettingsAr.GLOBAL_OBJ);
            if(GlobalObj != null)
            {
                network = GlobalObj.GetComponent<UnityScene>().network;
                mUS = GlobalObj.GetComponent<UnityScene>();
            }
        }
    }
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Set when updateCampaign finds no connection, so Update retries on the first frame the
    /// network is back.
    /// </summary>
    bool m_WaitForNetUpdate;
    /// <summary>
    /// Set with the flag above so the next onUiShow shows the network error toast once.
    /// </summary>
    bool m_PlayNetErrorToast;
    // Update is called once per frame
    void Update()
    {
        if (m_WaitForNetUpdate && PlatformHelper.isNetworkConnect())
        {
            m_WaitForNetUpdate = false;
            updateCampaign();
        }
    }

    public void onUiShow()
    {
        if (m_PlayNetErrorToast)
        {
            m_PlayNetErrorToast = false;
            if (mUS && mUS.uiSystem)
            {
                mUS.uiSystem.ShowToastNow(Localization.L_NET_ERROR, ToastType.TOAST_MidTranslation);
            }
        }
    }

    private void OnEnable()
    {
        m_WaitForNetUpdate = false;
        // Destroy is deferred to the end of the frame, so childCount stays stable while this loop
        // removes every old row.
        for (int i = 0; i < m_PaihangGridUI.transform.childCount; i++)
        {
            Destroy(m_PaihangGridUI.transform.GetChild(i).gameObject);
        }
        if (m_LastScore < 0)
        {
            var custom2 = PlatformHelper.GetCustom2();
            JsonData jsonData = JsonMapper.ToObject(custom2);
            // This assumes the stored custom2 JSON has a custom2.campaign object. A missing
            // custom2 or campaign key or an unparsable string throws; a missing rank entry leaves
            // the best score unread.
            JsonData campaignData = jsonData["custom2"]["campaign"];
            if (campaignData != null)
            {

                JsonData data = campaignData.ContainsKey(RANK_DATA_KEY) ? campaignData[RANK_DATA_KEY] : null;
                if (data != null)
                {
                    if (data["value"] != null)
                    {
                        m_LastScore = data["value"].ValueAsInt();
                    }
                }
            }
        }

        // Integer division drops the remainder, so for example a result of 1234 is reported as
        // 123.
        long recordResult = mRankResult / 10;
        PlatformHelper.reportCustomEvent(Localization.L_ZOMBIE_TD, Localization.L_ZOMBIE_TD_GAME_TIME, recordResult.ToString());
        PlatformHelper.reportCustomEvent(Localization.L_ZOMBIE_TD, Localization.L_ZOMBIE_TD_GAME_TIMES, "1");

        updateCampaign();
    }

    void updateCampaign()
    {
        // Offline: both flags are set and no request is made, so the upload or fetch waits for
        // Update.
        if (!PlatformHelper.isNetworkConnect())
        {
            m_PlayNetErrorToast = true;
            m_WaitForNetUpdate = true;
            return;
        }
        m_PlayNetErrorToast = false;
        if (m_LastScore < mRankResult)
        {
            // The local best is raised before the request finishes. A failed upload puts it back,
            // so the next showing sends the score again, and the existing rank is fetched.
            long lastScore = m_LastScore;
            m_LastScore = mRankResult;
            StartCoroutine(network.CampaignUpdate(RANK_DATA_KEY, mRankResult, (UnityWebRequest request)=>
            {
                // responseCode / 100 != 2 rejects any non-2xx status; for example 404 gives 4.
                if (request.isError || request.responseCode / 100 != 2)
                {
                    Debug.Log(request.error);
                    m_LastScore = lastScore;
                    getRank();
                }
                else
                {
                    // The response body replaces the stored custom2 data that OnEnable parses
                    // while m_LastScore is still negative.
                    PlatformHelper.SetCustom2(request.downloadHandler.text);
                    Debug.Log(request.downloadHandler.text);
                    getRank();
                }
            }));
        }
        else
        {
            // Not a new best, so only the current rankings are fetched.
            getRank();
        }
    }

    void getRank()
    {
        StartCoroutine(network.GetRank(RANK_DATA_KEY, (UnityWebRequest request)=>
        {
            if (request.isError || request.responseCode / 100 != 2)
                Debug.Log(request.error);
            else
            {
                Debug.Log(request.downloadHandler.text);
                deserializeRankData(request.downloadHandler.text);
            }
        }));
    }

    void deserializeRankData(string rankData)
    {
        JsonData jd = JsonMapper.ToObject(rankData);
        JsonData dataList = jd[RANK_DATA_KEY];
        if (dataList == null)
            return;
        
        JsonData topList = dataList["top"];
        JsonData rank = dataList["rank"];
        if(rank != null)
        {
            // A rank entry means the player has a place, so their own row shows their score and
            // nickname.
            m_UserScore.transform.Find("TextScore").GetComponent<Text>().text = m_ZombieDefenceGameController.TimeToStr(dataList["score"].ValueAsInt());
            m_UserScore.transform.Find("Name").GetComponent<Text>().text = jd["user"]["nickname"].ValueAsString();

            // The server rank is zero-based: rank 0 becomes 1, and with m_MaxUserNum 10, rank 10
            // becomes 11 and shows the not-in-charts text.
            int myRank = rank.ValueAsInt() + 1;
            if (myRank > m_MaxUserNum)
            {
                m_UserScore.transform.Find("Ranking").GetComponent<Text>().text = Localization.L_NOT_IN_CHARTS;
            }
            else
            {
                m_UserScore.transform.Find("Ranking").GetComponent<Text>().text = myRank.ToString();
            }
        }

        // index counts the rows created. The check comes after each row is made, so at most
        // m_MaxUserNum rows appear when that value is positive.
        int index = 0;
        foreach (JsonData value in topList)
        {
            index++;
            GameObject item = GameObject.Instantiate(m_RankDataItemTemplate, Vector3.zero, Quaternion.identity);
            item.transform.SetParent(m_PaihangGridUI.transform, false);
            item.transform.localScale = Vector3.one;
            RankDataItem script = item.GetComponent<RankDataItem>();
            // Values are stored on the row and copied to its texts in RankDataItem.Start.
            script.m_UserName = value["user"]["nickname"].ToString();
            script.m_Score = m_ZombieDefenceGameController.TimeToStr(value["score"].ValueAsInt());
            script.m_Rank = index.ToString();
            
            if(index >= m_MaxUserNum)
            {
                break;
            }
        }
        if (index > 0)
        {
            GridLayoutGroup layoutGroup = m_PaihangGridUI.GetComponent<GridLayoutGroup>();

            // Height covers all rows plus their spacing and 20 extra: 3 rows of 100 with spacing
            // 10 give 300 + 20 + 20 = 340, which is then raised to the parent's height if that is
            // larger.
            float height = index * layoutGroup.cellSize.y;
            height += (index - 1) * layoutGroup.spacing.y + 20;
            height = Mathf.Max(m_PaihangGridUI.transform.parent.GetComponent<RectTransform>().sizeDelta.y, height);
            layoutGroup.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            // The grid is shifted down by half the new height, for example to -170 for a height of
            // 340.
            m_PaihangGridUI.transform.localPosition = new Vector3(0f, -height * 0.5f, 0f);
        }
    }
}
