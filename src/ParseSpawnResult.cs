/*
 * Reads collectable weights from the JSON text in GlobalData.data and picks one spawn target by
 * weighted chance. Only the matching target object is left active. OnSuccess keeps a count of
 * successes for each picked key and writes them as a JSON result string into GlobalData.result.
 * GetNextRandomScanTarget can be called again to pick a new target, and it moves to the advanced
 * list after enough picks.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParseSpawnResult : MonoBehaviour
{
    public SpawnTarget[] m_Targets;

    string m_ScanTarget;

    [System.Serializable]
    public class CollectablePercentage
    {
        public string name;
        public double percentage;
    }

    // Use this for initialization
    void Start()
    {
        m_CollectableJson = JsonUtility.FromJson<JsonData>(GlobalData.data);
        
        GetNextRandomScanTarget();
    }

    Dictionary<string, int> m_CollectedDict = new Dictionary<string, int>();

    [System.Serializable]
    public struct SpawnTarget
    {
        public string m_Key;
        public GameObject m_Target;
    }

    public void OnSuccess()
    {
        int NumFound = 0;
        if (m_CollectedDict.ContainsKey(m_ScanTarget))
            NumFound = m_CollectedDict[m_ScanTarget];

        // The key starts at 1 when it is first seen and gains 1 on each later success.
        m_CollectedDict[m_ScanTarget] = ++NumFound;

        string collected = "{\"action\":\"collectable\",\"activity\":\"QuavilorActivity\",\"success\":true,\"targets\":[";
        foreach( KeyValuePair<string, int> entry in m_CollectedDict )
        {
            collected += "{\"name\":\"" + entry.Key + "\",\"num\":" + entry.Value + "},";
        }
        // The dictionary holds at least the entry added just above, so the last character is
        // always the trailing comma left by the loop.
        collected = collected.Substring(0, collected.Length-1);
        collected += "]}";

        GlobalData.result = collected;
    }

    JsonData m_CollectableJson;

    [System.Serializable]
    public class JsonData
    {
        public CollectablePercentage[] collectables;
        public CollectablePercentage[] collectables_adv;
        public int cur_count;
    }

    public string GetNextRandomScanTarget()
    {
        if (m_CollectableJson == null)
            return m_ScanTarget;

        if (m_CollectableJson.collectables == null)
            return m_ScanTarget;

        CollectablePercentage[] prMap = null;
        // After eleven picks (cur_count 0 to 10), the count is above 10 and the advanced weights
        // are used instead.
        if (m_CollectableJson.cur_count > 10)
        {
            prMap = m_CollectableJson.collectables_adv;
        }
        else
        {
            prMap = m_CollectableJson.collectables;
        }
        m_CollectableJson.cur_count++;

        double totalPr = 0;
        for (int i = 0; i < prMap.Length; ++i)
        {
            totalPr += prMap[i].percentage;
        }

        string scanKey = string.Empty;
        // Weighted pick: with weights 50, 30, 20 and a roll of 65, the loop gives 15 and then -15,
        // so the second name is chosen. If float rounding leaves pr above zero, scanKey stays
        // empty and the index-0 fallback below applies.
        double pr = UnityEngine.Random.Range(0f, (float)totalPr);
        for (int i = 0; i < prMap.Length; ++i)
        {
            pr -= prMap[i].percentage;
            if (pr <= 0)
            {
                scanKey = prMap[i].name;
                break;
            }
        }

        int selectedIndex = -1;
        for (int i = 0; i < m_Targets.Length; ++i)
        {
            if (m_Targets[i].m_Key == scanKey)
            {
                selectedIndex = i;
                break;
            }
        }

        if (selectedIndex == -1)
        {
            Debug.Log("ERROR: Cannot find spawn target.  Using 0 instead.");
            m_ScanTarget = m_Targets[0].m_Key;
            selectedIndex = 0;
        }
        else
        {
            m_ScanTarget = m_Targets[selectedIndex].m_Key;
        }

        // Only the selected target stays active, and every other target is hidden.
        for (int i = 0; i < m_Targets.Length; ++i)
        {
            if (i == selectedIndex)
                m_Targets[i].m_Target.SetActive(true);
            else
                m_Targets[i].m_Target.SetActive(false);
        }

        return m_ScanTarget;
    }

    public string scanTarget
    {
        get
        {
            return m_ScanTarget;
        }
    }
}
