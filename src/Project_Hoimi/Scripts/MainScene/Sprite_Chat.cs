/*
 * Polls the server for chat messages and sends the player's own, with a separate cooldown for
 * receiving and for sending. Update calls ForceReceive once per receive cooldown and turns the
 * send button back on after the send cooldown. A failed request sets m_stopUpdate, which pauses
 * all of Update until the error dialog's callback clears it. Received messages are appended in
 * index order, and the oldest are destroyed once the list grows past its limit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Sprite_Chat : MonoBehaviour
{
    /// <summary>
    /// Message widgets in server index order, oldest first. The last one's index decides where the
    /// next request starts.
    /// </summary>
    private LinkedList<Sprite_ChatMessage> m_chatMessageList = new LinkedList<Sprite_ChatMessage>();
    private DateTime m_lastReceive = TimeUtility.StandardDateTime;
    private DateTime m_lastSend = TimeUtility.StandardDateTime;
    private bool m_sendDisable = false;
    /// <summary>
    /// While true, Update neither polls nor re-enables the send button.
    /// </summary>
    private bool m_stopUpdate = false;

    private void Awake()
    {
        transform.Find("TypeFrame/Send").GetComponent<UIEventListener>().onClick += OnSubmitMessage;

        RepositionTable();
    }

    /// <summary>
    /// Lifts the table by however much its content height goes past 470, so overflow runs off the
    /// top. Example: content 600 high gives y = 229 + 130 = 359; anything up to 470 keeps y at 229.
    /// </summary>
    private void RepositionTable()
    {
        var table = transform.Find("ChatFrame/Panel/Table");
        table.GetComponent<UITable>().Reposition();
        var bounds = NGUIMath.CalculateRelativeWidgetBounds(table).size;
        table.localPosition = new Vector3(-525f, 229f + Utils.Max(bounds.y - 470f, 0f), 0f);
    }

    public void OnSubmitMessage(GameObject go)
    {
        if (DateTime.UtcNow - m_lastSend > Settings.CHAT_SEND_COOLDOWN)
        {
            string message = transform.Find("TypeFrame/Message").GetComponent<UILabel>().text;
            if (message.Length > 0)
            {
                // After a successful send, the list is fetched at once so the new message shows
                // up, and the send button is greyed out and made unclickable until Update sees the
                // send cooldown pass.
                if (ServerFactory.GetServer().SendChatMessage(MainGameRoot.s_playerGuid, message))
                {
                    ForceReceive();
                    m_sendDisable = true;
                    transform.Find("TypeFrame/Send").GetComponent<UISprite>().color = UITools.halfColor;
                    transform.Find("TypeFrame/Send").GetComponent<BoxCollider2D>().enabled = false;
                }
                else
                {
                    m_stopUpdate = true;
                    if (ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Resting)
                    {
                        var strReturn = ServerFactory.GetServer().RequestServerRestString(Settings.Language.zhTW);
                        MessageDialog.Show(strReturn, null);
                    }
                    else
                    {
                        MessageDialog.ShowNoOpt("無法送出聊天訊息，\n請稍後重新嘗試。", OnMessageDialogConfirm);
                    }
                }
                // Set on failure too, so a failed send also has to wait out the cooldown.
                m_lastSend = DateTime.UtcNow;
            }
        }
    }

    private void OnMessageDialogConfirm()
    {
        m_stopUpdate = false;
    }

    private void ForceReceive()
    {
        // Asks for messages after the last one held. Example: last index 41 gives 42; with an
        // empty list, it starts from 0.
        uint nextIndex = m_chatMessageList.Count > 0 ? m_chatMessageList.Last.Value.m_chatData.m_index + 1 : 0;
        LinkedList<ChatData> dataList = ServerFactory.GetServer().RequestChatData(MainGameRoot.s_playerGuid, nextIndex);
        if (dataList != null)
        {
            if (dataList.Count > 0)
            {
                // If the first returned index is not the one asked for, the server's messages do
                // not follow on from the local ones, so all local messages are dropped before the
                // new batch is added.
                if (dataList.First.Value.m_index != nextIndex)
                {
                    DestroyAllMessage();
                }
                var table = transform.Find("ChatFrame/Panel/Table");
                foreach (var data in dataList)
                {
                    var message = Sprite_ChatMessage.SetData(table, data);
                    m_chatMessageList.AddLast(message);
                }

                // Keeps up to CHAT_MAX_COUNT_KEEP + 10 messages, destroying from the oldest end.
                while (m_chatMessageList.Count > Settings.CHAT_MAX_COUNT_KEEP + 10)
                {
                    Destroy(m_chatMessageList.First.Value.gameObject);
                    m_chatMessageList.RemoveFirst();
                }
                SoundPlayer.Play("03_Character/CardChoice");
                RepositionTable();
            }
        }
        else
        {
            m_stopUpdate = true;
            if (ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Resting)
            {
                var strReturn = ServerFactory.GetServer().RequestServerRestString(Settings.Language.zhTW);
                MessageDialog.Show(strReturn, null);
            }
            else
            {
                MessageDialog.ShowNoOpt("無法取得聊天訊息，\n請稍後重新嘗試。", OnMessageDialogConfirm);
            }
        }
        // Updated whether the request worked or not, so the next poll always waits a full receive
        // cooldown.
        m_lastReceive = DateTime.UtcNow;
    }

    private void Update()
    {
        if (!m_stopUpdate)
        {
            if (DateTime.UtcNow - m_lastReceive > Settings.CHAT_RECEIVE_COOLDOWN)
            {
                ForceReceive();
            }

            if (m_sendDisable && DateTime.UtcNow - m_lastSend > Settings.CHAT_SEND_COOLDOWN)
            {
                m_sendDisable = false;
                transform.Find("TypeFrame/Send").GetComponent<UISprite>().color = Color.white;
                transform.Find("TypeFrame/Send").GetComponent<BoxCollider2D>().enabled = true;
            }
        }
    }

    private void DestroyAllMessage()
    {
        foreach (var message in m_chatMessageList)
        {
            Destroy(message.gameObject);
        }
        m_chatMessageList.Clear();
    }
}
