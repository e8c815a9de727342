/*
 * Fills one chapter button from its ChapterData: the name, a New or Clear badge, an optional
 * portrait, a special hint, and a remaining-time tip for time-limited chapters. The player's
 * current data decides the badge and portrait. The first call to SetChapterData fixes the data,
 * and later calls change nothing.
 */
using UnityEngine;
using System;

public class Sprite_ChapterNode : MonoBehaviour
{
    // ---------------------------------------------------------------------------------
    // Variables
    UILabel m_description;

    public ChapterData m_chapterData { get; private set; }

    // ---------------------------------------------------------------------------------
    // Internal interface(public)
    public void SetChapterData(ChapterData chapterData)
    {
        // Only the first call takes effect, and the stored data is what the campaign's click
        // handler looks up.
        if(m_chapterData != null)
        {
            return;
        }

        m_description = transform.Find("Description").GetComponent<UILabel>();
        m_chapterData = chapterData;
        m_description.text = chapterData.m_name;

        bool is_new = chapterData.IsNew(MainGameRoot.s_playerData);
        bool is_clear = chapterData.IsClear(MainGameRoot.s_playerData);
        // New takes precedence over Clear when both hold.
        if (is_new || is_clear)
        {
            transform.Find("New").gameObject.SetActive(true);
            transform.Find("New").GetComponent<UISprite>().spriteName = is_new ? "New" : "Clear";
        }
        else
        {
            transform.Find("New").gameObject.SetActive(false);
        }

        if (chapterData.m_showPortrait)
        {
            Transform tr = transform.Find("PortraitFrame");
            tr.gameObject.SetActive(true);
            tr.Find("Portrait").GetComponent<UISprite>().spriteName = chapterData.GetPortrait(MainGameRoot.s_playerData, DateTime.UtcNow);
        }

        if (chapterData.m_specialHints != null)
        {
            GameObject special_go = transform.Find("Special").gameObject;
            special_go.SetActive(true);
            special_go.GetComponent<UILabel>().text = chapterData.m_specialHints;
        }

        // Time remaining tip...
        if (chapterData.m_requirement != null && chapterData.m_requirement.IsTimeRelated())
        {
            DateTime time_now = DateTime.UtcNow;
            // Remaining time is the requirement's end time measured from now, in UTC.
            TimeSpan timespan_remaining = chapterData.m_requirement.GetEndTime(time_now) - time_now;
            
            UILabel label = transform.Find("Tips").GetComponent<UILabel>();
            label.gameObject.SetActive(true);
            
            // Whole days are shown when more than one day remains, floored, so 2.7 days shows 2.
            // Below that, Hours and Minutes are components rather than totals: 5h30m shows 5 hours
            // and 45m shows 45 minutes.
            if (timespan_remaining.TotalDays > 1.0)
            {
                label.text = "剩餘" + Utils.FloorToInt((float)timespan_remaining.TotalDays) + "天";
            }
            else if (timespan_remaining.Hours > 0)
            {
                label.text = "剩餘" + timespan_remaining.Hours + "小時";
            }
            else
            {
                label.text = "剩餘" + timespan_remaining.Minutes + "分鐘";
            }
        }
    }
}
