using System;

// 本機儲存的玩家識別 (PlayerData.txt)
// struct: 檔案不存在時 LoadJsonData 回傳 default
public struct IDPair
{
   public uint m_version;
   public uint m_playerID;
   public Guid m_guid;
}
