// Stand-in for the game's server of League of Magic: the answer to every PackageType.
// Where src/ has the rule (DataExaminer, DataPool, PlayerData) it is called as written, on the requesting player.
// Where src/ has none, the answer is computed from the stand-in's own data (its DataPool and the data tables):
// no fixed replies, no pre-made players, no redeem codes, and every in-app purchase receipt is refused.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace GameServerStandIn
{
    public class GameService
    {
        readonly object m_lock = new object();
        readonly string m_dataPath;
        readonly DataExaminer m_examiner = new DataExaminer();
        readonly DataSwitch m_switch = new DataSwitch();
        readonly Dictionary<Guid, uint> m_rivals = new Dictionary<Guid, uint>();   // 每位玩家最近取得的對手
        readonly Dictionary<string, string> m_tables = new Dictionary<string, string>();
        int m_dataVersion;
        int m_picVersion;
        DataPool m_pool;

        public GameService(string tableDirectory, string dataPath)
        {
            m_dataPath = dataPath;
            LoadTables(tableDirectory);
            LoadPool();
        }

        #region tables and pool
        // the same tables as the client, through the DB_* path overloads (plain JSON, decode:false)
        void LoadTables(string dir)
        {
            m_tables["BagData"] = DB_Bag.InitializeDB(TablePath(dir, "BagData"));
            m_tables["CardList"] = DB_Card.InitializeDB(TablePath(dir, "CardList"));
            m_tables["CharacterData"] = DB_Character.InitializeDB(TablePath(dir, "CharacterData"), false, Settings.GameDests.Taiwan);
            m_tables["CurveData"] = DB_Curve.InitializeDB(TablePath(dir, "CurveData"));
            m_tables["GoodsList"] = DB_Goods.InitializeDB(TablePath(dir, "GoodsList"));
            m_tables["JewelryData"] = DB_Jewelry.InitializeDB(TablePath(dir, "JewelryData"));
            m_tables["LevelData"] = DB_Level.InitializeDB(TablePath(dir, "LevelData"));
            m_tables["PassiveData"] = DB_Passive.InitializeDB(TablePath(dir, "PassiveData"));
            m_tables["ActivityData"] = ReadTable(dir, "ActivityData");
            m_tables["TipsData"] = ReadTable(dir, "TipsData");
            m_dataVersion = int.Parse(ReadTable(dir, "DataVersion"));
            m_picVersion = int.Parse(ReadTable(dir, "PicVersion"));
        }

        static string TablePath(string dir, string name)
        {
            foreach (string ext in new string[] { ".json", ".txt", "" })
            {
                string path = Path.Combine(dir, name + ext);
                if (File.Exists(path))
                    return path;
            }
            return Path.Combine(dir, name + ".json");
        }

        static string ReadTable(string dir, string name)
        {
            string path = TablePath(dir, name);
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        void LoadPool()
        {
            m_pool = null;
            if (File.Exists(m_dataPath))
                m_pool = JsonConvert.DeserializeObject<DataPool>(File.ReadAllText(m_dataPath));
            if (m_pool == null)
                m_pool = new DataPool();
            m_pool.BuildPlayerDatabase();

            // the binding map holds copies after a reload: point it at the players of the pool again
            foreach (string key in new List<string>(m_pool.m_bindingMap.Keys))
            {
                PlayerData bound = m_pool.m_bindingMap[key];
                if (bound != null && m_pool.m_playerDatabase.ContainsKey(bound.PlayerGuid))
                    m_pool.m_bindingMap[key] = m_pool.m_playerDatabase[bound.PlayerGuid];
            }
        }

        void SavePool()
        {
            string directory = Path.GetDirectoryName(Path.GetFullPath(m_dataPath));
            Directory.CreateDirectory(directory);
            string temp = m_dataPath + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(m_pool));
            File.Move(temp, m_dataPath, true);
        }
        #endregion

        /// <summary>One request (JSON) in, one reply (JSON) out.</summary>
        public string Answer(string json)
        {
            BasePackage request = m_switch.SwitchPackage(json);
            if (request == null)
                return null;

            BasePackage reply;
            lock (m_lock)
            {
                try
                {
                    reply = Handle(request);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("GameServer: " + request.type + " failed: " + e);
                    reply = new BasePackage() { commonBool = false, commonInt = -1 };
                }
                reply.type = request.type;
                reply.guid = request.guid;
                reply.version = request.version;   // 版號原樣返回 (gaps/server.md 1.3)
                reply.serverRest = false;
                SavePool();
            }
            return JsonConvert.SerializeObject(reply);
        }

        static BasePackage Result(bool ok)
        {
            return new BasePackage() { commonBool = ok };
        }

        static BasePackage Result(int value)
        {
            return new BasePackage() { commonInt = value, commonBool = value != -1 };
        }

        BasePackage Handle(BasePackage request)
        {
            DataExaminer dx = m_examiner;
            DataPool pool = m_pool;
            Dictionary<uint, PlayerData> byID = pool.m_playerDatabaseByID;
            PlayerData pd = pool.GetPlayerDataByGuid(request.guid);

            switch (request.type)
            {
            #region version / account
            case PackageType.RequestVersionComparison:
                return VersionReply((CheckVersion)request);
            case PackageType.RequestServerRestString:
                // the stand-in never rests, so it has no maintenance notice
                return new ChangeNickName() { nickname = string.Empty };
            case PackageType.RequestNewPlayerData:
                return NewPlayer((NewPlayerData)request);
            case PackageType.RequestOldPlayerData:
                if (pd != null)
                    pd.UpdateTime();
                return new ReturnPlayerData() { playerData = pd, commonBool = pd != null };
            case PackageType.RequestBindingPlayerData:
                {
                    BindingAccount ba = (BindingAccount)request;
                    PlayerData bound = pool.GetPlayerDataByBinding(ba.bindingType, ba.account);
                    return new ReturnPlayerData() { playerData = bound, commonBool = bound != null };
                }
            case PackageType.RequestUniquePlayerData:
                {
                    PlayerData owner = pool.GetPlayerDataByUID(((ChangeNickName)request).nickname);
                    return new ReturnPlayerData() { playerData = owner, commonBool = owner != null };
                }
            case PackageType.RequestBindingAccount:
                {
                    BindingAccount ba = (BindingAccount)request;
                    ReturnBindingResult.BindingResult result = ReturnBindingResult.BindingResult.Fail;
                    if (pd != null)
                    {
                        result = pool.BindingAccount(ba.bindingType, ba.account, pd);
                        if (result == ReturnBindingResult.BindingResult.Succeed)
                            pd.SetFlag(PlayerData.Flags.PF_HasBinding);
                    }
                    return new ReturnBindingResult() { result = result, commonBool = result == ReturnBindingResult.BindingResult.Succeed };
                }
            case PackageType.UpdatePlatformInfo:
                {
                    UpdatePlatform up = (UpdatePlatform)request;
                    if (pd != null && up.info != null)
                    {
                        pd.SetPlatformInfo(up.info);
                        pd.PlayerUid = up.uid;
                        return Result(true);
                    }
                    return Result(false);
                }
            case PackageType.RegisterTutorial:
                return Result(dx.RegisterTutorial(pd, request.commonInt));
            case PackageType.RegisterDirector:
                return Result(dx.RegisterDirector(pd, request.commonInt));
            case PackageType.RequestInvitationReward:
                return Result(pd != null && dx.RequestInvitationReward(pd, pool.GetPlayerDataByID(pd.InviterID)));
            case PackageType.RequestRewardFromCode:
                // no redeem code exists on this server
                return Result(false);
            #endregion

            #region character / deck / cards
            case PackageType.RequestStagePreparationData:
                return new ReturnStagePreparationData() { stageData = dx.RequestStagePreparationData(request.commonInt) };
            case PackageType.UnlockCharacterID:
                {
                    UnlockCharacter uc = (UnlockCharacter)request;
                    return Result(dx.UnlockCharacterID(pd, uc.charId, uc.cost));
                }
            case PackageType.UnlockCharacterSlot:
                {
                    UnlockCharacterSlot us = (UnlockCharacterSlot)request;
                    return Result(dx.UnlockCharacterSlot(pd, us.charId, us.slot, us.cost));
                }
            case PackageType.SetCurrentCharacterByIDSlot:
                {
                    SetCurrentCharacter sc = (SetCurrentCharacter)request;
                    return Result(dx.SetCurrentCharacterByIDSlot(pd, sc.charId, sc.slot));
                }
            case PackageType.ChangeNickname:
                return Result(dx.ChangeNickname(pd, ((ChangeNickName)request).nickname));
            case PackageType.ResetCharacter:
                return Result(dx.ResetCharacter(pd, request.commonInt));
            case PackageType.AddAttribute:
                return Result(dx.AddAttribute(pd, ((AddAttribute)request).attribute));
            case PackageType.CommitDeck:
                return Result(dx.CommitDeck(pd, ((CommitDeck)request).deckData));
            case PackageType.SetTalent:
                return Result(dx.SetTalent(pd, ((SetTalent)request).talentData));
            case PackageType.SellCards:
                {
                    int price = 0;
                    return Result(dx.SellCards(pd, ((CommitDeck)request).deckData, ref price));
                }
            case PackageType.RequestCollectionReward:
                {
                    int reward = 0;
                    return Result(dx.RequestCollectionReward(pd, request.commonInt, ref reward));
                }
            #endregion

            #region jewelry / medal
            case PackageType.CommitEquippedJewelry:
                return Result(dx.CommitEquippedJewelry(pd, ((CommitEquippedJewelry)request).jewelryListData));
            case PackageType.CombineJewelry:
                {
                    ProcessingJewelry pj = (ProcessingJewelry)request;
                    return Result(dx.CombineJewelry(pd, pj.baseJewelryKey, pj.index, pj.consumedKey, pool.m_rng));
                }
            case PackageType.UpgradeJewelry:
                {
                    ProcessingJewelry pj = (ProcessingJewelry)request;
                    return Result(dx.UpgradeJewelry(pd, pj.baseJewelryKey, pj.index));
                }
            case PackageType.DeleteJewelry:
                return Result(dx.DeleteJewelry(pd, request.commonInt));
            case PackageType.EquipMedal:
                return Result(dx.EquipMedal(pd, request.commonInt));
            #endregion

            #region draw / wheel / store
            case PackageType.DrawCard:
                {
                    BagField field = null;
                    List<int> cards = dx.DrawCard(pd, ((DrawCard)request).bagType, ref field);
                    return new ReturnDrawCard() { drawCards = cards, commonBool = cards != null };
                }
            case PackageType.DrawJewelry:
                {
                    JewelryBagField field = null;
                    List<int> jewelry = dx.DrawJewelry(pd, ((DrawCard)request).bagType, ref field);
                    return new ReturnDrawCard() { drawCards = jewelry, commonBool = jewelry != null };
                }
            case PackageType.RequestWheelReward:
                return WheelReply(pd);
            case PackageType.BuyEnergyPotion:
                return Result(dx.BuyEnergyPotion(pd));
            case PackageType.BuySomething:
                {
                    GoodsData gd;
                    BuySomething bs = (BuySomething)request;
                    return Result(dx.BuySomething(pd, bs.goodsType, bs.commonInt, out gd));
                }
            case PackageType.RetrieveGoodsData:
                return GoodsReply((RetrieveGoods)request);
            case PackageType.BuyDynamicItem:
                {
                    BuyDynamicItem bd = (BuyDynamicItem)request;
                    GoodsField field = FindDynamicGoods(bd.commonInt);
                    if (pd != null && field != null && field.m_item != null && field.m_item.m_param == bd.checkParam && field.IsAvailable())
                    {
                        GoodsData gd = GoodsData.BuildGoodsData(field);
                        if (pd.CanBuy(gd))
                        {
                            pd.Buy(gd);
                            return Result(true);
                        }
                    }
                    return Result(false);
                }
            case PackageType.RequestMerchantList:
                // no real-money products are sold here
                return new ReturnMerchantData() { package = new MerchantPackage() { m_merchantData = new List<MerchantData>() }, commonBool = true };
            case PackageType.RequestMerchantResult:
                // no order is ever placed
                return Result(false);
            case PackageType.RequestIAPMerchantResult:
                // a store receipt cannot be checked here: always refused
                return Result(false);
            #endregion

            #region friends / mail / chat
            case PackageType.AddFriendRequest:
                return Result(dx.AddFriendRequest(pd, pool.GetPlayerDataByID(((AddFriend)request).friendId)));
            case PackageType.AcceptFriendRequest:
                {
                    bool checkSave;
                    return Result(dx.AcceptFriendRequest(pd, pool.GetPlayerDataByID(((AddFriend)request).friendId), out checkSave));
                }
            case PackageType.RemoveFriend:
                return Result(dx.RemoveFriend(pd, pool.GetPlayerDataByID(((AddFriend)request).friendId)));
            case PackageType.RemoveRequest:
                return Result(dx.RemoveRequest(pd, ((AddFriend)request).friendId));
            case PackageType.AddFriendLimit:
                return Result(dx.AddFriendLimit(pd));
            case PackageType.RequestFriendData:
                return new ReturnFriendData() { friendData = dx.RequestFriendData(pd, byID) };
            case PackageType.RequestFriendList:
                return new ReturnFriendID() { friendData = dx.RequestFriendList(pd) };
            case PackageType.RequestFriendRequestData:
                return new ReturnFriendData() { friendData = dx.RequestFriendRequestData(pd, byID) };
            case PackageType.RequestFriendRequestList:
                return new ReturnFriendID() { friendData = dx.RequestFriendRequestList(pd) };
            case PackageType.RequestStrangerData:
                return new ReturnFriendData() { friendData = pd == null ? null : dx.RequestStrangerData(pd, byID, (uint)request.commonInt) };
            case PackageType.GetAttachment:
                {
                    Attachment attachment = null;
                    return Result(dx.GetAttachment(pd, request.commonInt, ref attachment));
                }
            case PackageType.DeleteMail:
                return Result(dx.DeleteMail(pd, request.commonInt));
            case PackageType.RequestMail:
                {
                    bool removed = false;
                    return new ReturnMail() { mailList = dx.RequestMail(pd, ref removed) };
                }
            case PackageType.SendMail:
                {
                    MailFriend mf = (MailFriend)request;
                    return Result(dx.SendMail(pd, pool.GetPlayerDataByID(mf.friendID), mf.message, mf.title));
                }
            case PackageType.SendChatMessage:
                if (pd != null)
                {
                    pool.AddChat(((ChangeNickName)request).nickname, pd);
                    return Result(true);
                }
                return Result(false);
            case PackageType.RequestChatData:
                return new ReturnChatList() { chatList = pd == null ? null : pool.GetChat(((AddFriend)request).friendId) };
            #endregion

            #region trading room / reinforce
            case PackageType.SetSellingCard:
                return Result(dx.SetSellingCard(pd, request.commonInt));
            case PackageType.CancelSellingCard:
                return Result(dx.CancelSellingCard(pd, byID));
            case PackageType.RequestCurrentOffer:
                return new ReturnFriendData() { friendData = dx.RequestCurrentOffer(pd, byID) };
            case PackageType.RequestSellerList:
                return new ReturnFriendData() { friendData = SellerList(pd) };
            case PackageType.RequestBuyingInfo:
                if (pd != null)
                    pd.SocialData.Refresh();
                return new ReturnSocialData() { socialData = pd == null ? null : pd.SocialData };
            case PackageType.ConfirmExchange:
                return Result(dx.ConfirmExchange(pd, byID, ((AddFriend)request).friendId));
            case PackageType.SetBuyingCard:
                {
                    SocialOfferPack sp = (SocialOfferPack)request;
                    return Result(dx.SetBuyingCard(pd, pool.GetPlayerDataByID(sp.offerPack.m_offerer), sp.offerPack, sp.commonInt));
                }
            case PackageType.CancelBuyingCard:
                return Result(dx.CancelBuyingCard(pd, byID));
            case PackageType.RegisterReinforce:
                return Result(dx.RegisterReinforce(pd, ((AddFriend)request).friendId));
            case PackageType.RequestReinforceExp:
                return Result(dx.RequestReinforceExp(pd));
            case PackageType.GainReinforceExp:
                return Result(dx.GainReinforceExp(pd));
            #endregion

            #region battle
            case PackageType.RegisterBattle:
                {
                    RegisterBattle rb = (RegisterBattle)request;
                    GameData registered = null;
                    uint revengeID = 0;
                    int energyCost = 0;
                    uint rivalID = 0;
                    if (pd != null)
                        m_rivals.TryGetValue(pd.PlayerGuid, out rivalID);
                    int seed = rb.gameData == null ? -1
                        : dx.RegisterBattle(pd, byID, rb.gameData, pool.m_rng, rivalID, ref registered, ref revengeID, ref energyCost);
                    if (seed != -1 && registered != null)
                    {
                        pool.RegisterGameData(pd.PlayerGuid, registered);
                        return new RegisterBattle() { gameData = registered, commonInt = seed, commonBool = true };
                    }
                    return new RegisterBattle() { commonInt = -1 };
                }
            case PackageType.CommitBattleResult:
                {
                    RegisterBattle rb = (RegisterBattle)request;
                    GameData checkData = pd == null ? null : pool.GetGameDataByGuid(pd.PlayerGuid);
                    List<string> debugList = new List<string>();
                    Dictionary<int, int> valueDic = new Dictionary<int, int>();
                    List<int> jewelryList = new List<int>();
                    bool ok = dx.CommitBattleResult(pd, checkData, rb.gameData, rb.commonBool, byID, ref debugList, ref valueDic, ref jewelryList);
                    if (ok)
                    {
                        pool.RemoveGameData(pd.PlayerGuid);
                        m_rivals.Remove(pd.PlayerGuid);
                    }
                    return Result(ok);
                }
            case PackageType.RequestRecoverBattle:
                {
                    RecoverBattle rb = (RecoverBattle)request;
                    GameData stored = pd == null ? null : pool.GetGameDataByGuid(pd.PlayerGuid);
                    if (stored != null && stored.m_seed == rb.commonInt && stored.m_stageID == rb.stageId)
                        return new RegisterBattle() { gameData = stored, commonInt = stored.m_seed, commonBool = true };
                    return new RegisterBattle() { commonInt = -1 };
                }
            #endregion

            #region arena
            case PackageType.RegisterArenaDefender:
                return Result(dx.RegisterArenaDefender(pd, ((AddFriend)request).friendId));
            case PackageType.RequestRivalData:
                {
                    CharacterPackData rival = dx.RequestRivalData(pd, byID);
                    if (rival != null)
                        m_rivals[pd.PlayerGuid] = rival.m_playerID;
                    return new ReturnCharacterPackData() { characterPackData = rival };
                }
            case PackageType.RequestArenaDefenseData:
                return new ReturnFriendData() { friendData = dx.RequestArenaDefenseData(pd, byID) };
            case PackageType.RequestArenaRanking:
                return RankingReply(pd, ((AddFriend)request).friendId);
            case PackageType.RequestArenaRankingList:
                {
                    RecoverBattle rl = (RecoverBattle)request;
                    if (pd == null)
                        return new ReturnFriendData();
                    List<PlayerData> ranked = RankedPlayers();
                    List<CharacterPackData> list = new List<CharacterPackData>();
                    for (int i = Math.Max(rl.commonInt, 1) - 1; i < ranked.Count && list.Count < rl.stageId; ++i)
                        list.Add(ranked[i].GetCharacterPvPData());
                    return new ReturnFriendData() { friendData = list };
                }
            #endregion

            case PackageType.Cheat:
                return Result(Cheat((CheatingOnYou)request, pd));
            }

            Console.Error.WriteLine("GameServer: no answer for " + request.type);
            return Result(false);
        }

        #region answers with no rule in src
        ReturnCheckVersion VersionReply(CheckVersion request)
        {
            ReturnCheckVersion reply = new ReturnCheckVersion()
            {
                dataVersion = m_dataVersion,
                picVersion = m_picVersion,
                gameVersion = request.gameVersion,
                language = request.language,
                dests = request.dests,
                versionAllow = new VersionAllow(Settings.VERSION, Settings.VERSION, Settings.VERSION, (PlatformInfo.Platform)request.commonInt),
                features = (int)Settings.ServerFeatures.RedeemCode,
                newBundleVersion = new Dictionary<string, int>(),
                commonBool = true,
            };
            // the tables go out only to a client whose data version is not the stand-in's own
            if (request.dataVersion != m_dataVersion)
            {
                reply.dbBagData = m_tables["BagData"];
                reply.dbCardList = m_tables["CardList"];
                reply.dbCharacterData = m_tables["CharacterData"];
                reply.dbCurveData = m_tables["CurveData"];
                reply.dbGoodsList = m_tables["GoodsList"];
                reply.dbJewelryData = m_tables["JewelryData"];
                reply.dbLevelData = m_tables["LevelData"];
                reply.dbPassiveData = m_tables["PassiveData"];
                reply.dbActivityData = m_tables["ActivityData"];
                reply.dbTipsData = m_tables["TipsData"];
            }
            foreach (BundleType bundle in Enum.GetValues(typeof(BundleType)))
                reply.newBundleVersion[bundle.ToString()] = 1;
            return reply;
        }

        ReturnPlayerData NewPlayer(NewPlayerData request)
        {
            InviteType invite = InviteType.None;
            PlayerData inviter = null;
            if (!string.IsNullOrEmpty(request.registerCode))
            {
                // 邀請碼即邀請者編號的雜湊 (Sprite_Invitation)
                foreach (PlayerData other in m_pool.m_playerDatabaseByID.Values)
                {
                    if (MyHash.HashIntToString((int)other.PlayerID) == request.registerCode)
                    {
                        inviter = other;
                        break;
                    }
                }
                if (inviter == null)
                    invite = InviteType.Fail;
                else
                {
                    int invited = 0;
                    foreach (PlayerData other in m_pool.m_playerDatabaseByID.Values)
                        if (other.InviterID == inviter.PlayerID)
                            ++invited;
                    if (invited >= Settings.INVITE_LIMIT_AMOUNT)
                        invite = InviteType.Full;
                }
            }

            PlayerData player = null;
            if (invite == InviteType.None)
            {
                player = m_examiner.RequestNewPlayerData(request.characterId, request.nickname, m_pool.m_nextID, false);
                if (player != null)
                {
                    ++m_pool.m_nextID;
                    if (inviter != null)
                        player.SetInviterID(inviter.PlayerID);
                    m_pool.m_playerDatabase.Add(player.PlayerGuid, player);
                    m_pool.m_playerDatabaseByID.Add(player.PlayerID, player);
                }
            }
            return new ReturnPlayerData() { playerData = player, commonInt = (int)invite, commonBool = player != null };
        }

        // 每12小時一次；獎項種類由亂數決定，內容由伺服器自己的資料表決定
        ReturnWheelData WheelReply(PlayerData pd)
        {
            DateTime utcNow = DateTime.UtcNow;
            if (pd == null || !pd.m_bonusData.CheckAllowWheel(utcNow))
                return new ReturnWheelData();

            WheelData wheel = new WheelData() { m_rewardType = (WheelData.Type)m_pool.m_rng.Next((int)WheelData.Type.Count) };
            wheel.m_attachment = WheelAttachment(wheel.m_rewardType);
            if (wheel.m_attachment == null || !m_examiner.RequestWheelReward(pd, wheel, utcNow))
                return new ReturnWheelData();
            return new ReturnWheelData() { wheelData = wheel, commonBool = true };
        }

        // the stand-in's own prize table: src/ names the wheel's slots (WheelData.Type) but gives no amounts
        Attachment WheelAttachment(WheelData.Type type)
        {
            switch (type)
            {
            case WheelData.Type.Card_C: return RandomCard(CardRarity.CR_Common);
            case WheelData.Type.Card_R: return RandomCard(CardRarity.CR_Rare);
            case WheelData.Type.Card_M: return RandomCard(CardRarity.CR_Miracle);
            case WheelData.Type.Card_L: return RandomCard(CardRarity.CR_Legendary);
            case WheelData.Type.Jewelry:
                {
                    List<short> ids = new List<short>(DB_Jewelry.JewelryMap.Keys);
                    if (ids.Count == 0)
                        return null;
                    return new Attachment() { m_type = ItemType.Jewelry, m_param = JewelryData.GetKeyFromIDLevel(ids[m_pool.m_rng.Next(ids.Count)], 1) };
                }
            case WheelData.Type.Gold_0: return new Attachment() { m_type = ItemType.Money, m_param = 1000 };
            case WheelData.Type.Gold_1: return new Attachment() { m_type = ItemType.Money, m_param = 3000 };
            case WheelData.Type.Gold_2: return new Attachment() { m_type = ItemType.Money, m_param = 5000 };
            case WheelData.Type.Stone_0: return new Attachment() { m_type = ItemType.Stone, m_param = 1 };
            case WheelData.Type.Stone_1: return new Attachment() { m_type = ItemType.Stone, m_param = 3 };
            case WheelData.Type.Stone_2: return new Attachment() { m_type = ItemType.Stone, m_param = 5 };
            case WheelData.Type.Gem: return new Attachment() { m_type = ItemType.Stone, m_param = 10 };
            }
            return null;
        }

        // a drawable card (m_probability > 0) of the rarity; any drawable card when the table has none of it
        Attachment RandomCard(CardRarity rarity)
        {
            List<PropertyField> drawable = new List<PropertyField>();
            List<PropertyField> ofRarity = new List<PropertyField>();
            foreach (PropertyField pf in DB_Card.GetCardList())
            {
                if (pf.m_probability > 0)
                {
                    drawable.Add(pf);
                    if (pf.m_rarity == rarity)
                        ofRarity.Add(pf);
                }
            }
            List<PropertyField> pool = ofRarity.Count > 0 ? ofRarity : drawable;
            if (pool.Count == 0)
                return null;
            return new Attachment() { m_type = ItemType.Card, m_param = pool[m_pool.m_rng.Next(pool.Count)].m_id };
        }

        // the dynamic goods are the GoodsList entries that carry a server index
        static GoodsField FindDynamicGoods(int serverIndex)
        {
            foreach (DB_Goods.GoodsType type in Enum.GetValues(typeof(DB_Goods.GoodsType)))
            {
                List<GoodsField> list = DB_Goods.GetGoodsList(type);
                if (list == null)
                    continue;
                foreach (GoodsField field in list)
                    if (field.m_serverDefinedIndex >= 0 && field.m_serverDefinedIndex == serverIndex)
                        return field;
            }
            return null;
        }

        static ReturnRetrieveGoods GoodsReply(RetrieveGoods request)
        {
            List<GoodsField> fields = new List<GoodsField>();
            if (request.goodsID != null)
            {
                foreach (int index in request.goodsID)
                {
                    GoodsField field = FindDynamicGoods(index);
                    if (field == null)
                        return new ReturnRetrieveGoods() { commonBool = false };
                    fields.Add(field);
                }
            }
            return new ReturnRetrieveGoods() { goodsFields = fields, commonBool = request.goodsID != null };
        }

        List<CharacterPackData> SellerList(PlayerData pd)
        {
            if (pd == null)
                return null;
            List<CharacterPackData> result = new List<CharacterPackData>();
            foreach (PlayerData other in m_pool.m_playerDatabaseByID.Values)
            {
                if (!pd.FriendList.Contains(other.PlayerID))   // 交易所只列出好友販售的卡片 (Sprite_TradingRoom.OnRule)
                    continue;
                other.SocialData.Refresh();
                if (other.SocialData.m_sellingInfo != null && other.SocialData.m_sellingInfo.m_sellingCard > 0)
                {
                    CharacterData used;
                    CharacterPackData.CharacterType type;
                    other.GetFriendUsedData(out used, out type);
                    result.Add(new CharacterPackData()
                    {
                        m_characterData = used.Clone(),
                        m_playerID = other.PlayerID,
                        m_type = type,
                        m_level = other.GetCharacterIDData(used.ID).Level,
                        m_pvpData = other.m_pvpData.Clone(),
                        m_lastTimeRegen = other.LastTimeRegen,
                        m_parameter = other.SocialData.m_sellingInfo.m_sellingCard,
                    });
                }
            }
            return result;
        }

        // players with an arena defender, highest score first
        List<PlayerData> RankedPlayers()
        {
            List<PlayerData> ranked = new List<PlayerData>();
            foreach (PlayerData other in m_pool.m_playerDatabaseByID.Values)
                if (other.m_pvpData.FightCharTID != 0)
                    ranked.Add(other);
            ranked.Sort(delegate (PlayerData x, PlayerData y)
            {
                int byScore = y.m_pvpData.m_score.CompareTo(x.m_pvpData.m_score);
                return byScore != 0 ? byScore : x.PlayerID.CompareTo(y.PlayerID);
            });
            return ranked;
        }

        RequestArenaRanking RankingReply(PlayerData pd, uint playerID)
        {
            if (pd == null || m_pool.GetPlayerDataByID(playerID) == null)
                return new RequestArenaRanking() { commonInt = -1 };
            List<PlayerData> ranked = RankedPlayers();
            for (int i = 0; i < ranked.Count; ++i)
            {
                if (ranked[i].PlayerID == playerID)
                    return new RequestArenaRanking() { commonInt = i + 1, rankingPercent = (i + 1) / (float)ranked.Count, commonBool = true };
            }
            return new RequestArenaRanking() { commonInt = 0, commonBool = true };
        }
        #endregion

        // GM panel: DataExaminer's Give*/Reset*/Unlock* rules as they are
        bool Cheat(CheatingOnYou request, PlayerData pd)
        {
            DataExaminer dx = m_examiner;
            switch (request.cheatType)
            {
            case PackageType.Cheat_GiveCards: return dx.GiveCards(pd, request.deckData);
            case PackageType.Cheat_GiveMoney: return dx.GiveMoney(pd, request.commonInt);
            case PackageType.Cheat_GiveStone: return dx.GiveStone(pd, request.commonInt);
            case PackageType.Cheat_GiveExp: return dx.GiveExp(pd, request.commonInt);
            case PackageType.Cheat_GiveJewelry: return dx.GiveJewelry(pd, request.id, request.level);
            case PackageType.Cheat_GiveHonor: return dx.GiveHonor(pd, request.commonInt);
            case PackageType.Cheat_ResetDaily: return dx.ResetDaily(pd);
            case PackageType.Cheat_BeginNewSeason: return dx.BeginNewSeason(pd);
            case PackageType.Cheat_ResetExchangeCooldown: return dx.ResetExchangeCooldown(pd);
            case PackageType.Cheat_UnlockLevel: return dx.UnlockLevel(pd);
            case PackageType.Cheat_UnlockAllCharacter: return dx.UnlockAllCharacter(pd);
            case PackageType.Cheat_ResetBonus: return dx.ResetBonus(pd);
            }
            return false;
        }
    }
}
