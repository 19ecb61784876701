using System;
using System.Collections.Generic;
using PlayFab.Json;

/// <summary>
/// The contract templates offered for a number of owned hubs. A template ID listed more than once
/// is drawn more often.
/// </summary>
[Serializable]
public class ContractSlotData
{
    public int HubCount;
    public List<string> Contracts = new List<string>();

    private List<ContractDetailData> m_details = new List<ContractDetailData>();

    /// <summary>
    /// Returns null when the "ContractSlot" key is missing. Each entry is linked to the already
    /// parsed templates; IDs with no template are logged and dropped.
    /// </summary>
    public static List<ContractSlotData> getObjectFromTitleData(Dictionary<string, string> JsonData, List<ContractDetailData> contractDetails)
    {
        string jsonString = string.Empty;
        List<ContractSlotData> data = null;
        if (JsonData.TryGetValue("ContractSlot", out jsonString))
        {
            data = PlayFabSimpleJson.DeserializeObject<List<ContractSlotData>>(jsonString);
            for (int i = 0; i < data.Count; i++)
            {
                data[i].Link(contractDetails);
            }
        }
        return data;
    }

    private void Link(List<ContractDetailData> contractDetails)
    {
        m_details = new List<ContractDetailData>();
        if (Contracts == null)
        {
            Contracts = new List<string>();
        }
        for (int i = 0; i < Contracts.Count; i++)
        {
            string id = Contracts[i];
            ContractDetailData detail = contractDetails != null ? contractDetails.Find(c => c.ContractID == id) : null;
            if (detail != null)
            {
                m_details.Add(detail);
            }
            else
            {
                RConsole.Log("ContractSlot {0}: contract template {1} does not exist".Format(HubCount, id), DebugTags.DEBUG_PLAYFAB);
            }
        }
    }

    /// <summary>
    /// Draws count templates (repeats allowed). Empty when the entry has no template.
    /// </summary>
    public List<ContractDetailData> GetContractDetails(int count)
    {
        List<ContractDetailData> result = new List<ContractDetailData>(Math.Max(count, 0));
        for (int i = 0; i < count && m_details.Count > 0; i++)
        {
            result.Add(m_details[UnityEngine.Random.Range(0, m_details.Count)]);
        }
        return result;
    }

    /// <summary>
    /// Prefers a template that none of the current contracts uses; when all are in use, any
    /// template. Null when the entry has no template.
    /// </summary>
    public ContractDetailData GetRandomContractDetail(List<RW_Contract> currentContracts)
    {
        if (m_details.Count == 0)
        {
            return null;
        }

        List<ContractDetailData> unused = m_details.FindAll(d => currentContracts == null || !currentContracts.Exists(c => c.TemplateID == d.ContractID));
        List<ContractDetailData> pool = unused.Count > 0 ? unused : m_details;
        return pool[UnityEngine.Random.Range(0, pool.Count)];
    }

    public override string ToString()
    {
        return "[ContractSlotData: HubCount={0}, Contracts={1}]".Format(HubCount, Contracts != null ? Contracts.Count : 0);
    }
}
