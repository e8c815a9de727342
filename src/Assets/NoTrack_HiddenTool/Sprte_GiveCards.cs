/*
 * A set of debug actions, each of which asks the server to grant something to the current player
 * (MainGameRoot.s_playerGuid). Only when that server call returns true does the action apply the
 * same change to the local MainGameRoot.s_playerData, so the client stays in step without a
 * reload. Card and jewelry picks come from a fresh System.Random whose values are passed as seeds
 * to the DB lookups. OnFullCards runs several grants in a row behind a capacity check and ends by
 * restarting the application.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sprte_GiveCards : MonoBehaviour
{
    public void OnGiveCards()
    {
        // Rolls ten card IDs and drops any of 10000 or more, so the deck can end up with fewer
        // than ten entries. All accepted IDs go to the server in one GiveCards call.
        DeckData deck = new DeckData();
        System.Random rnd = new System.Random();

        for(int i = 0; i < 10; i++)
        {
            // rnd.Next() returns a non-negative int, which is used only as a seed for
            // DB_Card.GetCardIDBySeed.
            int id = DB_Card.GetCardIDBySeed(rnd.Next());
            if (id < 10000)
            {
                deck.AddID(id);
            }            
        }

        if(ServerFactory.GetServer().GiveCards(MainGameRoot.s_playerGuid, deck))
        {
            MainGameRoot.s_playerData.AddCardByDeck(deck);
        }
    }

    public void OnGiveMoney()
    {
        // The same constant, 50000, is sent to the server and added locally, so the two amounts
        // must be changed together.
        if (ServerFactory.GetServer().GiveMoney(MainGameRoot.s_playerGuid, 50000))
        {
            MainGameRoot.s_playerData.Money += 50000;
        }
    }

    public void OnGiveStone()
    {
        if(ServerFactory.GetServer().GiveStone(MainGameRoot.s_playerGuid, 50))
        {
            MainGameRoot.s_playerData.Diamond += 50;
        }
    }

    public void OnGiveExp()
    {   
        // LevelUpExp is read once before the call. The server grant and AddExp therefore use the
        // same value, even if AddExp changes the level.
        int expGained = MainGameRoot.s_playerData.LevelUpExp;
        if (ServerFactory.GetServer().GiveExp(MainGameRoot.s_playerGuid, expGained))
        {
            MainGameRoot.s_playerData.AddExp(expGained);
        }
    }

    public void OnGivePassive()
    {
        System.Random rnd = new System.Random();
       
        JewelryField jf = DB_Jewelry.GetFieldBySeed(rnd.Next());
        short jId = jf.m_id; 
        // Levelable jewelry gets rnd.Next() % 10 + 1, which is in the range 1..10. For example,
        // Next() = 1234 gives 4 + 1 = 5. Non-levelable jewelry always gets 1.
        short qty = jf.m_levelable ? (short)(rnd.Next() % 10 + 1) : (short)1;

        if (ServerFactory.GetServer().GiveJewelry(MainGameRoot.s_playerGuid, jId, qty))
        {
            MainGameRoot.s_playerData.JewelryCollection.AddJewelry(jId, qty);
        }
    }

    public void OnResetDaily()
    {
        if (ServerFactory.GetServer().ResetDaily(MainGameRoot.s_playerGuid))
        {
            // The completed-stage map is cleared first, then m_dayBegin moves to the next day
            // after the current UTC time.
            MainGameRoot.s_playerData.DailyStageCompleteMap.Clear();
            MainGameRoot.s_playerData.m_dayBegin = TimeUtility.FindNextDay(System.DateTime.UtcNow);
        }
    }

    public void OnNewSeason()
    {
        if (ServerFactory.GetServer().BeginNewSeason(MainGameRoot.s_playerGuid))
        {
            MainGameRoot.s_playerData.m_pvpData.CloseSeasonAndSettle();
            // The season close time becomes the next Settings.SEASON_REFRESH_DAY weekday after the
            // current UTC time, after the local PvP data is settled.
            MainGameRoot.s_playerData.m_seasonCloseTime = TimeUtility.FindNextDayOfWeek(System.DateTime.UtcNow, Settings.SEASON_REFRESH_DAY);
        }
    }

    public void OnGiveHonor()
    {
        if(ServerFactory.GetServer().GiveHonor(MainGameRoot.s_playerGuid, 100))
        {
            MainGameRoot.s_playerData.m_pvpData.Honor += 100;
        }
    }

    public void OnResetExchangeCooldown()
    {
        if(ServerFactory.GetServer().ResetExchangeCooldown(MainGameRoot.s_playerGuid))
        {
            MainGameRoot.s_playerData.SocialData.ResetExchangeCooldown();
        }
    }

    public void OnUnlockLevel()
    {
        if(ServerFactory.GetServer().UnlockLevel(MainGameRoot.s_playerGuid))
        {
            PlayerData data = MainGameRoot.s_playerData;
            // Only stages not yet completed are passed to CompleteStage, so already finished
            // stages are left as they are.
            foreach (var pair in DB_Level.s_stageDataMap)
            {
                if (!data.GetStageCompleted(pair.Key))
                {
                    data.CompleteStage(pair.Value);
                }
            }
        }
    }

    public void OnFullCards()
    {
        DeckData deck = new DeckData();

        // Everything below runs only when the jewelry count is more than 50 under JewelryLimit.
        // For example, a limit of 300 needs a count under 250.
        if (MainGameRoot.s_playerData.JewelryCollection.m_count < MainGameRoot.s_playerData.JewelryLimit - 50)
        {
            foreach (PropertyField pf in DB_Card.GetCardList())
            {
                if (pf.m_id < 10000) //For not adding monsters.
                    deck.AddID(pf.m_id, 6);
            }
            if (ServerFactory.GetServer().GiveCards(MainGameRoot.s_playerGuid, deck))
            {
                MainGameRoot.s_playerData.AddCardByDeck(deck);
            }

            foreach (KeyValuePair<short, JewelryField> pair in DB_Jewelry.JewelryMap)
            {
                JewelryField jf = pair.Value;
                // Only non-upgradeable jewelry is granted. Levelable items come in 10s, others in
                // 1s. The slot sets how many separate grants are made: bracer 2, necklace 1, ring
                // 4, any other slot 0, which skips it. For example, a levelable ring gives four
                // GiveJewelry calls of 10 each.
                if (!jf.m_upgradeable)
                {
                    short jId = jf.m_id;
                    short qty = jf.m_levelable ? (short)10 : (short)1;
                    int mult = 0;
                    if (jf.m_equipSlot == PassiveSlot.PS_Bracer)
                    {
                        mult = 2;
                    }
                    else if (jf.m_equipSlot == PassiveSlot.PS_Necklace)
                    {
                        mult = 1;
                    }
                    else if (jf.m_equipSlot == PassiveSlot.PS_Ring)
                    {
                        mult = 4;
                    }

                    for (int i = 0; i < mult; i++)
                    {
                        // Each grant is checked on its own, so a failure skips only that one local
                        // AddJewelry.
                        if (ServerFactory.GetServer().GiveJewelry(MainGameRoot.s_playerGuid, jId, qty))
                        {
                            MainGameRoot.s_playerData.JewelryCollection.AddJewelry(jId, qty);
                        }
                    }
                }
            }

            // Characters are not patched into local data; a successful unlock restarts the
            // application instead.
            if (ServerFactory.GetServer().UnlockAllCharacter(MainGameRoot.s_playerGuid))
            {
                MainGameRoot.RestartApplication();
            }
        }
    }
}
