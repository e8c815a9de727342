/*
 * Holds the in-memory game state: players keyed by account Guid, by numeric ID and by bound
 * account, plus registered battles and a bounded chat log. Only the fields marked JsonProperty are
 * serialized. The ID index, chat log, rival ID and owner are rebuilt or set at run time.
 * BuildPlayerDatabase therefore has to run after the player dictionary is loaded and before any
 * lookup by ID or by game slot. Chat entries are numbered by a running counter and read back from
 * a given index onward.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class DataPool
{
   // Dictionary <账户键值, 玩家数据>
   [JsonProperty]
   public Dictionary<Guid, PlayerData> m_playerDatabase;
   // ID递增值
   [JsonProperty]
   public uint m_nextID;
   // 辅助Dictionary <唯一ID, 玩家数据>
   [JsonIgnore]
   public Dictionary<uint, PlayerData> m_playerDatabaseByID;


   // 已建立的战斗队列
   [JsonProperty]
   public Dictionary<Guid, GameData> m_registeredBattle;
   [JsonIgnore]
   public Random m_rng;

   /// <summary>
   /// The key is the numeric BindingType value followed by the account text; for example, type 2
   /// with account "abc" gives "2abc". GetPlayerDataByBinding and BindingAccount build the key the
   /// same way.
   /// </summary>
   [JsonProperty]
   public Dictionary<String, PlayerData> m_bindingMap;
   [JsonIgnore]
   public LinkedList<ChatData> m_chatList;
   /// <summary>
   /// This counter is raised before each message is stored, so the first message gets 1 and 0 means
   /// none has been added.
   /// </summary>
   [JsonIgnore]
   public uint m_chatIndex;
   [JsonIgnore]
   public uint m_rivalID { get; private set; }
   [JsonIgnore]
   public PlayerData m_ownerData { get; private set; }
   [JsonIgnore]
   public bool m_registered;

   public DataPool()
   {
      m_playerDatabase = new Dictionary<Guid, PlayerData>();
      // IDs start at 1, and the slot lookups below treat player ID 0 as an empty slot.
      m_nextID = 1u;
      m_playerDatabaseByID = new Dictionary<uint, PlayerData>();
      m_registeredBattle = new Dictionary<Guid, GameData>();
      m_rng = new MyRandom();
      m_bindingMap = new Dictionary<String, PlayerData>();
      m_chatList = new LinkedList<ChatData>();
   }

   public void BuildPlayerDatabase()
   {
      m_playerDatabaseByID.Clear();
      foreach (var element in m_playerDatabase)
      {
         // Add throws an ArgumentException if two players share a PlayerID.
         m_playerDatabaseByID.Add(element.Value.PlayerID, element.Value);
      }
   }

   public void SetOwnerData(PlayerData data)
   {
      // Only the first non-null owner is kept, and later calls are ignored.
      if (m_ownerData == null)
      {
         m_ownerData = data;
      }
   }

   public PlayerData GetPlayerDataByGuid(System.Guid guid)
   {
      return m_playerDatabase.ContainsKey(guid) ? m_playerDatabase[guid] : null; 
   }

   public PlayerData GetPlayerDataByID(uint playerID)
   {
      return m_playerDatabaseByID.ContainsKey(playerID) ? m_playerDatabaseByID[playerID] : null;
   }

   public PlayerData GetPlayerDataByBinding(BindingType type, string account)
   {
      string index = ((int)type).ToString() + account;
      return m_bindingMap.ContainsKey(index) ? m_bindingMap[index] : null;
   }

   public PlayerData GetPlayerDataByUID(string uid)
   {
      // Performs a linear scan in dictionary order and returns the first player whose PlayerUid
      // equals uid, or null if none does.
      foreach (var element in m_playerDatabase.Values)
      {
         if (element.PlayerUid.Equals(uid))
         {
            return element;
         }
      }
      return null;
   }

   public GameData GetGameDataByGuid(Guid guid)
   {
      return m_registeredBattle.ContainsKey(guid) ? m_registeredBattle[guid] : null;
   }

   public void RegisterGameData(Guid guid, GameData gameData)
   {
      if (!m_registeredBattle.ContainsKey(guid))
      {
         m_registeredBattle.Add(guid, gameData);
      }
      else
      {
         m_registeredBattle[guid] = gameData;
      }
   }

   public void RemoveGameData(Guid guid)
   {
      m_registeredBattle.Remove(guid);
   }

   public void SetCurrentRivalID(uint rivalID)
   {
      m_rivalID = rivalID;
   }

   public Dictionary<uint, PlayerData> GetPlayerDataByGameData(GameData gameData)
   {
      Dictionary<uint, PlayerData> dictionary = new Dictionary<uint, PlayerData>();
      foreach (SlotData slot in gameData.m_slotDataList)
      {
         // Skips empty slots (ID 0), repeated IDs and IDs missing from the index. For example,
         // slots 5, 0, 5, 7 with no player 7 give a map holding only 5.
         if (slot.m_playerID != 0 && !dictionary.ContainsKey(slot.m_playerID))
         {
            PlayerData data = GetPlayerDataByID(slot.m_playerID);
            if (data != null)
            {
               dictionary.Add(slot.m_playerID, data);
            }
         }
      }
      return dictionary;
   }

   public Dictionary<uint, PlayerBattleData> GetPlayerOriginByGameData(GameData gameData)
   {
      Dictionary<uint, PlayerBattleData> dictionary = new Dictionary<uint, PlayerBattleData>();
      foreach (SlotData slot in gameData.m_slotDataList)
      {
         if (slot.m_playerID != 0 && !dictionary.ContainsKey(slot.m_playerID))
         {
            PlayerData data = GetPlayerDataByID(slot.m_playerID);
            if (data != null)
            {
               // Stores the result of m_pvpData.Clone() rather than the live object, so the map
               // keeps the values as they stood when it was built.
               PlayerBattleData origin = new PlayerBattleData(data.PlayerID, data.Level, data.m_pvpData.Clone());
               dictionary.Add(slot.m_playerID, origin);
            }
         }
      }
      return dictionary;
   }

   public ReturnBindingResult.BindingResult BindingAccount(BindingType type, string account, PlayerData player = null)
   {
      string index = ((int)type).ToString() + account;
      // The first binding for a key is kept; a repeat returns HasBinding without replacing it. A
      // null player falls back to the owner.
      if (!m_bindingMap.ContainsKey(index))
      {
         m_bindingMap.Add(index, player ?? m_ownerData);
         return ReturnBindingResult.BindingResult.Succeed;
      }
      return ReturnBindingResult.BindingResult.HasBinding;
   }

   public void AddChat(string message, PlayerData sender = null)
   {
      if (sender == null)
         sender = m_ownerData;
      ChatData chat = new ChatData()
      {
        m_index = ++m_chatIndex,
        m_message = message,
        m_sender = new CharacterPackData()
        {
          m_characterData = sender.CurrentCharacter.Clone(),
          m_level = (Int16)sender.Level,
          m_playerID = sender.PlayerID,
          m_type = CharacterPackData.CharacterType.CurrentUsed,
          m_pvpData = sender.m_pvpData.Clone(),
          m_lastTimeRegen = sender.LastTimeRegen,
        },
      };
      m_chatList.AddLast(chat);
      // Drops the oldest entries until at most CHAT_MAX_COUNT_KEEP remain; with a limit of 3,
      // adding message 4 removes message 1.
      while (m_chatList.Count > Settings.CHAT_MAX_COUNT_KEEP)
      {
         m_chatList.RemoveFirst();
      }
   }

   public LinkedList<ChatData> GetChat(uint index)
   {
      // Returns the message with this index and every newer one. For example, with messages 4 to 6
      // kept and the counter at 6: index 5 gives 5 and 6; index 2 (already dropped) or 0 gives 4
      // to 6; index 7 gives an empty list because that message does not exist yet.
      LinkedList<ChatData> list = new LinkedList<ChatData>();
      LinkedListNode<ChatData> current = null;
      foreach (var element in m_chatList)
      {
         if (element.m_index == index)
         {
            current = m_chatList.Find(element); ;
         }
      }
      // 索引不存在(且不是下一則)時，回傳保留中最新的訊息
      if (current == null && index <= m_chatIndex)
      {
         current = m_chatList.First;
      }
      while (current != null)
      {
         list.AddLast(current.Value);
         current = current.Next;
      }
      return list;
   }
}
