/*
 * Reports player activity to UniCloud tracking when Settings.UNICLOUD_TRACK was on at start-up;
 * otherwise Track and OnApplicationPause send nothing. SetCurrentCommandParam records the command
 * and parameter that label later currency reports. It also hooks handlers onto the current
 * player's level, currency, activity coin and honor events. Those handlers turn each nonzero
 * change into an obtain or consume report through Track, which checks the argument count and
 * forwards named key and value pairs. The level kept here is shared by every report that carries
 * role_level.
 */
using System;
public static class UniCloudTools
{
    /// <summary>
    /// The last level reported. The signin track call seeds it, and it changes only when a level
    /// event brings a different value.
    /// </summary>
    private static int s_currentLevel = 0;
    private static string s_currentCommand;
	private static string s_currentParam;

    // 只有 Settings.UNICLOUD_TRACK 開啟時才建立(建立時即連線取得金鑰)並送出追蹤
    private static UniCloudUtils s_utils = Settings.UNICLOUD_TRACK ? UniCloudUtils.GetInstance() : null;

    /// <summary>
    /// The level is read from player data, not from diff, and compared with s_currentLevel, so
    /// repeated events at the same level send one report. For example, after a signin carrying
    /// level "7", an event that leaves the player at 8 sends role_levelup with "8".
    /// </summary>
    private static void OnLevelChange(int diff)
	{
		if(MainGameRoot.s_playerData != null)
		{
			if(MainGameRoot.s_playerData.Level != s_currentLevel)
			{
				s_currentLevel = MainGameRoot.s_playerData.Level;
                Track(UniCloudType.role_levelup, s_currentLevel.ToString());
			}
		}
	}

	private static void OnCurrencyChanged(long gold, int stone)
	{
		if(MainGameRoot.s_playerData != null)
		{
			if(gold != 0)
			{
                // A change of -300 gold sends consume_coin with amount "300". The item type and
                // item are the stored command and parameter, and these may be null before
                // SetCurrentCommandParam runs, since CheckParams only counts entries.
                Track(gold > 0 ? UniCloudType.obtain_coin : UniCloudType.consume_coin, DB_Goods.GoodsType.General.ToString(), Math.Abs(gold).ToString(), s_currentCommand, s_currentParam);
			}
			if(stone != 0)
			{
                Track(stone > 0 ? UniCloudType.obtain_coin : UniCloudType.consume_coin, DB_Goods.GoodsType.Stone.ToString(), Math.Abs(stone).ToString(), s_currentCommand, s_currentParam);
			}
		}
	}

	private static void OnCoinChanged(ActivityCoinSet.CoinType coinType, int amount)
	{
		if(amount != 0)
		{
            Track(amount > 0 ? UniCloudType.obtain_coin : UniCloudType.consume_coin, DB_Goods.GoodsType.Activity.ToString() + "_" + coinType.ToString(), Math.Abs(amount).ToString(), s_currentCommand, s_currentParam);
		}
	}

	private static void OnHonorChanged(int honor)
	{
		if(honor != 0)
		{
            Track(honor > 0 ? UniCloudType.obtain_coin : UniCloudType.consume_coin, DB_Goods.GoodsType.General.ToString(), Math.Abs(honor).ToString(), s_currentCommand, s_currentParam);
		}
	}

	public static void SetCurrentCommandParam(string command, string param = null)
	{
        s_currentCommand = command;
        s_currentParam = param == null ? string.Empty : param;
		// Each call re-runs ListenEvent, which also attaches the handlers to any player data
		// object that appeared since the last call.
		ListenEvent();
	}

	private static void ListenEvent()
	{
		PlayerData theData = MainGameRoot.s_playerData;
		if(theData != null)
		{
            // Removing each handler before adding it keeps exactly one subscription per event on
            // this player data, however often this runs.
            theData.m_evt_LevelChanged -= OnLevelChange;
            theData.m_evt_LevelChanged += OnLevelChange;
            theData.m_evt_CurrencyChanged -= OnCurrencyChanged;
            theData.m_evt_CurrencyChanged += OnCurrencyChanged;
            theData.ActivityCoinOwned.m_evt_CoinChanged -= OnCoinChanged;
            theData.ActivityCoinOwned.m_evt_CoinChanged += OnCoinChanged;
            theData.m_pvpData.m_evt_HonorChanged -= OnHonorChanged;
            theData.m_pvpData.m_evt_HonorChanged += OnHonorChanged;
		}
	}

