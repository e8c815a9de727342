/*
 * Defines the contract that every game server backend implements, with one abstract request per
 * player action: account and version checks, deck, jewelry, friends, mail, card trading, battles,
 * arena, store and admin grants. Callers use a player Guid for nearly every request and get a
 * typed result, while the base class keeps some shared state for the caller to read afterwards.
 * That state is a read-only async status, a one-shot return package and the last request message.
 * Subclasses record outcomes through the SetMessage overloads. Initialize must run before requests
 * are made, and Close ends the instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class BasicServer
{
    /// <summary>
    /// Static, so one value is shared by every server instance and is not tied to the forUnity
    /// argument that Initialize receives.
    /// </summary>
    public static bool m_forUnity = false;

    /// <summary>
    /// Read-only to callers; only a subclass can change the status, through m_asyncType, which
    /// starts as AT_Pending.
    /// </summary>
    public AsyncType AsyncType
    { get{ return m_asyncType; } }
    protected AsyncType m_asyncType = AsyncType.AT_Pending;

    /// <summary>
    /// Holds a package set by a subclass until GetRetPackage takes it.
    /// </summary>
    protected BasePackage m_retPackage;

    #region public Non-Virtual Functions

    /// <summary>
    /// Hands over the stored package and clears the field, so each package is returned once and a
    /// second call returns null until a subclass stores a new one.
    /// </summary>
    public BasePackage GetRetPackage()
    {
        BasePackage data = m_retPackage;
        m_retPackage = null;
        return data;
    }

    /// <summary>
    /// Public and writable, but inside this class it is only set by the SetMessage overloads;
    /// callers read it after a request to learn how it ended.
    /// </summary>
    public ServerReturnType m_lastReqestMessage;

    #endregion


    #region protected Non-Virtual Functions

    /// <summary>
    /// Records an explicit outcome and overwrites whatever the previous request left.
    /// </summary>
    protected void SetMessage(ServerReturnType type)
    { 
        m_lastReqestMessage = type;
    }

    /// <summary>
    /// Sets the resting message only when the package is non-null and has serverRest set; in every
    /// other case the previous message stays unchanged.
    /// </summary>
    protected void SetMessage(BasePackage data)
    {
        if (data != null && data.serverRest)
            m_lastReqestMessage = ServerReturnType.SRT_Resting;
    }
    #endregion

    #region Virtual Functions

    /// <summary>
    /// Takes both the client program version and the picture version so an implementation can check
    /// each one separately.
    /// </summary>
    public abstract ReturnCheckVersion RequestVersionComparison(int clientVersion
        , int clientPicVersion);

    #region Data Management

    /// <summary>
    /// Besides the new player data, the invite outcome comes back through the ref parameter;
    /// registerCode is optional and defaults to null.
    /// </summary>
    public abstract PlayerData RequestNewPlayerData(short initCharacterID, string initNickname, ref InviteType result
        , string registerCode = null);

    /// <summary>
    /// Passing init as true marks the load as the first load; it defaults to false.
    /// </summary>
    public abstract PlayerData RequestOldPlayerData(Guid playerGuid, bool init = false);

    public abstract PlayerData RequestBindingPlayerData(BindingType type, string account);

    public abstract PlayerData RequestUniquePlayerData(string UniqueID);

    public abstract bool UpdatePlatformInfo(Guid playerGuid, PlatformInfo pi);

    public abstract StagePreparationData RequestStagePreparationData(Guid playerGuid
        , int stageID);

    public abstract bool UnlockCharacterID(Guid playerGuid, short charID
        , Currency cost);

    public abstract bool UnlockCharacterSlot(Guid playerGuid
        , short charID, short slot, Currency cost);

    public abstract bool SetCurrentCharacterByIDSlot(Guid playerGuid
        , short charID, short slot);

    public abstract bool ChangeNickname(Guid playerGuid, string nickname);

    public abstract bool ResetCharacter(Guid playerGuid, int cost);

    public abstract bool AddAttribute(Guid playerGuid, CharacterAttribute attribute);

    public abstract bool CommitDeck(Guid playerGuid, DeckData deckData);

    public abstract bool CommitEquippedJewelry(Guid playerGuid
        , JewelryListData jewelryListData);

    /// <summary>
    /// Returns an int rather than a bool, so the caller gets a numeric result from the combine.
    /// </summary>
    public abstract int CombineJewelry(Guid playerGuid, int baseJewelryKey
        , int index, List<int> consumedKey);

    public abstract bool UpgradeJewelry(Guid playerGuid, int baseJewelryKey
        , int index);

    public abstract bool DeleteJewelry(Guid playerGuid, int key);

    public abstract bool SetTalent(Guid playerGuid, TalentData talentData);

    public abstract bool SellCards(Guid playerGuid, DeckData cards);

    public abstract bool AddFriendRequest(Guid playerGuid, uint friendID);

    public abstract bool AcceptFriendRequest(Guid playerGuid, uint friendID);

    public abstract bool RemoveFriend(Guid playerGuid, uint friendID);

    public abstract bool RemoveRequest(Guid playerGuid, uint friendID);
   
    public abstract bool AddFriendLimit(Guid playerGuid);

    public abstract List<CharacterPackData> RequestFriendData(Guid playerGuid);
    public abstract List<uint> RequestFriendList(Guid playerGuid);

    public abstract List<CharacterPackData> RequestFriendRequestData(Guid playerGuid);
    public abstract List<uint> RequestFriendRequestList(Guid playerGuid);

    /// <summary>
    /// The number of strangers requested defaults to 10.
    /// </summary>
    public abstract List<CharacterPackData> RequestStrangerData(Guid playerGuid
        , uint amount = 10);

    public abstract bool GetAttachment(Guid playerGuid, int mailIndex);

    public abstract bool DeleteMail(Guid playerGuid, int mailIndex);

    public abstract List<Mail> RequestMail(Guid playerGuid);

    public abstract bool SetSellingCard(Guid playerGuid, int cardID);

    public abstract bool CancelSellingCard(Guid playerGuid);

    public abstract List<CharacterPackData> RequestCurrentOffer(Guid playerGuid);

    public abstract List<CharacterPackData> RequestSellerList(Guid playerGuid);

    public abstract SocialData RequestBuyingInfo(Guid playerGuid);

    public abstract bool ConfirmExchange(Guid playerGuid, uint buyerID);

    public abstract bool SetBuyingCard(Guid playerGuid, SocialData.OfferPack targetCard
        , int offerCardID);

    public abstract bool CancelBuyingCard(Guid playerGuid);
    
    public abstract bool RegisterReinforce(Guid playerGuid, uint charTID);

    public abstract int RequestReinforceExp(Guid playerGuid);

    public abstract int GainReinforceExp(Guid playerGuid);

    public abstract bool SendChatMessage(Guid playerGuid, string message);

    /// <summary>
    /// The index argument tells the implementation where in the chat history to start reading.
    /// </summary>
    public abstract LinkedList<ChatData> RequestChatData(Guid playerGuid, uint index);

    public abstract bool SendMail(Guid playerGuid, uint friendID, string message
        , string title);

    public abstract bool RequestInvitationReward(Guid playerGuid);

    public abstract bool RequestRewardFromCode(Guid playerGuid, string code);

    public abstract GameData RegisterBattle(Guid playerGuid, GameData gameData);

    public abstract bool CommitBattleResult(Guid playerGuid, GameData gameData
        , bool win);

    /// <summary>
    /// The seed and stage id are passed so the implementation can rebuild a battle for that stage.
    /// </summary>
    public abstract GameData RequestRecoverBattle(Guid playerGuid, int seed
        , int stageID);

    public abstract bool RegisterTutorial(Guid playerGuid, int flag);

    public abstract bool RegisterDirector(Guid playerGuid, int flag);
    #region Arena

    public abstract bool RegisterArenaDefender(Guid playerGuid, uint charTID);

    public abstract CharacterPackData RequestRivalData(Guid playerGuid);

    public abstract bool EquipMedal(Guid playerGuid, int key);

    public abstract List<CharacterPackData> RequestArenaDefenseData(Guid playerGuid);

    /// <summary>
    /// Returns the rank and a float value as one key/value pair for the given playerID.
    /// </summary>
    public abstract KeyValuePair<int, float> RequestArenaRanking(Guid playerGuid
        , uint playerID);

    /// <summary>
    /// Paging: from defaults to 1 and amount to 10, so the default call asks for the first ten
    /// entries.
    /// </summary>
    public abstract List<CharacterPackData> RequestArenaRankingList(Guid playerGuid
        , int from = 1, int amount = 10);

    #endregion

    #region Store

    public abstract bool BuyEnergyPotion(Guid playerGuid);

    public abstract bool BuySomething(Guid playerGuid
        , DB_Goods.GoodsType type, int itemID);

    /// <summary>
    /// checkParam is sent with the item index so the implementation can compare it with the dynamic
    /// item it has on record.
    /// </summary>
    public abstract bool BuyDynamicItem(Guid playerGuid, int itemIndex
        , int checkParam);

    public abstract List<GoodsField> RetrieveGoodsData(Guid playerGuid
        , List<int> goodsID);

    /// <returns>
    /// <para> [1] normal: return the Card. </para>
    /// <para> [2] CHARACTER_ONLY: return the id of Character : return value will be a list with one element. </para>
    /// <para> [3] NONE: return null </para>
    /// </returns>    
    public abstract List<int> DrawCard(Guid playerGuid, BagType bagType);

    /// <returns>
    /// <para> [1] normal: return the Jewelry. </para>
    /// <para> [2] NONE: return null </para>
    /// </returns>
    public abstract List<int> DrawJewelry(Guid playerGuid, BagType bagType);

    public abstract MerchantPackage RequestMerchantList(Guid playerGuid);

    public abstract bool RequestMerchantResult(Guid playerGuid, string clientOrderID);

    /// <summary>
    /// The purchase ticket is passed as string key/value pairs.
    /// </summary>
    public abstract bool RequestIAPMerchantResult(Guid playerGuid
        , Dictionary<string, string> ticket);

    #endregion

    #region BT


    /// <summary>
    /// bingoTower
    /// </summary>
    public abstract bool RequestCollectionReward(Guid playerGuid, int cardID);

    /// <summary>
    /// Same signature as RequestCollectionReward; the BT variant is a separate request for the
    /// bingo tower.
    /// </summary>
    public abstract bool RequestCollectionRewardBT(Guid playerGuid, int cardID);

    #endregion


    public abstract ReturnBindingResult.BindingResult RequestBindingAccount(Guid playerGuid
        , BindingType bindingType, string account);

    #endregion

    #region Chunk
    #region Rest

    /// <summary>
    /// Returns the rest notice in the requested language, for use when a request ends with
    /// SRT_Resting.
    /// </summary>
    public abstract string RequestServerRestString(Settings.Language language);

    #endregion
    #region GM

    public abstract WheelData RequestWheelReward(Guid playerGuid);

    public abstract bool GiveCards(Guid playerGuid, DeckData addedCards);

    public abstract bool GiveMoney(Guid playerGuid, int count);

    public abstract bool GiveStone(Guid playerGuid, int count);

    public abstract bool GiveExp(Guid playerGuid, int count);

    public abstract bool GiveJewelry(Guid playerGuid, short id, short level);

    public abstract bool GiveHonor(Guid playerGuid, int count);

    public abstract bool ResetDaily(Guid playerGuid);

    public abstract bool BeginNewSeason(Guid playerGuid);

    public abstract bool ResetExchangeCooldown(Guid playerGuid);

    public abstract bool UnlockLevel(Guid playerGuid);

    public abstract bool UnlockAllCharacter(Guid playerGuid);

    public abstract bool ResetBonus(Guid playerGuid);

    #endregion
    #endregion
    #endregion

    #region INS
    /// <summary>
    /// Static logging switch shared by all server instances; it starts as true.
    /// </summary>
    public static bool m_logOpen = true;

    /// <summary>
    /// Must be called before any request; forUnity defaults to true, while the static m_forUnity
    /// starts as false.
    /// </summary>
    public abstract void Initialize(bool forUnity = true);
    public abstract void Close();
    #endregion
}
