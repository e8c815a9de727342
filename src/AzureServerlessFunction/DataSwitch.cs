/*
 * Turns an incoming JSON message into a typed request object, and declares the message shapes
 * exchanged with the client. SwitchPackage parses the text once as BasePackage only to read its
 * type. It then parses the same text again as the subclass that the type maps to, and request
 * types that need the same fields share one subclass. Every message class derives from
 * BasePackage, so each carries its type, guid and common fields. VersionAllow is the one class
 * with logic: it sorts a client version into update outcomes.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class DataSwitch
{
   public DataSwitch()
   {
   }

   /// <summary>
   /// Returns null when the text cannot be read as BasePackage at all. The second, typed parse is
   /// not inside the try, so text that passes the first parse but fails the typed one throws out to
   /// the caller.
   /// </summary>
   public BasePackage SwitchPackage(string package)
   {
      // base class
      BasePackage basePackage = null;
      try
      {
         // Newtonsoft ignores JSON properties that BasePackage lacks by default, so a full
         // subclass payload still parses here and only the base fields are filled.
         basePackage = JsonConvert.DeserializeObject<BasePackage>(package);
      }
      catch
      {
         basePackage = null;
      }

      if (basePackage != null)
      {
         switch (basePackage.type)
         {
            case PackageType.RequestVersionComparison:
               // The version check gets its own subclass, carrying game, data and picture versions
               // plus language and dests.
               basePackage = JsonConvert.DeserializeObject<CheckVersion>(package);
               break;
            // use AddFriend
            case PackageType.AddFriendRequest:     // 寄送友誼請求
            case PackageType.AcceptFriendRequest:  // 接受好友邀請
            case PackageType.RemoveFriend:         // 刪除好友
            case PackageType.RemoveRequest:        // 刪除好友邀請
            case PackageType.RegisterArenaDefender:// 註冊防禦卡組
            case PackageType.RequestArenaRanking:  // 取得等級範圍的Player
            case PackageType.ConfirmExchange:      // 商店換取
            case PackageType.RegisterReinforce:    // 註冊卡牌專家
            case PackageType.RequestChatData: // 請求聊聊資料
               // All of these types are read as AddFriend, so the only field parsed beyond the
               // base ones is friendId.
               basePackage = JsonConvert.DeserializeObject<AddFriend>(package);
               break;
            // use ChangeNickName
            case PackageType.RequestUniquePlayerData: // 請求玩家資料
            case PackageType.ChangeNickname:          // 變更暱稱
            case PackageType.RequestMerchantResult:   // 請求商店資料
            case PackageType.SendChatMessage:    // 發送聊聊訊息
            case PackageType.RequestRewardFromCode: // 使用兌換碼
               // These types are read as ChangeNickName, so each carries a single string in
               // nickname on top of the base fields.
               basePackage = JsonConvert.DeserializeObject<ChangeNickName>(package);
               break;
            case PackageType.CombineJewelry:
            case PackageType.UpgradeJewelry:
               // Combining and upgrading jewelry share one shape: a base key, an index and the
               // list of consumed keys.
               basePackage = JsonConvert.DeserializeObject<ProcessingJewelry>(package);
               break;
            case PackageType.SetTalent:
               basePackage = JsonConvert.DeserializeObject<SetTalent>(package);
               break;
            case PackageType.AddAttribute:
               basePackage = JsonConvert.DeserializeObject<AddAttribute>(package);
               break;
            case PackageType.RegisterBattle:
            case PackageType.CommitBattleResult:
               // Registering and committing a battle share one shape: a GameData plus a debug
               // string.
               basePackage = JsonConvert.DeserializeObject<RegisterBattle>(package);
               break;
            case PackageType.RequestRecoverBattle:
            case PackageType.RequestArenaRankingList:
               basePackage = JsonConvert.DeserializeObject<RecoverBattle>(package);
               break;
            case PackageType.CommitDeck:
            case PackageType.SellCards:
               basePackage = JsonConvert.DeserializeObject<CommitDeck>(package);
               break;
            case PackageType.CommitEquippedJewelry:
               basePackage = JsonConvert.DeserializeObject<CommitEquippedJewelry>(package);
               break;
            case PackageType.DrawCard:
            case PackageType.DrawJewelry:
               // Both draw requests carry only a BagType.
               basePackage = JsonConvert.DeserializeObject<DrawCard>(package);
               break;
            case PackageType.RequestNewPlayerData:
               basePackage = JsonConvert.DeserializeObject<NewPlayerData>(package);
               break;
            case PackageType.SetCurrentCharacterByIDSlot:
               basePackage = JsonConvert.DeserializeObject<SetCurrentCharacter>(package);
               break;
            case PackageType.UnlockCharacterID:
               basePackage = JsonConvert.DeserializeObject<UnlockCharacter>(package);
               break;
            case PackageType.UnlockCharacterSlot:
               basePackage = JsonConvert.DeserializeObject<UnlockCharacterSlot>(package);
               break;
            case PackageType.BuySomething:
               basePackage = JsonConvert.DeserializeObject<BuySomething>(package);
               break;
            case PackageType.RequestBindingPlayerData:
            case PackageType.RequestBindingAccount:
               // Both binding requests carry a BindingType and an account string, the two parts
               // DataPool joins into its binding key.
               basePackage = JsonConvert.DeserializeObject<BindingAccount>(package);
               break;
            case PackageType.SetBuyingCard:
               basePackage = JsonConvert.DeserializeObject<SocialOfferPack>(package);
               break;
            case PackageType.SendMail:
               basePackage = JsonConvert.DeserializeObject<MailFriend>(package);
               break;
            case PackageType.UpdatePlatformInfo:
               basePackage = JsonConvert.DeserializeObject<UpdatePlatform>(package);
               break;
            case PackageType.RequestServerRestString:
               basePackage = JsonConvert.DeserializeObject<RequestRestString>(package);
               break;
            case PackageType.Cheat:
               basePackage = JsonConvert.DeserializeObject<CheatingOnYou>(package);
               break;
            case PackageType.RequestIAPMerchantResult:
               basePackage = JsonConvert.DeserializeObject<RequestIAPCheck>(package);
               break;
            case PackageType.RetrieveGoodsData:
               basePackage = JsonConvert.DeserializeObject<RetrieveGoods>(package);
               break;
            case PackageType.BuyDynamicItem:
               basePackage = JsonConvert.DeserializeObject<BuyDynamicItem>(package);
               break;
            // use BasePackage
            case PackageType.RequestOldPlayerData:
            case PackageType.ResetCharacter:
            case PackageType.RequestStagePreparationData:
            case PackageType.DeleteJewelry:
            case PackageType.AddFriendLimit:
            case PackageType.RequestFriendData:
            case PackageType.RequestFriendList:
            case PackageType.RequestFriendRequestData:
            case PackageType.RequestFriendRequestList:
            case PackageType.RequestRivalData:
            case PackageType.EquipMedal:
            case PackageType.RequestArenaDefenseData:
            case PackageType.SetSellingCard:
            case PackageType.CancelSellingCard:
            case PackageType.RequestCurrentOffer:
            case PackageType.RequestSellerList:
            case PackageType.RequestBuyingInfo:
            case PackageType.CancelBuyingCard:
            case PackageType.BuyEnergyPotion:
            case PackageType.RequestCollectionReward:
            case PackageType.RegisterTutorial:
            case PackageType.RegisterDirector:
            case PackageType.RequestMerchantList:
            case PackageType.RequestReinforceExp:
            case PackageType.GainReinforceExp:
            case PackageType.GetAttachment:
            case PackageType.DeleteMail:
            case PackageType.RequestInvitationReward:
               // These types need only the base fields, so the BasePackage from the first parse is
               // returned unchanged.
               break;
            default:
               // An unknown type is only logged. The BasePackage from the first parse is still
               // returned, not null, so callers receive it just like a base-only request.
               Console.WriteLine("Illegal Type!!");
               break;
         }
      };
      return basePackage;
   }
}

/// <summary>
/// Holds the fields every message carries. SwitchPackage uses type to choose the subclass, and
/// fields absent from the JSON keep their defaults (zero, false, empty Guid).
/// </summary>
public class BasePackage
{
   public PackageType type;
   public Guid guid;
   public bool serverRest;

   public bool commonBool;
   public int commonInt;
   public int version;
}

public class NewPlayerData : BasePackage
{
   public Int16 characterId;
   public String nickname;
   public string registerCode;
}

public class UnlockCharacter : BasePackage
{
   public Int16 charId;
   public Currency cost;
}

/// <summary>
/// Inherits charId and cost, and adds the slot number.
/// </summary>
public class UnlockCharacterSlot : UnlockCharacter
{
   public Int16 slot;
}

public class SetCurrentCharacter : BasePackage
{
   public Int16 charId;
   public Int16 slot;
}

public class ChangeNickName : BasePackage
{
   public String nickname;
}

public class AddAttribute : BasePackage
{
   public CharacterAttribute attribute;
}

public class CommitDeck : BasePackage
{
   public DeckData deckData;
}

public class CommitEquippedJewelry : BasePackage
{
   public JewelryListData jewelryListData;
}

public class ProcessingJewelry : BasePackage
{
   public int baseJewelryKey;
   public int index;
   public List<int> consumedKey;
}

public class SetTalent : BasePackage
{
   public TalentData talentData;
}

public class AddFriend : BasePackage
{
   public uint friendId;
}

public class DrawCard : BasePackage
{
   public BagType bagType;
}

public class BuySomething : BasePackage
{
   public DB_Goods.GoodsType goodsType;
}

public class BuyDynamicItem : BasePackage
{
   public int checkParam;
}

public class RecoverBattle : BasePackage
{
   public int stageId;
}

public class CheckVersion : BasePackage
{
   public int gameVersion;
   public int dataVersion;
   public int picVersion;
   public Settings.Language language;
   public Settings.GameDests dests;
}

public class BindingAccount : BasePackage
{
   public BindingType bindingType;
   public string account;
}

public class SocialOfferPack : BasePackage
{
   public SocialData.OfferPack offerPack;
}

public class MailFriend : BasePackage
{
   public uint friendID;
   public string message;
   public string title;
}

public class UpdatePlatform : BasePackage
{
   public PlatformInfo info;
   public string uid;
}

public class RequestRestString : BasePackage
{
   public Settings.Language language;
}

public class RequestArenaRanking : BasePackage
{
   public float rankingPercent;
}

public class RequestIAPCheck : BasePackage
{
   public Dictionary<string, string> ticket;
}

public class RetrieveGoods : BasePackage
{
   public List<int> goodsID;
}

public class ReturnPlayerData : BasePackage
{
   public PlayerData playerData;
}

public class ReturnStagePreparationData : BasePackage
{
   public StagePreparationData stageData;
}

public class ReturnFriendData : BasePackage
{
   public List<CharacterPackData> friendData;
}

public class ReturnFriendID : BasePackage
{
   public List<UInt32> friendData;
}

public class ReturnDrawCard : BasePackage
{
   public List<int> drawCards;
}

public class ReturnCharacterPackData : BasePackage
{
   public CharacterPackData characterPackData;
}

public class ReturnMail : BasePackage
{
   public List<Mail> mailList;
}

public class ReturnRetrieveGoods : BasePackage
{
   public List<GoodsField> goodsFields;
}

/// <summary>
/// Derives from CheckVersion, so a reply carries the same version, language and dests fields as the
/// request alongside the download data.
/// </summary>
public class ReturnCheckVersion : CheckVersion
{
   // 已更新過舊方式切分Bundle的版號
   public enum OldBundleType
   {
      Cards = 0,
      Jewelry,
      Atlas,
      Fonts,
      Character,
      Sound,
      /// <summary>
      /// Count equals 6, the number of members before it, and the constructor gives it no version.
      /// </summary>
      Count
   };

   public List<PicturePack> picList;
   // 允許更新版號
   public VersionAllow versionAllow;
   // 詢問使用者是否更新或強制使用者更新
   // 特殊功能的開啟
   public int features;
   // Client Bundle版號
   public Dictionary<OldBundleType, int> bundleVersion;   
   public Dictionary<string, int> newBundleVersion;
   // db版本
   public string dbCardList = String.Empty;
   public string dbCharacterData = String.Empty;
   public string dbGoodsList = String.Empty;
   public string dbJewelryData = String.Empty;
   public string dbLevelData = String.Empty;
   public string dbPassiveData = String.Empty;
   public string dbActivityData = String.Empty;
   public string dbBagData = String.Empty;
   public string dbTipsData = String.Empty;
   public string dbCurveData = String.Empty;

   /// <summary>
   /// Seeds a version of 1 for each of the six bundle types; the db strings start as empty strings
   /// rather than null.
   /// </summary>
   public ReturnCheckVersion()
   {
      bundleVersion = new Dictionary<OldBundleType, int>();
      bundleVersion.Add(OldBundleType.Cards, 1);
      bundleVersion.Add(OldBundleType.Jewelry, 1);
      bundleVersion.Add(OldBundleType.Atlas, 1);
      bundleVersion.Add(OldBundleType.Fonts, 1);
      bundleVersion.Add(OldBundleType.Character, 1);
      bundleVersion.Add(OldBundleType.Sound, 1);
   }
}

public class PicturePack
{
   public string fullName;
   public byte[] byteArray;
}

public class VersionAllow
{
   public int minVersion;
   public int midVersion;
   public int maxVersion;
   /// <summary>
   /// Holds the version bounds for one platform; IsAvailable compares a client version against
   /// them.
   /// </summary>
   public PlatformInfo.Platform platform;

   public VersionAllow(int min, int mid, int max, PlatformInfo.Platform pt)
   {
      minVersion = min;
      midVersion = mid;
      maxVersion = max;
      platform = pt;
   }

   /// <summary>
   /// Checks min first. For example, with min 10, mid 12 and max 15: version 9 gives MustUpdate, 11
   /// gives CanUpdate, 12 to 15 give Succeed and 16 gives ILLEGAL. Every path assigns result, so
   /// the initial value is never the one returned.
   /// </summary>
   public DB_VersionManager.VersionCondition IsAvailable(int version)
   {
      DB_VersionManager.VersionCondition result = DB_VersionManager.VersionCondition.Succeed;
      if (version >= minVersion)
      {
         if (version >= midVersion && version <= maxVersion)
         {
            result = DB_VersionManager.VersionCondition.Succeed;
         }
         else if (version < midVersion)
         {
            result = DB_VersionManager.VersionCondition.CanUpdate;
         }
         else
         {
            result = DB_VersionManager.VersionCondition.ILLEGAL;
         }
      }
      else
      {
         result = DB_VersionManager.VersionCondition.MustUpdate;
      }
      return result;
   }
}

public class ReturnBindingResult : BasePackage
{
   public enum BindingResult
   {
      Fail,
      Succeed,
      HasBinding,
   }
   /// <summary>
   /// The enum's zero value is Fail, so a reply whose result is never set reports Fail.
   /// </summary>
   public BindingResult result;
}

public class ReturnSocialData : BasePackage
{
   public SocialData socialData;
}

public class ReturnChatList : BasePackage
{
   /// <summary>
   /// Newtonsoft writes the LinkedList as a JSON array in list order, which is oldest chat first as
   /// GetChat builds it.
   /// </summary>
   public LinkedList<ChatData> chatList;
}

public class ReturnMerchantData : BasePackage
{
   public MerchantPackage package;
}

public class ReturnWheelData : BasePackage
{
   public WheelData wheelData;
}
/// <summary>
/// Used for both RegisterBattle and CommitBattleResult requests.
/// </summary>
public class RegisterBattle : BasePackage
{
   public GameData gameData;
   public string debugStr;
}

public class CheatingOnYou : BasePackage
{
   public PackageType cheatType;
   public DeckData deckData;
   public Int16 id;
   public Int16 level;
}