	public static void OnApplicationPause(bool pause)
	{
        // Resuming sends signin and pausing sends logout, but only once the utility object exists
        // and reports HasSet.
        if (s_utils == null || !s_utils.HasSet) return;

		if(!pause)
		{
            s_utils.PlayerTrackDispatch(UniCloudType.signin, "signin_time", s_utils.GetTimestamp());
		}
		else
		{
            s_utils.PlayerTrackDispatch(UniCloudType.logout, "logout_time", s_utils.GetTimestamp());
		}
	}

    public static void Track(UniCloudType type, params string[] args)
    {
        if (s_utils == null) return;
        switch (type)
        {
            case UniCloudType.initialize:
                s_utils.PlayerTrackDispatch(UniCloudType.initialize, "init_time", s_utils.GetTimestamp());
                break;
            case UniCloudType.role_create:
                s_utils.PlayerTrackDispatch(UniCloudType.role_create, "role_created_time", s_utils.GetTimestamp());
				break;
            case UniCloudType.signin:
                // With three or more arguments, the first two set the default data before the
                // signin and registration reports. A third argument, when present, is parsed as
                // the current level, and the parse throws if it is not an integer.
                if (CheckParams(args, 3))
				{
					s_utils.SetDefaultData(args[0], args[1]);
					s_utils.PlayerTrackDispatch(UniCloudType.signin, "signin_time", s_utils.GetTimestamp());
					s_utils.PlayerTrackDispatch(UniCloudType.registration, "registration_time", s_utils.GetTimestamp());
                }
                if (args.Length > 2)
                {
                    s_currentLevel = Int32.Parse(args[2]);
                }
				break;
			case UniCloudType.role_levelup:
				if(CheckParams(args, 1))
				{
					s_utils.PlayerTrackDispatch(type, "role_levelup_time", s_utils.GetTimestamp(), "role_level", args[0]);
				}
				break;
			case UniCloudType.obtain_coin:
                if (CheckParams(args, 4))
                {
                    s_utils.PlayerTrackDispatch(UniCloudType.obtain_coin, "coin_type", args[0], "coin_amount", args[1], "item_type", args[2], "item", args[3], "obtain_time", s_utils.GetTimestamp(), "role_level", s_currentLevel.ToString());
                }
                break;
			case UniCloudType.consume_coin:
				if(CheckParams(args, 4))
				{
                    s_utils.PlayerTrackDispatch(UniCloudType.consume_coin, "coin_type", args[0], "coin_amount", args[1], "item_type", args[2], "item", args[3], "consume_time", s_utils.GetTimestamp(), "role_level", s_currentLevel.ToString());
				}
				break;
			case UniCloudType.purchase_coin:
				if(CheckParams(args, 6))
				{
					s_utils.PlayerTrackDispatch(UniCloudType.purchase_coin, "order_num", args[0], "item", args[1], "money", args[2], "coin", args[3], "provide", args[4], "currency", args[5], "charge_time", s_utils.GetTimestamp(), "role_level", s_currentLevel.ToString());
				}
				break;
			case UniCloudType.partner_create:
				if(CheckParams(args, 1))
				{
				}
				break;
			case UniCloudType.get_equipment:
				if(CheckParams(args, 2))
				{
				}
				break;
			case UniCloudType.equipment_advanced:
				if(CheckParams(args, 2))
				{
				}
				break;
			case UniCloudType.equipment_strengthen:
				if(CheckParams(args, 2))
				{
				}
				break;
        }
    }

    private static bool CheckParams(string[] args, int leng)
    {
        // A null array counts as too short, so such calls send nothing.
        if (args != null && args.Length >= leng)
        {
            return true;
        }
        return false;
    }
}
