/// <summary>
/// Holds four campaign sets (campaign, activity, PvP and tutorial) under the fixed indices 0 to 3.
/// FindIndex and GetByIndex translate between set and index, FindIndex matching by reference.
/// BuildRelation passes this object to each set, and Clone clones all four with Clone(false) before
/// calling it, so the copies point back to the new LevelData.
/// </summary>
public class LevelData
{
    public CampaignData m_campaignData = new CampaignData();
    public CampaignData m_activityData = new CampaignData();
    public CampaignData m_pvpData = new CampaignData();
    public CampaignData m_tutorial = new CampaignData();

    public LevelData()
    {
    }

    public void BuildRelation()
    {
        m_campaignData.BuildRelation(this);
        m_activityData.BuildRelation(this);
        m_pvpData.BuildRelation(this);
        m_tutorial.BuildRelation(this);
    }

    public int FindIndex(CampaignData campaignData)
    {
        if ((object)m_campaignData == (object)campaignData) return 0;
        if ((object)m_activityData == (object)campaignData) return 1;
        if ((object)m_pvpData == (object)campaignData) return 2;
        if ((object)m_tutorial == (object)campaignData) return 3;
        return -1;
    }

    public CampaignData GetByIndex(int index)
    {
        switch (index)
        {
            case 0:
                return m_campaignData;
            case 1:
                return m_activityData;
            case 2:
                return m_pvpData;
            case 3:
                return m_tutorial;
            default:
                // Any index outside 0 to 3 yields null, in line with GetCampaignCount returning 4.
                return null;
        }
    }

    public int GetCampaignCount()
    {
        return 4;
    }

    public LevelData Clone()
    {
        var cloned = new LevelData();
        cloned.m_campaignData = m_campaignData.Clone(false);
        cloned.m_activityData = m_activityData.Clone(false);
        cloned.m_pvpData = m_pvpData.Clone(false);
        cloned.m_tutorial = m_tutorial.Clone(false);
        cloned.BuildRelation();
        return cloned;
    }
}
