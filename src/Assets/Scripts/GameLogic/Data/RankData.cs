/*
 * Describes a campaign as chapters of stages, serialized with Newtonsoft.Json. The back-references
 * are marked JsonIgnore and rebuilt at runtime. BuildRelation must run after loading or cloning.
 * CampaignData links each chapter to the campaign and to the chapter before it, and each chapter
 * links its stages and totals the weights of its random groups. ChapterData then answers
 * availability and progress questions for a PlayerData, and picks stages from weighted groups by a
 * time-derived hash or by a given seed.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class CampaignData
{	
	public string m_description;
	public List<ChapterData> m_chapterList;
	
	[Newtonsoft.Json.JsonIgnore]
	public LevelData m_levelData;

	public CampaignData()
	{
		m_description = string.Empty;
		m_chapterList = new List<ChapterData>();
	}

	/// <summary>
	/// The order of m_chapterList decides each chapter's previous chapter. The first chapter gets
	/// null, which GetEnabled treats as having no prerequisite.
	/// </summary>
	public void BuildRelation( LevelData levelData )
	{
		m_levelData = levelData;
		ChapterData previousChapter = null;
		foreach (var chapterData in m_chapterList) {
			chapterData.BuildRelation(this, previousChapter);
			previousChapter = chapterData;
		}
	}
	
	/// <summary>
	/// This BuildRelation runs after all chapters are added and replaces the links that each
	/// ChapterData.Clone set. The copies then point at the new campaign and at each other, in list
	/// order.
	/// </summary>
	public CampaignData Clone( bool newGuid = false ){
		
		CampaignData data = new CampaignData ();
		data.m_description = string.Copy (m_description);
		foreach (var chapter in m_chapterList) {
			data.m_chapterList.Add( chapter.Clone(newGuid) );
		}

		data.BuildRelation (m_levelData);

		return data;
	}
}

[System.Serializable]
public class ChapterData
{
	public int m_id;
	public string m_name = "New Chapter";
	public string m_description = string.Empty;
	public string m_specialHints = string.Empty;
	public bool m_requirePreviousChapter = true;
	public bool m_showPortrait;
	public List<StageData> m_stageList = new List<StageData>();
	public bool m_disable;
	public Requirement m_requirement;
	public Settings.GameDests m_dests = Settings.GameDests.Default;

	[Newtonsoft.Json.JsonIgnore]
	public CampaignData m_campaignData;
	
	/// <summary>
	/// The chapter listed before this one
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public ChapterData m_previousChapterData;
	
	/// <summary>
	/// Total m_groupProbability per random group ID; it stays null when no stage has a positive
	/// m_randomGroupID.
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	private Dictionary<short, int> m_randomGroupSum;
	/// <summary>
	/// Stages per random group in m_stageList order, and this order fixes the cumulative walk in
	/// SelectRandomStage.
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	private Dictionary<short, List<StageData>> m_randomGroupList;

	public ChapterData()
	{
		m_name = "New Chapter";
		m_description = string.Empty;
	}

	/// <summary>
	/// Draws a fresh ID from DB_Level; the argument's value is not used, and the field initializers
	/// still supply the other defaults.
	/// </summary>
	public ChapterData( bool newGuid )
	{
		m_id = DB_Level.GetUnusedChapterID ();
	}

	/// <summary>
	/// The group tables are reset first, so calling again does not double the weights. Stages with
	/// m_randomGroupID of 0 or less join no group. Example: two stages in group 2 with weights 30
	/// and 70 give a sum of 100 and a list [a, b].
	/// </summary>
	public void BuildRelation( CampaignData campaignData, ChapterData previousChapter )
	{
		m_campaignData = campaignData;
		m_previousChapterData = previousChapter;
		m_randomGroupSum = null;
		m_randomGroupList = null;

		foreach (var stageData in m_stageList) {
			stageData.BuildRelation(this);
			if(stageData.m_randomGroupID > 0){
				if (m_randomGroupSum == null) {
					m_randomGroupSum = new Dictionary<short, int>();
					m_randomGroupList = new Dictionary<short, List<StageData>> ();
				}

				if(!m_randomGroupSum.ContainsKey(stageData.m_randomGroupID)){
					m_randomGroupSum.Add(stageData.m_randomGroupID, (int)stageData.m_groupProbability);
					m_randomGroupList.Add(stageData.m_randomGroupID, new List<StageData>(){stageData});
				}
				else{
					m_randomGroupSum[stageData.m_randomGroupID] += stageData.m_groupProbability;
					m_randomGroupList[stageData.m_randomGroupID].Add(stageData);
				}
			}
		}
	}

	/// <summary>
	/// A chapter without the Taiwan dests flag is off before any other check. After that it needs
	/// to be enabled, to have the previous chapter complete unless that is not required, and to
	/// meet its requirement if one is set.
	/// </summary>
	public bool GetEnabled( PlayerData playerData ){
		if ((m_dests & Settings.GameDests.Taiwan) == 0)
			return false;
		return !m_disable &&
			(!m_requirePreviousChapter || m_previousChapterData == null || m_previousChapterData.GetComplete (playerData)) &&
				(m_requirement == null || m_requirement.GetEnabled (playerData));
	}

	/// <summary>
	/// An empty chapter counts as complete.
	/// </summary>
	public bool GetComplete( PlayerData playerData ){
		
		foreach (var stageData in m_stageList) {
			if(!stageData.GetCompleted(playerData, true)){
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// True only when no stage is completed; an empty chapter also counts as new.
	/// </summary>
	public bool IsNew( PlayerData playerData ){

		foreach (var stageData in m_stageList) {
			if(stageData.GetCompleted(playerData, true)){
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Uses the same test as GetComplete.
	/// </summary>
	public bool IsClear( PlayerData playerData ){

		foreach (var stageData in m_stageList) {
			if(!stageData.GetCompleted(playerData, true)){
				return false;
			}
		}

		return true;
	}

	public int GetStageCountByGroupID( int groupID ){
		
		int count = 0;
		foreach (var stageData in m_stageList) {
			if( groupID == stageData.m_groupID ){
				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// The hashed time value is reduced modulo the group's weight sum, and then the cumulative
	/// weights are walked. With weights 30 and 70 and a roll of 45, the first total of 30 is not
	/// above 45 but 100 is, so the second stage is returned. The same timeInt always gives the same
	/// stage. An unknown group or a zero sum returns null.
	/// </summary>
	public StageData SelectRandomStage( short group, DateTime time ){

		if (m_randomGroupSum != null && m_randomGroupSum.ContainsKey(group)) {
			int randomSum = m_randomGroupSum[group];
			List<StageData> randomList = m_randomGroupList [group];
			if( randomSum > 0 ){
				int timeInt = TimeUtility.SampleToInt(time, Settings.STAGE_RANDOM_GROUP_SWITCH);
				timeInt = MyHash.HashIntToInt(timeInt) % randomSum;
				int currentSum = 0;
				foreach(StageData stage in randomList){
					currentSum += stage.m_groupProbability;
					if(currentSum > timeInt){
						return stage;
					}
				}
			}
		}
		return null;
	}

	public List<StageData> GetStageListByGroupID( int groupID ){
		
		List<StageData> stageList = new List<StageData>();
		foreach (var stageData in m_stageList) {
			if( groupID == stageData.m_groupID ){
				stageList.Add(stageData);
			}
		}						
		return stageList;
	}

	/// <summary>
	/// Uses m_groupID rather than m_randomGroupID and totals the weights on each call. Seed 250
	/// with weights 30 and 70 gives 250 % 100 = 50, which picks the second stage. A negative seed
	/// leaves a negative remainder in C#, which picks the first stage.
	/// </summary>
	public StageData GetStageByGroupIDAndSeed( int groupID, int seed ){

		List<StageData> stageList = new List<StageData>();
		int sum = 0;
		foreach (var stageData in m_stageList) {
			if( groupID == stageData.m_groupID ){
				stageList.Add(stageData);
				sum += stageData.m_groupProbability;
			}
		}
		
		if (stageList.Count > 0 && sum > 0) {
			int modSeed = seed % sum;
			int currentSum = 0;
			foreach(StageData stage in stageList){
				currentSum += stage.m_groupProbability;
				if(currentSum > modSeed){
					return stage;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Compares against the first stage in list order that shares lookupStage's m_groupID. Stages
	/// with m_groupID of 0 or below always count as first.
	/// </summary>
	public bool IsFirstStageOfGroup( StageData lookupStage ){
		if (lookupStage.m_groupID > 0) {
			foreach (var stageData in m_stageList) {
				if( lookupStage.m_groupID == stageData.m_groupID ){
					return stageData.m_id == lookupStage.m_id;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Returns null when portraits are off or no stage needs showing. It returns an empty string
	/// when the first shown stage has no enemy FixData.
	/// </summary>
	public string GetPortrait( PlayerData playerData, DateTime time ){

		if (m_showPortrait) {
			foreach (var stageData in m_stageList) {
				if( stageData.GetNeedToShow(playerData, time) ){
					FixData fixData = stageData.GetFirstEnemyFixData();
					return fixData == null ? string.Empty : fixData.m_portrait;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// With newGuid, the chapter gets a new ID and the flag passes to each stage clone.
	/// BuildRelation sets this original as the copy's previous chapter, and CampaignData.Clone
	/// later replaces that link.
	/// </summary>
	public ChapterData Clone( bool newGuid = false ){

		ChapterData chapter = new ChapterData ();
		chapter.m_id = newGuid ? DB_Level.GetUnusedChapterID() : m_id;
		chapter.m_name = string.Copy (m_name);
		chapter.m_description = string.Copy (m_description);
		chapter.m_specialHints = string.Copy (m_specialHints);
		chapter.m_requirePreviousChapter = m_requirePreviousChapter;
		chapter.m_showPortrait = m_showPortrait;
		chapter.m_disable = m_disable;
		foreach (var stage in m_stageList) {
			chapter.m_stageList.Add( stage.Clone(newGuid) );
		}
		chapter.m_requirement = m_requirement == null ? null : m_requirement.Clone();
		chapter.m_dests = m_dests;

		chapter.BuildRelation (m_campaignData, this);
		return chapter;
	}
}
