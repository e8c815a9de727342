// 通訊協定共用的列舉 (Client 與 Server 共用同一份, 數值以此為準)

// 封包種類
public enum PackageType
{
   /// <summary>
   /// Only this member has an explicit value. Each later one is one more than the member before it,
   /// so RequestVersionComparison is 1 and RequestServerRestString is 2. Inserting or reordering
   /// members shifts every value after that point, on both client and server.
   /// </summary>
   NotAvailable = 0,
   // 版本 / 帳號
   RequestVersionComparison,
   RequestServerRestString,
   RequestNewPlayerData,
   RequestOldPlayerData,
   RequestBindingPlayerData,
   RequestUniquePlayerData,
   RequestBindingAccount,
   UpdatePlatformInfo,
   RegisterTutorial,
   RegisterDirector,
   RequestInvitationReward,
   RequestRewardFromCode,
   // 角色 / 天賦 / 牌組
   RequestStagePreparationData,
   UnlockCharacterID,
   UnlockCharacterSlot,
   SetCurrentCharacterByIDSlot,
   ChangeNickname,
   ResetCharacter,
   CommitDeck,
   SetTalent,
   SellCards,
   RequestCollectionReward,
   AddAttribute,
   // 飾品 / 勳章
   CommitEquippedJewelry,
   CombineJewelry,
   UpgradeJewelry,
   DeleteJewelry,
   EquipMedal,
   // 抽卡 / 轉盤 / 商店
   DrawCard,
   DrawJewelry,
   RequestWheelReward,
   BuyEnergyPotion,
   BuySomething,
   BuyDynamicItem,
   RetrieveGoodsData,
   RequestMerchantList,
   RequestMerchantResult,
   RequestIAPMerchantResult,
   // 好友 / 信件 / 聊天
   AddFriendRequest,
   AcceptFriendRequest,
   RemoveFriend,
   RemoveRequest,
   AddFriendLimit,
   RequestFriendData,
   RequestFriendList,
   RequestFriendRequestData,
   RequestFriendRequestList,
   RequestStrangerData,
   GetAttachment,
   DeleteMail,
   RequestMail,
   SendMail,
   SendChatMessage,
   RequestChatData,
   // 交易所
   SetSellingCard,
   CancelSellingCard,
   RequestCurrentOffer,
   RequestSellerList,
   RequestBuyingInfo,
   ConfirmExchange,
   SetBuyingCard,
   CancelBuyingCard,
   // 援軍
   RegisterReinforce,
   RequestReinforceExp,
   GainReinforceExp,
   // 戰鬥
   RegisterBattle,
   CommitBattleResult,
   RequestRecoverBattle,
   // 競技場
   RegisterArenaDefender,
   RequestRivalData,
   RequestArenaDefenseData,
   RequestArenaRanking,
   RequestArenaRankingList,
   // GM
   Cheat,
   Cheat_GiveCards,
   Cheat_GiveMoney,
   Cheat_GiveStone,
   Cheat_GiveExp,
   Cheat_GiveJewelry,
   Cheat_GiveHonor,
   Cheat_ResetDaily,
   Cheat_BeginNewSeason,
   Cheat_ResetExchangeCooldown,
   Cheat_UnlockLevel,
   Cheat_UnlockAllCharacter,
   Cheat_ResetBonus,
}

// 請求結果
public enum ServerReturnType
{
   SRT_OK = 0,
   /// <summary>
   /// This is an alias of SRT_OK with value 0. The next member, SRT_Pending, continues from it as
   /// 1.
   /// </summary>
   SRT_NoError = SRT_OK,
   SRT_Pending,
   SRT_Failed,
   SRT_Timeout,
   /// <summary>
   /// Same value as SRT_Timeout, 3. Converting 3 to a string may give either name.
   /// </summary>
   SRT_TimeOut = SRT_Timeout,
   SRT_VersionInvalid,
   /// <summary>
   /// Same value as SRT_VersionInvalid, 4. Counting on from there, SRT_AlreadyBinded ends up as 9.
   /// </summary>
   SRT_VersionError = SRT_VersionInvalid,
   SRT_DataExamFalse,
   SRT_Resting,
   SRT_OtherRequesting,
   SRT_IsOnRivalSearching,
   SRT_AlreadyBinded,
}

// 背景執行緒請求的狀態
public enum AsyncType
{
   /// <summary>
   /// Values run from 0 to 2 in listed order.
   /// </summary>
   AT_Pending = 0,
   AT_OK,
   AT_Failed,
}

// 邀請碼結果 (由 commonInt 轉型)
public enum InviteType
{
   /// <summary>
   /// Explicit values, so casting commonInt 2 gives Full, and a value outside 0 to 2 casts to an
   /// unnamed InviteType.
   /// </summary>
   None = 0,
   Fail = 1,
   Full = 2,
}

// 綁定帳號種類 (數值是 DataPool 綁定鍵的一部分, 不可變動)
public enum BindingType
{
   Facebook = 1,
   Twitter = 2,
   Google = 3,
   /// <summary>
   /// These three BT_ names are aliases with the same values 1 to 3 as the plain names above.
   /// </summary>
   BT_Facebook = Facebook,
   BT_Twitter = Twitter,
   BT_Google = Google,
}

// Server 種類
public enum ServerWorkingType
{
   /// <summary>
   /// Both values are explicit.
   /// </summary>
   EntityServer = 0,
   VirtualServer = 1,
}
