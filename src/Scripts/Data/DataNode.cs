/*
 * Builds a tree of menu nodes mirroring the level data: a mode root holding campaign, activity and
 * ranked branches, with chapters or ranks below them, stages under those, and store leaves under
 * rank and PvP nodes. Each BuildData creates a child, attaches it with AddChild and only then
 * recurses, so the sprite root given to the mode node reaches every node added this way. TurnOn
 * and TurnOff create or retire the on-screen sprite for one node, and each subclass picks the
 * prefab through GetTemplate. FindChildByGameData and ConfirmResult let callers locate the node
 * holding a played stage and choose which node to show next.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class DataNodeBase
{
    /// <summary>
    /// Prefabs for each node kind, shared by all nodes; GetTemplate returns one of these, and
    /// TurnOn returns false while the relevant one is still null.
    /// </summary>
    public static GameObject s_template_Mode = null;
    public static GameObject s_template_Campaign = null;
    public static GameObject s_template_Chapter = null;
    public static GameObject s_template_Stage = null;
    public static GameObject s_template_PvP = null;
    public static GameObject s_template_Rank = null;
    public static GameObject s_template_ChapterNode = null;
    public static GameObject s_template_StageNode = null;
    public static GameObject s_template_Portrait = null;

    public abstract void BuildData();
    public abstract GameObject GetTemplate();

    /// <summary>
    /// True while this node has a live sprite; in the shown code only TurnOn, TurnOff and
    /// DataNodeMode.Show change it.
    /// </summary>
    public bool m_active
    {
        get;
        protected set;
    }

    public Sprite_LevelNode m_sprite;
    public DataNodeBase m_parent;
    public List<DataNodeBase> m_children;
    /// <summary>
    /// Parent for created sprites; AddChild copies it from parent to child at attach time, so
    /// changing a parent's root later does not reach children already attached.
    /// </summary>
    public Sprite_Level m_spriteRoot;


    public DataNodeBase()
    {
        m_children = new List<DataNodeBase>();
    }

    /// <summary>
    /// Returns true only when this call created the sprite: false if already active, or if
    /// GetTemplate gives null, in which case m_active stays false.
    /// </summary>
    public bool TurnOn()
    {
        if (m_active == false)
        {
            var prefab = GetTemplate();

            if (prefab == null)
            {
                return false;
            }

            m_active = true;

            var go = GameObject.Instantiate(prefab) as GameObject;
            // The subclass hook runs before the Sprite_LevelNode lookup, so components it adds
            // exist when the sprite is set up.
            ModifyInstance(go);

            var sprite = go.GetComponent<Sprite_LevelNode>();
            sprite.SetParent(m_spriteRoot);
            sprite.SetData(this);
            this.m_sprite = sprite;

            // true starts the entry tween; TurnOff passes false for the exit.
            sprite.BeginTweener(true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Starts the exit tween and drops the reference without destroying the sprite here; calling it
    /// while inactive does nothing.
    /// </summary>
    public void TurnOff()
    {
        if (m_active == true)
        {
            this.m_sprite.BeginTweener(false);
            this.m_sprite = null;
            m_active = false;
        }
    }

    /// <summary>
    /// Follows m_parent links up to the root; a node with no parent returns itself.
    /// </summary>
    public DataNodeBase GetAncestor()
    {
        var result = this;
        while (result.m_parent != null)
        {
            result = result.m_parent;
        }
        return result;
    }

    /// <summary>
    /// A non-null parent attaches through AddChild; null removes this node from its current
    /// parent's child list and clears both parent and sprite root.
    /// </summary>
    public void SetParent(DataNodeBase parentNode)
    {
        if (parentNode != null)
        {
            parentNode.AddChild(this);
        }
        else
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_spriteRoot = null;
            m_parent = null;
        }
    }

    /// <summary>
    /// A child already present is ignored, so repeated calls keep order and links unchanged; a new
    /// child takes this node's current sprite root.
    /// </summary>
    public void AddChild(DataNodeBase childNode)
    {
        if (m_children.Contains(childNode) == false)
        {
            m_children.Add(childNode);
            childNode.m_parent = this;
            childNode.m_spriteRoot = m_spriteRoot;
        }
    }

    /// <summary>
    /// Unlinks the whole subtree depth-first before clearing, so no removed descendant keeps a
    /// parent or sprite root.
    /// </summary>
    public void RemoveAllChildren()
    {
        foreach (var child in m_children)
        {
            child.m_parent = null;
            child.m_spriteRoot = null;
            child.RemoveAllChildren();
        }

        m_children.Clear();
    }

    /// <summary>
    /// Depth-first search in child order where the first hit wins. The base never matches itself;
    /// only DataNodeStage's override produces a hit, and it returns the stage's parent, so a search
    /// from the mode node yields the chapter or rank holding the stage.
    /// </summary>
    public virtual DataNodeBase FindChildByGameData(GameData gameData)
    {
        foreach (var child in m_children)
        {
            var result = child.FindChildByGameData(gameData);
            if (result != null)
            {
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// Chooses the node to show after a result; the default stays on this node.
    /// </summary>
    public virtual DataNodeBase ConfirmResult(PlayerData playerData)
    {
        return this;
    }

    /// <summary>
    /// Hook for adjusting a fresh instance before TurnOn reads its components; empty by default.
    /// </summary>
    public virtual void ModifyInstance(GameObject go)
    {

    }

    /// <summary>
    /// Destroys the object held in m_sprite and forgets the reference.
    /// </summary>
    public void OnFinishAndDeactive()
    {
        GameObject.Destroy(this.m_sprite);
        this.m_sprite = null;
    }
}

public class DataNodeMode : DataNodeBase
{
    public enum ModeType
    {
        CAMPAIGN = 0,
        ACTIVITY = 1,
        PVP = 2,
    }

    public LevelData m_levelData
    {
        get;
        private set;
    }

    /// <summary>
    /// The sprite root is stored before InvalidateData so children built there inherit it through
    /// AddChild.
    /// </summary>
    public DataNodeMode(LevelData levelData, Sprite_Level root)
    {
        m_levelData = levelData;
        m_spriteRoot = root;
        this.InvalidateData();
    }

    /// <summary>
    /// Indexes children by enum value, which works because BuildData adds campaign, activity and
    /// the ranked node as the first three children in that order: ACTIVITY (1) returns the activity
    /// campaign node.
    /// </summary>
    public DataNodeBase FindChild(ModeType type)
    {
        return m_children[(int)type];
    }

    /// <summary>
    /// Discards the current subtree and rebuilds it from m_levelData.
    /// </summary>
    public void InvalidateData()
    {
        this.RemoveAllChildren();
        this.BuildData();
    }

    /// <summary>
    /// Creates the mode sprite straight from s_template_Mode, with no ModifyInstance call or entry
    /// tween; does nothing while active or while a sprite is held.
    /// </summary>
    public void Show()
    {
        if (m_active == false && this.m_sprite == null)
        {
            var go = Object.Instantiate(s_template_Mode) as GameObject;
            var sprite = go.GetComponent<Sprite_LevelNode>();
            sprite.SetParent(m_spriteRoot);
            sprite.SetData(this);
            this.m_sprite = sprite;

            m_active = true;
        }
    }

    public override void BuildData()
    {
        // Each child is attached before its own BuildData so its sprite root is set before
        // grandchildren copy it.
        var condition = new DataNodeCampaign(m_levelData.m_campaignData);
        this.AddChild(condition);
        condition.BuildData();

        condition = new DataNodeCampaign(m_levelData.m_activityData);
        this.AddChild(condition);
        condition.BuildData();

        // The ranked branch is a DataNodeRank for the first PvP chapter, not a DataNodePvp.
        var condition2 = new DataNodeRank(m_levelData.m_pvpData.m_chapterList[0]);
        this.AddChild(condition2);
        condition2.BuildData();
    }

    public override GameObject GetTemplate()
    {
        return s_template_Mode;
    }
}

public class DataNodePvp : DataNodeBase
{
    public CampaignData m_pvpData
    {
        get;
        private set;
    }

    public DataNodePvp(CampaignData pvpData)
    {
        m_pvpData = pvpData;
    }

    /// <summary>
    /// Matches only DataNodeRank children holding the same ChapterData reference, so the store
    /// child is skipped; returns null when none matches.
    /// </summary>
    public DataNodeBase FindChild(ChapterData chapterData)
    {
        foreach (var child in m_children)
        {
            if (child is DataNodeRank && ((DataNodeRank)child).m_rankData == chapterData)
            {
                return child;
            }
        }

        return null;
    }

    public override void BuildData()
    {
        var condition = new DataNodeRank(m_pvpData.m_chapterList[0]);
        this.AddChild(condition);
        condition.BuildData();

        var store = new DataNodeStore();
        this.AddChild(store);
        store.BuildData();
    }

    public override GameObject GetTemplate()
    {
        return s_template_PvP;
    }
}

public class DataNodeRank : DataNodeBase
{
    public ChapterData m_rankData
    {
        get;
        private set;
    }

    public DataNodeRank(ChapterData rankData)
    {
        m_rankData = rankData;
    }

    public DataNodeBase FindChild(StageData stageData)
    {
        foreach (var child in m_children)
        {
            if (child is DataNodeStage && ((DataNodeStage)child).m_stageData == stageData)
            {
                return child;
            }
        }

        return null;
    }

    /// <summary>
    /// Adds one stage node per StageData in list order, then a store node as the last child.
    /// </summary>
    public override void BuildData()
    {
        foreach (var stage in m_rankData.m_stageList)
        {
            var childStage = new DataNodeStage(stage);
            this.AddChild(childStage);
            childStage.BuildData();
        }

        var store = new DataNodeStore();
        this.AddChild(store);
        store.BuildData();
    }

    public override GameObject GetTemplate()
    {
        return s_template_Rank;
    }
}

public class DataNodeStore : DataNodeBase
{
    public DataNodeStore()
    {
    }

    public override void BuildData()
    {

    }

    public override GameObject GetTemplate()
    {
        // Loads the prefab from Resources on every call instead of using a static template.
        return Resources.Load("Prefabs/Main/Store/Store", typeof(GameObject)) as GameObject;
    }

    public override void ModifyInstance(GameObject go)
    {
        // Adds Sprite_HonorStore to each store instance before TurnOn configures the sprite.
        go.AddComponent<Sprite_HonorStore>();
    }
}

public class DataNodeCampaign : DataNodeBase
{
    public CampaignData m_campaignData
    {
        get;
        private set;
    }

    public DataNodeCampaign(CampaignData campaignData)
    {
        m_campaignData = campaignData;
    }

    /// <summary>
    /// Reference match on ChapterData among chapter children; null when none matches.
    /// </summary>
    public DataNodeBase FindChild(ChapterData chapterData)
    {
        foreach (var child in m_children)
        {
            if (child is DataNodeChapter && ((DataNodeChapter)child).m_chapterData == chapterData)
            {
                return child;
            }
        }

        return null;
    }

    public override void BuildData()
    {
        foreach (var chapter in m_campaignData.m_chapterList)
        {
            var childChapter = new DataNodeChapter(chapter);
            this.AddChild(childChapter);
            childChapter.BuildData();
        }
    }

    public override GameObject GetTemplate()
    {
        return s_template_Campaign;
    }
}

public class DataNodeChapter : DataNodeBase
{
    public ChapterData m_chapterData
    {
        get;
        private set;
    }

    public DataNodeChapter(ChapterData chapterData)
    {
        m_chapterData = chapterData;
    }

    public DataNodeBase FindChild(StageData stageData)
    {
        foreach (var child in m_children)
        {
            if (child is DataNodeStage && ((DataNodeStage)child).m_stageData == stageData)
            {
                return child;
            }
        }

        return null;
    }

    public override void BuildData()
    {
        foreach (var stage in m_chapterData.m_stageList)
        {
            var childStage = new DataNodeStage(stage);
            this.AddChild(childStage);
            childStage.BuildData();
        }
    }

    public override GameObject GetTemplate()
    {
        return s_template_Chapter;
    }

    /// <summary>
    /// Once the chapter counts as complete for playerData, returns the parent campaign node so the
    /// view moves up a level; otherwise stays on this chapter.
    /// </summary>
    public override DataNodeBase ConfirmResult(PlayerData playerData)
    {
        if(m_chapterData.GetComplete(playerData))
        {
            return this.m_parent;
        }

        return this;
    }
}

public class DataNodeStage : DataNodeBase
{
    public StageData m_stageData
    {
        get;
        private set;
    }

    public DataNodeStage(StageData stageData)
    {
        m_stageData = stageData;
    }

    public override void BuildData()
    {
    }

    public override GameObject GetTemplate()
    {
        return s_template_Stage;
    }

    /// <summary>
    /// Matches by stage id and returns the parent chapter or rank rather than this stage; null
    /// gameData or a different id gives null. Stages have no children, so the search ends here.
    /// </summary>
    public override DataNodeBase FindChildByGameData(GameData gameData)
    {
        return gameData != null && m_stageData.m_id == gameData.m_stageID ? this.m_parent : null;
    }
}
