/*
 * Validates player requests against the static tables (characters, stages, jewelry, cards, curves,
 * bags) and, once a request passes, applies it directly to the PlayerData objects passed in. The
 * class keeps no state of its own: each method reads and mutates its arguments, and most return
 * false, -1 or null to reject. Operations that span two players (friends, card exchange, battles)
 * change both records. Items for other players, and most refunds, are delivered as Mail
 * attachments that GetAttachment later redeems. RegisterBattle builds the battle's GameData and
 * deducts energy; CommitBattleResult pays out only when its checkData equals the submitted
 * gameData.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataExaminer {
	/// <summary>
	/// Returns null when initCharacterID has no CharacterField. Otherwise the new player gets the
	/// initial deck both as owned cards and as the current character's equipped deck.
	/// </summary>
	public PlayerData RequestNewPlayerData (short initCharacterID, string initNickname, uint nextID, bool clone) {
		CharacterField cf = DB_Character.GetCharacterFieldByID (initCharacterID);
		
		if (cf != null) {
			PlayerData newPlayerData = new PlayerData (nextID, initCharacterID, initNickname);
			// Give initDeck
			newPlayerData.AddCardByDeck (cf.m_initDeck);
			
			// Let user equip initDeck
			newPlayerData.CurrentCharacter.Deck = cf.m_initDeck.Clone ();
			
			// Recompute Card In deck !!
			newPlayerData.RecomputeCardInDecks ();
			
			// With clone set, the caller receives Clone() of the new record instead of the
			// instance built here.
			return clone ? newPlayerData.Clone () : newPlayerData;
		}
		
		return null;
	}
	
	/// <summary>
	/// Finds the first slot descriptor with the CST_PLAYER bit set. For example, descriptors
	/// [CST_FIX, CST_PLAYER, CST_PLAYER] give m_playerSlot = 1. Returns null for an unknown stage
	/// or a stage with no player slot.
	/// </summary>
	public StagePreparationData RequestStagePreparationData(int stageID) {
		if (DB_Level.s_stageDataMap.ContainsKey(stageID)) {
			StageData sd = DB_Level.s_stageDataMap[stageID];
			for (int i = 0, count = sd.m_slotDescriptors.Count; i < count; ++i) {
				if ((sd.m_slotDescriptors[i] & CasterSlotType.CST_PLAYER) != 0) {
					return new StagePreparationData() { m_playerSlot = i };
				}
			}
		}
		return null;
	}
	
	
	
	/// <summary>
	/// The client-supplied cost must equal the table's m_unlockCost_1 exactly, so it only confirms
	/// what the client showed. It must also be affordable, and the character must not be owned yet
	/// (GetCharacterIDData returns null).
	/// </summary>
	public bool UnlockCharacterID (PlayerData playerData, short charID, Currency cost) {
		if (playerData != null) {
			Currency reqCost = DB_Character.GetCharacterFieldByID (charID).m_unlockCost_1;
			
			if (reqCost.EqualTo (cost)
				&& cost.LessOrEqualThan (playerData.CurrencyOwned)
				&& playerData.GetCharacterIDData (charID) == null) {
				
				playerData.UnlockCharacterIDBySpend (charID, cost);
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// The character's per-slot unlock cost must match and be affordable. The character must
	/// already be owned, and slots unlock strictly in sequence.
	/// </summary>
	public bool UnlockCharacterSlot (PlayerData playerData, short charID, short slot, Currency cost) {
		if (playerData != null) {
			Currency reqCost = DB_Character.GetCharacterFieldByID (charID).GetUnlockCost (slot);
			if (reqCost.EqualTo (cost)
				&& cost.LessOrEqualThan (playerData.CurrencyOwned)) {
				
				// check pre-requirement of lvl
				CharacterIDData charIDData = playerData.GetCharacterIDData(charID);
				// Only the slot right after the highest unlocked one is accepted: with 2 slots
				// unlocked, only slot 3 passes and slots 4 or 5 are refused.
				if (charIDData != null && slot == charIDData.GetUnlockedSlot() + 1) {
					playerData.UnlockCharacterSlotBySpend (charID, slot, cost);
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// The requested character slot must be unlocked. The switch is also refused while the current
	/// character's deck has m_invalidDeck set.
	/// </summary>
	public bool SetCurrentCharacterByIDSlot (PlayerData playerData, short charID, short slot) {
		if (playerData != null 
			    && playerData.GetUnlockedCharacterData (charID, slot) != null){
			if (!playerData.CurrentCharacter.m_invalidDeck) {
				playerData.SetCurrentCharacterByIDSlot (charID, slot);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// The nickname is passed through without length or content checks here; only a null player is
	/// rejected.
	/// </summary>
	public bool ChangeNickname (PlayerData playerData, string nickname) {
		if (playerData != null) {
			playerData.ChangeNickname (nickname);
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The cost is derived from the level of the current character's ID data through
	/// DB_Curve.GetResetCost. The request is accepted only if the client's number matches it and
	/// Money covers it. Money is deducted before ResetAll.
	/// </summary>
	public bool ResetCharacter (PlayerData playerData, int cost) {
		if (playerData != null) {
			CharacterData charData = playerData.CurrentCharacter;
			CharacterIDData charIDData = playerData.GetCharacterIDData (charData.ID);
			
			if (DB_Curve.GetResetCost (charIDData.Level) == cost
				&& playerData.Money >= cost) {
				
				playerData.Money -= cost;
				playerData.CurrentCharacter.ResetAll ();
				
				return true;
			}
		}
		
		
		return false;
	}
	
	
	public bool AddAttribute (PlayerData playerData, CharacterAttribute attribute) {
		return false;
	}
	
	
	/// <summary>
	/// PlayerData.CommitDeck decides whether the deck is accepted.
	/// </summary>
	public bool CommitDeck (PlayerData playerData, DeckData deckData) {
		if (playerData != null) {
			if (playerData.CommitDeck (deckData)) {
				// Refreshes m_invalidDeck after a deck change. That flag gates
				// SetCurrentCharacterByIDSlot and hides characters from the friend, friend-request
				// and stranger lists.
				playerData.CurrentCharacter.UpdateDeckValid();
				return true;
			}
		}
		
		return false;
	}
	
	public bool CommitEquippedJewelry (PlayerData playerData, JewelryListData jewelryListData) {
		if (playerData != null) {
			if (playerData.CommitEquippedJewelry (jewelryListData)) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Repairs equipment that refers to more jewelry than the collection holds, trimming each
	/// slot's equipped list to the collection's count per key. Example: a slot equips key K twice
	/// while the collection has one K, so diff = 1 and one K is removed from that slot. Each slot
	/// is compared against the whole collection on its own.
	/// </summary>
	private void FixEquippedJewelry (PlayerData playerData) {
		JewelryData collection = playerData.JewelryCollection;
		
		foreach (KeyValuePair<short, CharacterIDData> pair in playerData.CharacterIDData) {
			// GetUnlockedSlot gives a count, and slot data is addressed from 1, so loop index 0
			// reads slot 1.
			for (short slot = 0, count = pair.Value.GetUnlockedSlot (); slot < count; ++slot) {
				short realSlot = (short)(slot+1);
				JewelryListData jewelrySetting = pair.Value.GetSlotData (realSlot).EquippedJewelry;
				
				JewelryData jewelry = jewelrySetting.ToJewelryData ();
				
				// Works on a count map made by ToJewelryData while removing from jewelrySetting
				// itself, so the map being enumerated is not modified.
				foreach (KeyValuePair<int, int> jewelryCount in jewelry.m_jewelryMap) {
					int diff = jewelryCount.Value - collection.GetCount (jewelryCount.Key);
					
					if (diff > 0) {
						for (int j = 0; j < diff; ++j) {
							jewelrySetting.RemoveJewelry (jewelryCount.Key);
						}
					}
				}
			}
		}
		
		// The PvP equipped jewelry is cleared to 0 when the collection no longer has that key at
		// all.
		if (!collection.m_jewelryMap.ContainsKey (playerData.m_pvpData.EquippedJewelry)) {
			playerData.m_pvpData.EquippedJewelry = 0;
		}
	}
	
	/// <summary>
	/// Merges 1 to 4 consumed jewels into a base jewel. Returns the new key, or -1 on any
	/// rejection. All checks and rolls run before the first mutation, so a -1 from those steps
	/// leaves the collection untouched. The rng is read twice in fixed order: first for the
	/// experience factor, then for the level roll.
	/// </summary>
	public int CombineJewelry (PlayerData playerData, int baseJewelryKey, int index, List<int> consumedKey, System.Random rng) {
		if (playerData != null) {
			// Accepts between one and four consumed keys.
			if (consumedKey.Count > 0 && consumedKey.Count < 5) {
				JewelryData collection = playerData.JewelryCollection;
				
				if (!collection.m_jewelryMap.ContainsKey (baseJewelryKey)) {
					return -1;
				}
				
				// index picks one copy of the base key and is handed to UpdateEquipment. With a
				// count of 2, only index 0 or 1 is valid.
				if (index < 0 || collection.m_jewelryMap[baseJewelryKey] <= index) {
					return -1;
				}
				
				
				JewelryData equipped = playerData.GetEquippedJewelry ();
				
				// Equipment that is not a subset of the collection is repaired by
				// FixEquippedJewelry. The request is still rejected, so the client has to resubmit
				// against the repaired state.
				if (!equipped.IsSubsetOf (collection)) {
					FixEquippedJewelry (playerData);
					return -1;
				}
				
				// Only unequipped copies may be consumed: the check runs against the collection
				// minus equipped jewelry, worked on a clone.
				JewelryData available = collection.Clone ();
				available.Substract (equipped);
				
				if (!available.IsContain (consumedKey)) {
					return -1;
				}
				
				
				// Count EXP
				short id = JewelryData.GetIDFromKey (baseJewelryKey);
				
				if (!DB_Jewelry.JewelryMap.ContainsKey (id)) {
					return -1;
				}
				
				JewelryField jf = DB_Jewelry.JewelryMap[id];
				
				// Current           EXP
				short level = JewelryData.GetLevelFromKey (baseJewelryKey);
				
				// Example: two consumed jewels each worth base exp 100 with m_expMul 1, one
				// sharing an element bit with the base, give 200 + 100 = 300. A roll of 0.25 gives
				// a factor of 0.75, and a base m_expMul of 1.5 turns that into 300 * 0.75 / 1.5 =
				// 150. That 150 is added to the exp of the base's current level before the level
				// lookup.
				float gainExp = 0.0f;
				
				// One unknown ID or one jewel the base cannot consume rejects the whole merge.
				foreach (int key in consumedKey) {
					short consumedID = JewelryData.GetIDFromKey (key);
					if (!DB_Jewelry.JewelryMap.ContainsKey (consumedID)) {
						return -1;
					}
					
					JewelryField consumedJF = DB_Jewelry.JewelryMap[consumedID];
					
					if (jf.CanConsume (consumedJF)) {
						short consumedLevel = JewelryData.GetLevelFromKey (key);
						short consumedStar = consumedJF.m_star;
						
						// Any shared element bit between base and consumed jewel doubles that
						// jewel's contribution.
						float multiplicativeByElement = ((jf.m_element & consumedJF.m_element) != CardElement.CE_None) ? 2.0f : 1.0f;
						
						gainExp += DB_Curve.GetBaseJewelryExp (consumedLevel, consumedStar) * consumedJF.m_expMul * multiplicativeByElement;
					}
					else {
						return -1;
					}
				}
				
				// compute Combine ability
				gainExp *= (float)(rng.NextDouble() + 0.5) / jf.m_expMul;
				
				// compute New Level from total exp
				float newExp = DB_Curve.GetBaseJewelryExp (level, jf.m_star) + gainExp;
		
				// no max exp limit
				short newLevel = DB_Curve.GetLevelFromExp (jf.m_star, newExp, (float)rng.NextDouble());
				
				// The result keeps the base's id with the rolled level. The key is rebuilt and its
				// id checked against the table again before anything changes.
				int newKey = JewelryData.GetKeyFromIDLevel (id, newLevel);
		
				if (!DB_Jewelry.JewelryMap.ContainsKey (JewelryData.GetIDFromKey (newKey))) {
					return -1;
				}
		
				// update Equipment above if base Jewelry is equipped in it
				playerData.UpdateEquipment (baseJewelryKey, index, newKey);
				
				// Combine OK
				collection.RemoveJewelry (baseJewelryKey);
				
				// Each consumed key is removed once per appearance, so a key listed twice costs
				// two copies.
				foreach (int key in consumedKey) {
					collection.RemoveJewelry (key);
				}
				
				collection.AddJewelry (newKey);
				
				return newKey;
			}
		}
		
		return -1;
	}
	
	// only for SS Jewelry
	public bool UpgradeJewelry (PlayerData playerData, int baseJewelryKey, int index) {
		// Needs no randomness: the base becomes jf.m_upgradeID at level 1. Each id in
		// m_upgradeItem is spent once as a level-1 jewel. Returns only success, because the new
		// key always follows from m_upgradeID and level 1.
		if (playerData != null) {
			JewelryData collection = playerData.JewelryCollection;
				
			if (!collection.m_jewelryMap.ContainsKey (baseJewelryKey)) {
				return false;
			}
			
			// The same copy-index rule as CombineJewelry: index must be below the number of copies
			// of the base key.
			if (index < 0 || collection.m_jewelryMap[baseJewelryKey] <= index) {
				return false;
			}
			
			// Count EXP
			short id = JewelryData.GetIDFromKey (baseJewelryKey);
			
			if (!DB_Jewelry.JewelryMap.ContainsKey (id)) {
				return false;
			}
			
			JewelryField jf = DB_Jewelry.JewelryMap[id];
			
			// Current           EXP
			short level = JewelryData.GetLevelFromKey (baseJewelryKey);
			
			// Builds the requirement as a JewelryData so it can be tested with IsSubsetOf. An id
			// listed twice in m_upgradeItem needs two copies.
			JewelryData consumed = new JewelryData ();
			
			foreach (short consumedID in jf.m_upgradeItem) {
				consumed.AddJewelry (consumedID, (short)1);
			}
			
			JewelryData equipped = playerData.GetEquippedJewelry ();
			
			// Equipment that exceeds the collection is repaired and the request refused, the same
			// as in CombineJewelry.
			if (!equipped.IsSubsetOf (collection)) {
				FixEquippedJewelry (playerData);
				return false;
			}
			
			JewelryData available = collection.Clone ();
			available.Substract (equipped);
			
			// Required items must be free copies: collection minus equipped.
			if (!consumed.IsSubsetOf (available)) {
				return false;
			}
			
			
			// 得到 destination 的那一把武器
			short newId = jf.m_upgradeID;
			short newLevel = 1;
			int newKey = JewelryData.GetKeyFromIDLevel (newId, newLevel);
		
			// The target jewel must exist in the table before equipment or collection is changed.
			if (!DB_Jewelry.JewelryMap.ContainsKey (newId)) {
				return false;
			}
			
			// update Equipment above if base Jewelry is equipped in it
			playerData.UpdateEquipment (baseJewelryKey, index, newKey);
			
			// Combine OK
			collection.RemoveJewelry (baseJewelryKey);
			// Required items are removed in one Substract call. The base copy is removed on its
			// own first.
			collection.Substract (consumed);
			collection.AddJewelry (newKey);
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Only an unequipped copy can be deleted. Example: 2 copies owned and both equipped leaves 0
	/// available, so the call returns false.
	/// </summary>
	public bool DeleteJewelry (PlayerData playerData, int key) {
		if (playerData != null) {
			JewelryData equipped = playerData.GetEquippedJewelry ();
			
			JewelryData available = playerData.JewelryCollection.Clone ();
			available.Substract (equipped);
			
			if (available.HasJewelry (key)) {
				playerData.JewelryCollection.RemoveJewelry (key);
				
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Talents can only be raised, never refunded: the new TalentData must be at least the current
	/// one. Its total points must fit the character ID's total. Example: total 20 and a request
	/// spending 14 leave RemainPoints = 6.
	/// </summary>
	public bool SetTalent (PlayerData playerData, TalentData talentData) {
		if (playerData != null && talentData != null) {
			CharacterData charData = playerData.CurrentCharacter;
			TalentData curTalent = charData.Talent;
			
			if (talentData.GreaterOrEqualThan (curTalent)) {
				int totalPoints = playerData.GetCharacterIDData (charData.ID).GetTotalTalentPoints ();
				int ownPoints = talentData.GetTotalPoints ();
				
				if (ownPoints <= totalPoints) {
					charData.Talent.CloneFrom (talentData);
					charData.RemainPoints = totalPoints - ownPoints;
					
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Only cards outside decks can be sold: the request must be a subset of the collection minus
	/// CardInDecks. outPrice is written only on success. The price comes from
	/// Functions.GetSellPrice over the whole request.
	/// </summary>
	public bool SellCards (PlayerData playerData, DeckData cards, ref int outPrice) {
		if (playerData != null && cards != null) {
			DeckData available = playerData.CardCollection.Clone ();
			available.Substract (playerData.CardInDecks);
			
			if (cards.IsSubsetOf (available)) {
				playerData.CardCollection.Substract (cards);
				
				int price = Functions.GetSellPrice (cards);
				outPrice = price;
				
				playerData.Money += price;
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Sends a request, or completes a friendship at once when the target has already asked this
	/// player. Refused when this player's list is full, the two are already friends on either side,
	/// a request is already pending, or the ids match. The target's friend limit is not checked
	/// here.
	/// </summary>
	public bool AddFriendRequest (PlayerData playerData, PlayerData friendData) {
		if (playerData != null && friendData != null) {
			uint selfID = playerData.PlayerID;
			uint friendID = friendData.PlayerID;
		
			if (playerData.FriendList.Count < playerData.FriendLimit
			    && !playerData.FriendList.Contains (friendID)
			    && !friendData.FriendList.Contains (selfID)
			    && !friendData.FriendRequestList.Contains (selfID)
			    && selfID != friendID) {
				// check friend request list
				if (playerData.FriendRequestList.Contains (friendID)) {
					playerData.AddFriend (friendID);
					friendData.AddFriend (selfID);
					playerData.RemoveFriendRequestList (friendID);
				}
				else
					friendData.FriendRequestList.Add (selfID);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// checkSave tells the caller that data changed. It is true both on success and when a stale
	/// request is only discarded. Only this player's friend limit is checked.
	/// </summary>
	public bool AcceptFriendRequest (PlayerData playerData, PlayerData friendData, out bool checkSave) {
		checkSave = false;
		if (playerData != null && friendData != null) {
			uint selfID = playerData.PlayerID;
			uint friendID = friendData.PlayerID;
			
			if (playerData.FriendList.Count < playerData.FriendLimit
			    && playerData.FriendRequestList.Contains (friendID)) {
				// not in my friend list
				if (!playerData.FriendList.Contains (friendID) && selfID != friendID) {
					playerData.AddFriend (friendID);
					friendData.AddFriend (playerData.PlayerID);
					playerData.RemoveFriendRequestList (friendID);
					checkSave = true;
					return true;
				} else {
					playerData.RemoveFriendRequestList (friendID);
					checkSave = true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Succeeds only if removal from this player's own list succeeds. The other side's removal is
	/// done without checking its result.
	/// </summary>
	public bool RemoveFriend (PlayerData playerData, PlayerData friendData) {
		if (playerData != null && friendData != null 
		        && playerData.RemoveFriend (friendData.PlayerID)) {
			friendData.RemoveFriend (playerData.PlayerID);
			
			return true;
		}
		return false;
	}
	
	public bool RemoveRequest (PlayerData playerData, uint friendID) {
		
		if (playerData != null && playerData.RemoveFriendRequestList (friendID)) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Costs exactly one diamond per call and adds the DB_Curve-defined amount of friend slots.
	/// </summary>
	public bool AddFriendLimit (PlayerData playerData) {
		if (playerData != null && playerData.Diamond > 0) {
			playerData.Diamond -= 1;
			playerData.AddFriendLimit (DB_Curve.GetFriendLimitSpacePerDiamond ());
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Friends missing from playerDatabaseByID and friends whose used character has an invalid deck
	/// are left out without error. Character and PvP data are added via Clone() rather than the
	/// stored instances.
	/// </summary>
	public List<CharacterPackData> RequestFriendData (PlayerData playerData, Dictionary<uint, PlayerData> playerDatabaseByID) {
		if (playerData != null) {
			List<CharacterPackData> result = new List<CharacterPackData>();
			
			foreach (uint uid in playerData.FriendList) {
				if (playerDatabaseByID.ContainsKey (uid)) {
					PlayerData fd = playerDatabaseByID[uid];
					CharacterData friendUsedCharacter;
					CharacterPackData.CharacterType type;
					fd.GetFriendUsedData (out friendUsedCharacter, out type);
				
					if (!friendUsedCharacter.m_invalidDeck)
						result.Add (new CharacterPackData () {
							m_characterData = friendUsedCharacter.Clone (),
							m_playerID = uid,
							m_type = type,
							m_level = fd.GetCharacterIDData (friendUsedCharacter.ID).Level,
							m_pvpData = fd.m_pvpData.Clone (),
							m_lastTimeRegen = fd.LastTimeRegen
						});
				}
			}
			
			return result;
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns a new list, so the caller can change it without touching FriendList.
	/// </summary>
	public List<uint> RequestFriendList (PlayerData playerData) {
		if (playerData != null) {
			return new List<uint> (playerData.FriendList);
		}
		return null;
	}
	
	/// <summary>
	/// Built the same way as RequestFriendData, but from the players who sent this player a
	/// request.
	/// </summary>
	public List<CharacterPackData> RequestFriendRequestData (PlayerData playerData, Dictionary<uint, PlayerData> playerDatabaseByID) {
		if (playerData != null) {
			List<CharacterPackData> result = new List<CharacterPackData>();
			
			foreach (uint uid in playerData.FriendRequestList) {
				if (playerDatabaseByID.ContainsKey (uid)) {
					PlayerData fd = playerDatabaseByID[uid];
					CharacterData friendUsedCharacter;
					CharacterPackData.CharacterType type;
					fd.GetFriendUsedData (out friendUsedCharacter, out type);
				
					if (!friendUsedCharacter.m_invalidDeck)
						result.Add (new CharacterPackData () {
							m_characterData = friendUsedCharacter.Clone (),
							m_playerID = uid,
							m_type = type,
							m_level = fd.GetCharacterIDData (friendUsedCharacter.ID).Level,
							m_pvpData = fd.m_pvpData.Clone (),
							m_lastTimeRegen = fd.LastTimeRegen
						});
				}
			}
			
			return result;
		}
		
		return null;
	}
	
	public List<uint> RequestFriendRequestList (PlayerData playerData) {
		if (playerData != null) {
			return new List<uint> (playerData.FriendRequestList);
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns up to amount non-friend players, nearest in player level first. Self is skipped by
	/// Guid. Players whose used character has an invalid deck are skipped and do not count toward
	/// amount. A null player or amount 0 gives an empty list, not null.
	/// </summary>
	public List<CharacterPackData> RequestStrangerData (PlayerData playerData, Dictionary<uint, PlayerData> playerDatabaseByID, uint amount) {
		List<CharacterPackData> result = new List<CharacterPackData>();
		
		if (playerData != null && amount != 0) {
			int level = playerData.Level;
			
			CharacterData friendUsedCharacter;
			CharacterPackData.CharacterType type;
			
			List<PlayerData> arrangedDatabase = new List<PlayerData>(playerDatabaseByID.Values);
			// Sorts by absolute level distance. Example: at level 20, players at 18, 25 and 21
			// order as 21 (1), 18 (2), 25 (5). List.Sort is not stable, so equal distances can
			// come out in any order.
			arrangedDatabase.Sort (delegate (PlayerData x, PlayerData y) {
				return Utils.Abs (x.Level - level).CompareTo (Utils.Abs (y.Level - level));
			});
			
			foreach (PlayerData pd in arrangedDatabase) {
				if (pd.PlayerGuid != playerData.PlayerGuid
					&& !playerData.FriendList.Contains(pd.PlayerID)
					) {
						
						pd.GetFriendUsedData (out friendUsedCharacter, out type);
					
						if (!friendUsedCharacter.m_invalidDeck) {
							result.Add (new CharacterPackData () {
								m_characterData = friendUsedCharacter.Clone (),
								m_playerID = pd.PlayerID,
								m_type = type,
								m_level = pd.GetCharacterIDData (friendUsedCharacter.ID).Level,
								m_pvpData = pd.m_pvpData.Clone (),
								m_lastTimeRegen = pd.LastTimeRegen
							});
						
							// amount only counts players actually added, so skipped entries do not
							// shrink the result.
							--amount;
							if (amount == 0) {
								break;
							}
						}
					
				}
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// outAttachment is set even when the claim fails, as long as the index is in range. An
	/// m_limitTime of Zero means the mail never expires. Otherwise it must still be before receive
	/// date plus limit. The attachment is nulled after ReceiveItem, so a second claim returns
	/// false.
	/// </summary>
	public bool GetAttachment (PlayerData playerData, int mailIndex, ref Attachment outAttachment) {
		if (playerData != null && playerData.MailList.Count > mailIndex) {
			Mail mail = playerData.MailList[mailIndex];
			
			outAttachment = mail.m_attachment;
			
			if (mail.m_attachment != null
					&& (mail.m_limitTime == System.TimeSpan.Zero || mail.m_reveiveDate + mail.m_limitTime > System.DateTime.UtcNow)) {
				playerData.ReceiveItem (mail.m_attachment);
				mail.m_attachment = null;
				return true;
			}
		}
		return false;
	}
	
	public bool DeleteMail (PlayerData playerData, int mailIndex) {
		if (playerData != null && playerData.MailList.Count > mailIndex) {
			playerData.MailList.RemoveAt (mailIndex);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Mails whose limit has passed are gathered first and removed afterwards, because MailList
	/// cannot change while it is enumerated. removed tells the caller whether anything was dropped.
	/// A Zero limit never expires, matching GetAttachment.
	/// </summary>
	public List<Mail> RequestMail (PlayerData playerData, ref bool removed) {
		if (playerData != null) {
			List<Mail> removedList = new List<Mail> ();
			System.DateTime utcNow = System.DateTime.UtcNow;
			
			foreach (Mail mail in playerData.MailList) {
				if (mail.m_limitTime > System.TimeSpan.Zero && mail.m_reveiveDate + mail.m_limitTime <= utcNow) {
					removedList.Add (mail);
				}
			}
			
			if (removedList.Count > 0) {
				foreach (Mail mail in removedList) {
					playerData.MailList.Remove (mail);
				}
				removed = true;
			}
			else {
				removed = false;
			}
			
			// The caller gets a new list holding the surviving mails.
			return new List<Mail> (playerData.MailList);
		}
		
		removed = false;
		
		return null;
	}
	
	/// <summary>
	/// Refresh runs before selling state is checked. Only cards whose property field has a positive
	/// m_probability can be listed; SocialData.SetSelling decides the rest.
	/// </summary>
	public bool SetSellingCard (PlayerData playerData, int cardID) {
		if (playerData != null) {
			playerData.SocialData.Refresh ();
			PropertyField pf = DB_Card.GetPropertyFieldByID (cardID);
			if (pf != null && pf.m_probability > 0) {
				return playerData.SocialData.SetSelling (playerData, cardID);
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// Cancels this player's listing. The listed card returns to the seller by mail. Each offerer
	/// who still holds a buying offer is refunded through two mails: their offered card and an
	/// exchange-cost amount of money.
	/// </summary>
	public bool CancelSellingCard (PlayerData playerData, Dictionary<uint, PlayerData> playerDatabaseByID) {
		if (playerData != null && playerData.SocialData.m_sellingInfo != null ) {
			playerData.SocialData.Refresh ();
			List<PlayerData> modifiedPlayerData = new List<PlayerData>();
			
			// Offerers are resolved before CancelSelling is called, and offerers missing from the
			// database are skipped.
			foreach (SocialData.OfferPack offer in playerData.SocialData.m_sellingInfo.m_offerList) {
				if (playerDatabaseByID.ContainsKey (offer.m_offerer)) {
					PlayerData offererData = playerDatabaseByID[offer.m_offerer];
					modifiedPlayerData.Add (offererData);
				}
			}
			
			int returnCard = playerData.SocialData.CancelSelling ();
			PropertyField pf = DB_Card.GetPropertyFieldByID (returnCard);
			
			// A non-positive card from CancelSelling means nothing was listed. The call then
			// returns false and sends no mails.
			if (returnCard > 0) {
				// mail to self
				playerData.MailList.Add (new Mail () {
					m_title = ServerString.GetLocalizationString (ServerString.Content.EXCHANGE_FAILED_TITLE, playerData.PlatformInfo.m_language),
					m_info = ServerString.GetLocalizationString (ServerString.Content.EXCHANGE_FAILED_SELL, playerData.PlatformInfo.m_language),
					m_reveiveDate = System.DateTime.UtcNow,
					m_limitTime = Settings.MAIL_DEFAULT_KEEP_TIME,
					m_attachment = new Attachment () {
						m_type = ItemType.Card,
						m_param = returnCard
					}
				});
				
				// The money refund is sized from the rarity of the seller's returned card, not
				// from each offerer's card.
				int returnMoney = DB_Curve.GetExchangeCost (pf.m_rarity);
				
				// mail modifiedPlayerData
				foreach (PlayerData pd in modifiedPlayerData) {
					// Only offerers whose buying offer is still positive get refunds. Their
					// refunded card is whatever CancelBuying returns for them.
					if (pd.SocialData.m_buyingInfo != null && pd.SocialData.m_buyingInfo.m_buyingOffer > 0) {
						int refundCardTID = pd.SocialData.CancelBuying ();
						
						if (refundCardTID > 0) {
							// ToSomeone
							pd.MailList.Add (new Mail () {
								m_title = ServerString.GetLocalizationString (ServerString.Content.EXCHANGE_FAILED_TITLE, pd.PlatformInfo.m_language),
								m_info = ServerString.GetLocalizationString (ServerString.Content.EXCHANGE_FAILED_BUY_CARD, pd.PlatformInfo.m_language),
								m_reveiveDate = System.DateTime.UtcNow,
								m_limitTime = Settings.MAIL_DEFAULT_KEEP_TIME,
								m_attachment = new Attachment () {
									m_type = ItemType.Card,
									m_param = refundCardTID
								}
							});
							
							// ToSomeone
							pd.MailList.Add (new Mail () {
								m_title = ServerString.GetLocalizationString (ServerString.Content.EXCHANGE_FAILED_TITLE, pd.PlatformInfo.m_language),
								m_info = ServerString.GetLocalizationString (ServerString.Content.EXCHANGE_FAILED_BUY_GOLD, pd.PlatformInfo.m_language),
								m_reveiveDate = System.DateTime.UtcNow,
								m_limitTime = Settings.MAIL_DEFAULT_KEEP_TIME,
								m_attachment = new Attachment () {
									m_type = ItemType.Money,
									m_param = returnMoney
								}
							});
							
						}
					}
				}
				
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Lists one entry per offerer found in the database. m_parameter carries the card that offerer
	/// bid. Unlike the friend lists, offerers with an invalid deck are not filtered out.
	/// </summary>
	public List<CharacterPackData> RequestCurrentOffer (PlayerData playerData, Dictionary<uint, PlayerData> playerDatabaseByID) {
		if (playerData != null && playerDatabaseByID != null) {
			List<CharacterPackData> result = new List<CharacterPackData>();
			playerData.SocialData.Refresh ();
			
			if (playerData.SocialData.m_sellingInfo != null) {
				// 每個出價者：其好友使用中的角色，m_parameter 為出價的卡片
				foreach (SocialData.OfferPack offer in playerData.SocialData.m_sellingInfo.m_offerList) {
					if (playerDatabaseByID.ContainsKey (offer.m_offerer)) {
						PlayerData od = playerDatabaseByID[offer.m_offerer];
						CharacterData friendUsedCharacter;
						CharacterPackData.CharacterType type;
						od.GetFriendUsedData (out friendUsedCharacter, out type);
						
						result.Add (new CharacterPackData () {
							m_characterData = friendUsedCharacter.Clone (),
							m_playerID = offer.m_offerer,
							m_type = type,
							m_level = od.GetCharacterIDData (friendUsedCharacter.ID).Level,
							m_pvpData = od.m_pvpData.Clone (),
							m_lastTimeRegen = od.LastTimeRegen,
							m_parameter = offer.m_offering
						});
					}
				}
			}
			
			return result;
		}
		return null;
	}
	
	
	
	// notify offerList 
	public bool ConfirmExchange (PlayerData playerData, Dictionary<uint, PlayerData> playerDataDic, uint buyerID) {
		
		// Requires an active listing (positive m_sellingCard) and an offer from buyerID in it.
		if (playerData != null 
			&& playerData.SocialData.m_sellingInfo != null 
			&& playerData.SocialData.m_sellingInfo.m_sellingCard > 0
			) {
			
			// Placeholder that HasOfferer fills with the matching offer.
			SocialData.OfferPack offerer = new SocialData.OfferPack ();
			
			if (playerData.SocialData.m_sellingInfo.HasOfferer (buyerID, ref offerer)) {
				
				PlayerData buyerData = playerDataDic.ContainsKey (offerer.m_offerer) ? playerDataDic[offerer.m_offerer] : null;
				PropertyField buyingCard = DB_Card.GetPropertyFieldByID (offerer.m_offering);
				PropertyField sellingCard = DB_Card.GetPropertyFieldByID (playerData.SocialData.m_sellingInfo.m_sellingCard); 
				
				// Both the offered card and the listed card must still be listable: known, with
				// positive m_probability.
				if (buyerData != null 
					&& buyingCard != null
					&& sellingCard != null
					&& buyingCard.m_probability > 0
					&& sellingCard.m_probability > 0
					) {
					// seller 
					SocialData.SellingInfo sellerInfo = playerData.SocialData.m_sellingInfo;
					
					// check buyer
					SocialData.BuyingInfo buyerInfo = buyerData.SocialData.m_buyingInfo;
					
					// The buyer's own record must still point at this seller's card with the same
					// offered card. An offer the buyer changed or dropped fails this check.
					if (buyerInfo != null
						&& buyerInfo.m_buyingOffer > 0
						&& buyerInfo.m_buyingTarget.m_offerer == playerData.PlayerID
						&& buyerInfo.m_buyingTarget.m_offering == sellerInfo.m_sellingCard
						&& buyerInfo.m_buyingOffer == offerer.m_offering
						) {
						
						// mail to seller 
						playerData.MailList.Add (new Mail () {
							m_title = ServerString.GetLocalizationString (ServerString.Content.EXCHANGE_SUCCESS_TITLE, playerData.PlatformInfo.m_language),
							m_info = ServerString.GetLocalizationString (ServerString.Content.EXCHANGE_SUCCESS_SELL, playerData.PlatformInfo.m_language),
							m_reveiveDate = System.DateTime.UtcNow,
							m_limitTime = Settings.MAIL_DEFAULT_KEEP_TIME,
							m_attachment = new Attachment () {
								m_type = ItemType.Card,
								m_param = offerer.m_offering
							}
						});
						
						// to Buyer
						buyerData.MailList.Add (new Mail () {
							m_title = ServerString.GetLocalizationString (ServerString.Content.EXCHANGE_SUCCESS_TITLE, buyerData.PlatformInfo.m_language),
							m_info = ServerString.GetLocalizationString (ServerString.Content.EXCHANGE_SUCCESS_BUY, buyerData.PlatformInfo.m_language),
							m_reveiveDate = System.DateTime.UtcNow,
							m_limitTime = Settings.MAIL_DEFAULT_KEEP_TIME,
							m_attachment = new Attachment () {
								m_type = ItemType.Card,
								m_param = sellerInfo.m_sellingCard
							}
						});
						
						// Refund 
						int returnMoney = DB_Curve.GetExchangeCost (sellingCard.m_rarity);
						
						
						// notify offerList
						// clear other offerList
						foreach (SocialData.OfferPack pack in sellerInfo.m_offerList) {
							
							// Each losing offerer is refunded their bid card and the exchange-cost
							// money, the same way CancelSellingCard refunds offerers; the chosen
							// buyer is skipped.
							PlayerData otherData = playerDataDic.ContainsKey (pack.m_offerer) ? playerDataDic[pack.m_offerer] : null;
							
							if (pack.m_offerer != buyerID && otherData != null) {
								// The return value is not used here; the refund mail uses the card
								// recorded in the offer pack.
								otherData.SocialData.CancelBuying ();
								
								// notify
								otherData.MailList.Add (new Mail () {
										m_title = ServerString.GetLocalizationString (ServerString.Content.EXCHANGE_FAILED_TITLE, otherData.PlatformInfo.m_language),
										m_info = ServerString.GetLocalizationString (ServerString.Content.EXCHANGE_FAILED_BUY_CARD, otherData.PlatformInfo.m_language),
										m_reveiveDate = System.DateTime.UtcNow,
										m_limitTime = Settings.MAIL_DEFAULT_KEEP_TIME,
										m_attachment = new Attachment () {
											m_type = ItemType.Card,
											m_param = pack.m_offering
										}
									});
								
								otherData.MailList.Add (new Mail () {
										m_title = ServerString.GetLocalizationString (ServerString.Content.EXCHANGE_FAILED_TITLE, otherData.PlatformInfo.m_language),
										m_info = ServerString.GetLocalizationString (ServerString.Content.EXCHANGE_FAILED_BUY_GOLD, otherData.PlatformInfo.m_language),
										m_reveiveDate = System.DateTime.UtcNow,
										m_limitTime = Settings.MAIL_DEFAULT_KEEP_TIME,
										m_attachment = new Attachment () {
											m_type = ItemType.Money,
											m_param = returnMoney
										}
									});
							}
						}
						
						
						// Complete
						playerData.SocialData.ConfirmExchangeSeller (buyerID);
						// Buying and selling state is settled only after all mails are queued.
						buyerData.SocialData.ConfirmExchangeBuyer ();
						
						return true;
					}
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Refreshes both sides, then requires that the target still lists exactly
	/// targetCard.m_offering. This player must have no offer there yet, and the offered card must
	/// be listable.
	/// </summary>
	public bool SetBuyingCard (PlayerData playerData, PlayerData targetData, SocialData.OfferPack targetCard, int offerCardID) {
		
		if (playerData != null && targetData != null) {
			playerData.SocialData.Refresh ();
			targetData.SocialData.Refresh ();
			
			PropertyField pf = DB_Card.GetPropertyFieldByID (offerCardID);
			
			// check release card / not duplicated
			if (targetData.SocialData.m_sellingInfo != null 
				&& targetData.SocialData.m_sellingInfo.m_sellingCard == targetCard.m_offering 
				&& !targetData.SocialData.m_sellingInfo.HasOfferer (playerData.PlayerID)
				&& pf != null
				&& pf.m_probability > 0) {
				// The buyer's side is set first, and the offer is added to the seller's list only
				// if that succeeds, so the two records stay matched.
				if (playerData.SocialData.SetBuying (playerData, targetCard, offerCardID)) {
					targetData.SocialData.m_sellingInfo.m_offerList.Add (new SocialData.OfferPack () {
																	m_offerer = playerData.PlayerID,
																	m_offering = offerCardID
																  });
					return true;
				}
			}
			
		}
		return false;
	}
	
	/// <summary>
	/// The target seller must exist in the database. The returned card comes back by mail. This
	/// player's entry is removed from the seller's offer list if the seller is still listing.
	/// </summary>
	public bool CancelBuyingCard (PlayerData playerData, Dictionary<uint, PlayerData> playerDatabaseByID) {
		if (playerData != null) {
			playerData.SocialData.Refresh ();
			
			if (playerData.SocialData.m_buyingInfo != null 
				&& playerData.SocialData.m_buyingInfo.m_buyingOffer > 0 
				&& playerDatabaseByID.ContainsKey (playerData.SocialData.m_buyingInfo.m_buyingTarget.m_offerer)) {
				PlayerData targetData = playerDatabaseByID[playerData.SocialData.m_buyingInfo.m_buyingTarget.m_offerer];
				
				int returnCard = playerData.SocialData.CancelBuying ();
				
				if (returnCard > 0) {
					
					// clear target
					if (targetData.SocialData.m_sellingInfo != null
						&& targetData.SocialData.m_sellingInfo.m_sellingCard > 0){
						
						// Removes only the first entry from this player; SetBuyingCard's
						// HasOfferer check keeps it to at most one.
						int pos = -1;
						for (int i = 0, count = targetData.SocialData.m_sellingInfo.m_offerList.Count; i < count; ++i) {
							
							SocialData.OfferPack offer = targetData.SocialData.m_sellingInfo.m_offerList[i];
							
							if (offer.m_offerer == playerData.PlayerID) {
								pos = i;
								break;
							}
						}
						
						if (pos > -1) {
							targetData.SocialData.m_sellingInfo.m_offerList.RemoveAt (pos);
						}
					}
					
					playerData.MailList.Add (new Mail () {
						m_title = ServerString.GetLocalizationString (ServerString.Content.EXCHANGE_FAILED_TITLE, playerData.PlatformInfo.m_language),
						m_info = ServerString.GetLocalizationString (ServerString.Content.EXCHANGE_FAILED_BUY, playerData.PlatformInfo.m_language),
						m_reveiveDate = System.DateTime.UtcNow,
						m_limitTime = Settings.MAIL_DEFAULT_KEEP_TIME,
						m_attachment = new Attachment () {
							m_type = ItemType.Card,
							m_param = returnCard
						}
					});
					
					return true;
					
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// The TID is stored without validation. RegisterBattle later marks a slot with
	/// OtherFlags.Reinforce when the slot's character TID matches this registration.
	/// </summary>
	public bool RegisterReinforce (PlayerData playerData, uint charTID) {
		if (playerData != null) {
			playerData.SocialData.SetReinForce (charTID);
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the exp that reinforce battles have added so far, or -1 without a player.
	/// </summary>
	public int RequestReinforceExp (PlayerData playerData) {
		if (playerData != null) {
			return playerData.SocialData.m_expGain;
		}
		
		return -1;
	}
	
	/// <summary>
	/// SocialData.CollectExp decides what is paid out. -1 means there was no player.
	/// </summary>
	public int GainReinforceExp (PlayerData playerData) {
		if (playerData != null) {
			return playerData.SocialData.CollectExp (playerData);
		}
		return -1;
	}
	
	
	/// <summary>
	/// Only friends can be mailed, and title and message must be non-empty and within the Settings
	/// limits. The limits are checked before the sender prefix is added. The mail has no attachment
	/// and uses MAIL_EXPIRING_DAYS as its lifetime.
	/// </summary>
	public bool SendMail (PlayerData selfData, PlayerData friendData, string message, string title) {
		if (selfData != null && friendData != null 
			&& selfData.FriendList.Contains (friendData.PlayerID) 
			&& !string.IsNullOrEmpty (message)
			&& !string.IsNullOrEmpty (title)
			&& message.Length <= Settings.MAIL_MAX_INFO
			&& title.Length <= Settings.MAIL_MAX_TITLE
		    ) {
			
			// Example: nickname "Ann", player ID 42 and title "Hi" give "[Ann(42)]Hi".
			string realTitle = "[" + selfData.CurrentCharacter.Nickname + "(" + selfData.PlayerID + ")]" + title;
			
			Mail mail = new Mail () {
				m_title = realTitle,
				m_info = message,
				m_reveiveDate = System.DateTime.UtcNow,
				m_limitTime = Settings.MAIL_EXPIRING_DAYS
			};
			
			friendData.MailList.Add (mail);
			
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The invited player, at level 30 or above, names their inviter as friendData.
	/// PF_HasInviteReward keeps this to once per invited player. The inviter is mailed 5 stones
	/// only when AddInviteAmount accepts. The invited player is always mailed 5 stones.
	/// </summary>
	public bool RequestInvitationReward (PlayerData playerData, PlayerData friendData) {
		if (playerData != null && friendData != null
			&& playerData.Level >= 30
			&& playerData.InviterID == friendData.PlayerID
			&& !playerData.HasFlag (PlayerData.Flags.PF_HasInviteReward)) {
			
			if (friendData.AddInviteAmount()) {
				Mail replaceFriend = new Mail () {
					m_title = ServerString.GetLocalizationString (ServerString.Content.INVITERREWARD_TITLE, friendData.PlatformInfo.m_language),
					m_info = string.Format (ServerString.GetLocalizationString (ServerString.Content.INVITERREWARD_INFO, friendData.PlatformInfo.m_language), 
					                        playerData.PlayerID, 
					                        playerData.CurrentCharacter.Nickname),
					m_reveiveDate = System.DateTime.UtcNow,
					m_limitTime = Settings.MAIL_DEFAULT_KEEP_TIME,
					m_attachment = new Attachment () {
						m_type = ItemType.Stone,
						m_param = 5
					}
				};
				
				friendData.MailList.Add (replaceFriend);
			}
			
			Mail firstLogin = new Mail () {
				m_title = ServerString.GetLocalizationString (ServerString.Content.FRIENDREWARD_TITLE, playerData.PlatformInfo.m_language),
				m_info = string.Format (ServerString.GetLocalizationString (ServerString.Content.FRIENDREWARD_INFO, playerData.PlatformInfo.m_language), 
				                        friendData.PlayerID, 
				                        friendData.CurrentCharacter.Nickname),
				m_reveiveDate = System.DateTime.UtcNow,
				m_limitTime = Settings.MAIL_DEFAULT_KEEP_TIME,
				m_attachment = new Attachment () {
						m_type = ItemType.Stone,
						m_param = 5
				} 
			};
			
			playerData.MailList.Add (firstLogin);
			
			playerData.SetFlag (PlayerData.Flags.PF_HasInviteReward);
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Validates a battle the client proposes and rebuilds it from server records. Returns the new
	/// seed, or -1. Energy is deducted only at the very end, so any earlier -1 leaves energy as it
	/// was. revengeID and the fix data of the submitted gameData can still have been written by
	/// then.
	/// </summary>
	public int RegisterBattle (PlayerData playerData, Dictionary<uint, PlayerData> allPlayersDic, GameData gameData, System.Random rng, uint rivalID,
	                            ref GameData registerBattle, ref uint revengeID, ref int outEnergyCost) {
		if (playerData != null) {
			System.DateTime utcNow = System.DateTime.UtcNow;
			System.Guid guid = playerData.PlayerGuid;
			SlotData mainPlayerSlot = gameData.GetMainPlayerSlotData ();
			// The main slot must be a fixed slot owned by this Guid, or this player's current
			// character on a known stage with a deck of at least 10 cards.
			if ((mainPlayerSlot.m_guid == guid && (mainPlayerSlot.m_slotType & CasterSlotType.CST_FIX) != 0)
				|| (mainPlayerSlot.m_tid == playerData.CurrentCharacterTID
					&& DB_Level.s_stageDataMap.ContainsKey (gameData.m_stageID)
					&& playerData.CurrentCharacter.Deck.m_count >= 10
					)
				) {
				
				// Each non-fixed, non-PvP slot that belongs to someone else must belong to a
				// friend.
				foreach (SlotData sd in gameData.m_slotDataList) {
					if ((sd.m_slotType & CasterSlotType.CST_FIX) == 0 && sd.m_playerID != playerData.PlayerID
						&& (sd.m_slotType & CasterSlotType.CST_PvP) == 0 
						&& !playerData.FriendList.Contains (sd.m_playerID)) {
						return  -1;
					}
				}
				
				StageData stageData = null;
				
				if (DB_Level.s_stageDataMap.ContainsKey(gameData.m_stageID)) {
					stageData = DB_Level.s_stageDataMap[gameData.m_stageID];
				}
				else {
					return -1;
				}
				
				// check legal PvP
				if (stageData.m_rankFight) {
					if (playerData.m_pvpData.FightCharTID == 0) {
						return -1;
					}
					
					CasterSlotType mineSlotType = gameData.GetMainPlayerSlotData().m_slotType;
					bool matchRivalOrRevenge = false;
					
					foreach (SlotData sd in gameData.m_slotDataList) {
						if (((sd.m_slotType & CasterSlotType.CST_PvP) != 0) 
							&& (sd.m_slotType & CasterSlotType.CST_FIX) == 0 
							&& ((int)sd.m_slotType & 0x10) != ((int)mineSlotType & 0x10)
							) {
							if (rivalID != 0 && sd.m_playerID == rivalID) {
								matchRivalOrRevenge = true;
							}
							else {
								foreach (PvPData.DefenseData dd in playerData.m_pvpData.DefenseList) {
									if (dd.m_playerID == sd.m_playerID && dd.m_win == 0) {
										matchRivalOrRevenge = true;
										revengeID = dd.m_playerID;
										break;
									}
								}
							}
							break;
						}
					}
					
					if (!matchRivalOrRevenge) {
						return -1;
					}
				}
				
				
				// check stage exist
				if (!stageData.IsFirstStageOfGroup ()) {
					return -1;
				}
				
				int energyCost = stageData.GetEnergyCost ();
				outEnergyCost = energyCost;
				
				// UpdateTime runs before CurrentEnergy is read in the validity check.
				playerData.UpdateTime ();
			
				// check stage valid
				if (stageData.m_slotDescriptors.Count == gameData.m_slotDataList.Count
					&& (stageData.GetEnabled (playerData, utcNow)
						|| stageData.GetEnabled (playerData, utcNow - Settings.STAGE_RANDOM_GROUP_SWITCH_TOLERANCE)
						) // switch servers between this batch of stage is tolerated
					&& playerData.CurrentEnergy >= energyCost
					&& playerData.CardCollection.m_count <= playerData.CardLimit // 檢查牌是否超過上限
					&& playerData.JewelryCollection.m_count <= playerData.JewelryLimit // 檢查寶石是否超過上限
					) {
					int rng_seed = rng.Next ();
					
					GameData randomGameData = new GameData () {
						m_seed = rng_seed,
						m_stageID = stageData.GetReplacedStageID (rng_seed)		// pick a stage for random group
					};
					
					if (randomGameData.m_stageID != gameData.m_stageID) {
						StageData replacedStageData = DB_Level.s_stageDataMap[randomGameData.m_stageID];
						int fixSlotAccCount = 0;
						
						// cannot copy fixData directly (still valid to do,because GameData dont have ref to randomGroup stage)
						for (int i = 0, count = replacedStageData.m_slotDescriptors.Count; i < count; ++i) {
							CasterSlotType csType = replacedStageData.m_slotDescriptors[i];
							
							if ((csType & CasterSlotType.CST_FIX) != 0) {
								foreach (SlotData sd in gameData.m_slotDataList) {
									if (sd.m_origSlot == i) {
										sd.m_fixData = replacedStageData.m_fixDataList [fixSlotAccCount];
								
									}
								}
								
								fixSlotAccCount++;
							}
						}
						
					}
					for (int i = 0, count = gameData.m_slotDataList.Count; i < count; ++i) {
						
						bool overrideSlot = true;
						SlotData origSlot = gameData.m_slotDataList [i];
						CasterSlotType expectedSlotType = stageData.m_slotDescriptors [i];
						
						// A slot moved away from its original position is allowed only if both its
						// type and the requested stage's descriptor for that position share
						// CST_FIX or CST_RANDOM_GROUP. Otherwise the whole registration fails.
						if (origSlot.m_origSlot != i && (origSlot.m_slotType & expectedSlotType & (CasterSlotType.CST_FIX | CasterSlotType.CST_RANDOM_GROUP)) == 0) {
							overrideSlot = false;
						}
						
						if (overrideSlot) {
							SlotData data = new SlotData () {
								m_guid = guid,
								m_tid = origSlot.m_tid,
								
								m_origSlot = origSlot.m_origSlot,
								m_slotType = origSlot.m_slotType,
								
								m_playerID = origSlot.m_playerID,
								m_otherFlags = 0
							};
							
							// Non-fixed slots are rebuilt from the owner's server-side character.
							// PvP slots carry the owner's PvP equipped jewelry and PvP data; other
							// slots pass 0 and null.
							if ((origSlot.m_slotType & CasterSlotType.CST_FIX) == 0) {
								// not fix unit
								if (allPlayersDic.ContainsKey (origSlot.m_playerID)) {
									PlayerData otherPlayerData = allPlayersDic[origSlot.m_playerID];
									short otherCharID;
									short otherCharSlot;
									otherPlayerData.GetIDSlotFromTID (origSlot.m_tid, out otherCharID, out otherCharSlot);
									CharacterData charData = otherPlayerData.GetUnlockedCharacterData (otherCharID, otherCharSlot);
									if (charData == null) {
										return -1;
									}
									
									if ((origSlot.m_slotType & CasterSlotType.CST_PvP) != 0) {
										data.m_fixData = charData.ConvertToFixData (otherPlayerData.m_pvpData.EquippedJewelry);
										data.m_pvpData = otherPlayerData.GetCharacterPvPData ();
									}
									else {
										data.m_fixData = charData.ConvertToFixData (0);
										data.m_pvpData = null;
									}
									
									// mark a friend's registered reinforce character
									if (origSlot.m_playerID != playerData.PlayerID
										&& otherPlayerData.ReinforceData != null
										&& otherPlayerData.ReinforceData.TID == charData.TID) {
										data.m_otherFlags |= SlotData.OtherFlags.Reinforce;
									}
								} else {
									return -1;
								}
							} else {
								data.m_fixData = origSlot.m_fixData.Clone ();
							}
							
							randomGameData.m_slotDataList.Add (data);
							
						} else {
							return -1;
						}
					}
					
					// Reached only after every slot was rebuilt. The rebuilt GameData goes out
					// through registerBattle and the seed is returned.
					playerData.CurrentEnergy -= energyCost;
					randomGameData.m_seed = rng_seed;
					registerBattle = randomGameData;
					return rng_seed;
				}
			}
			
		}
		return -1;
	}
	
	/// <summary>
	/// Applies a finished battle only when checkData equals the submitted gameData. debugList logs
	/// each step. valueDic receives reported amounts: 0 diamonds, 1 money, 2 PvP award, 3 activity
	/// coin amount, 5 coin type. A lost PvE battle returns true with nothing granted and the stage
	/// not completed.
	/// </summary>
	public bool CommitBattleResult (PlayerData playerData, GameData checkData, GameData gameData, bool win, Dictionary<uint, PlayerData> playerDataDic,
	                                 ref List<string> debugList, 
	                                 ref Dictionary<int, int> valueDic, ref List<int> jewelryList) {
		debugList.Add ("Commit player > " + (playerData != null ? playerData.CurrentCharacter.Nickname : null));
		
		
		if (playerData != null && checkData != null && gameData != null 
			&& checkData.EqualTo (gameData)
			) {
			System.DateTime utcNow = System.DateTime.UtcNow;
			StageData stageData = DB_Level.s_stageDataMap[gameData.m_stageID];
			
			// check daily stage
			if (stageData.m_daily && playerData.DailyStageCompleteMap.ContainsKey (stageData.GetDailyGroupID ())) {
				debugList.Add ("DailyStageCompleteMap not containsKey " + stageData.GetDailyGroupID ());
				return false;
			}
			
			// check only once
			if (stageData.m_once && playerData.StageCompleteMap.ContainsKey (stageData.m_id)) {
				return false;
			}
			
			
			
			
			debugList.Add ("IsRankFight " + stageData.m_rankFight);
			
			
			// PvP
			if (stageData.m_rankFight) {
				PlayerData enemyData = null;
				CharacterPackData enemyChar = null;
				CasterSlotType mineSlotType = checkData.GetMainPlayerSlotData().m_slotType;
					
				// Uses the same opposing-slot rule as RegisterBattle: the first PvP, non-fixed
				// slot whose 0x10 bit differs from the main slot's. Scores are read from the
				// slot's snapshot (enemyChar), while changes go to the live enemyData.
				foreach (SlotData sd in checkData.m_slotDataList) {
					if (((sd.m_slotType & CasterSlotType.CST_PvP) != 0) 
							&& (sd.m_slotType & CasterSlotType.CST_FIX) == 0 
							&& ((int)sd.m_slotType & 0x10) != ((int)mineSlotType & 0x10)
							) {
							if (playerDataDic.ContainsKey (sd.m_playerID)) {
								enemyData = playerDataDic [sd.m_playerID];
								enemyChar = sd.m_pvpData;
							}
							else {
								debugList.Add ("playerDataDic not containsKey... for defender");
								return false;
							}
							
							break;
					}
				}
				
				if (playerData.m_pvpData.FightCharTID == 0 || enemyChar == null || enemyData == null || enemyChar.m_pvpData.FightCharTID == 0) {
					debugList.Add ("No defender... " + playerData.m_pvpData.FightCharTID + " / " +( enemyChar == null) + " / " +( enemyData == null)  + " / " + (enemyChar == null ? 0 : enemyChar.m_pvpData.FightCharTID));
					return false;
				}
				
				if (win) {
					playerData.m_pvpData.CheckRevengeTheDefender (enemyData.PlayerID);
					
					// I'm higher
					int rankScore1, rankScore2;
					// GetRankScore takes winner score first and gives the winner's gain and
					// loser's loss. On a loss the arguments swap, so rankScore1 always goes to
					// whoever won.
					DB_Curve.GetRankScore (playerData.m_pvpData.m_score, enemyChar.m_pvpData.m_score, out rankScore1, out rankScore2);
					
					playerData.m_pvpData.m_score += rankScore1;
					enemyData.m_pvpData.m_score -= rankScore2;
					
					int warAward = playerData.m_pvpData.Win (true);
					enemyData.m_pvpData.Lose ();
					
					valueDic[2] = warAward;
					
					debugList.Add ("Win");
				}
				else {
					// Enemy is higher
					int rankScore1, rankScore2;
					DB_Curve.GetRankScore (enemyChar.m_pvpData.m_score, playerData.m_pvpData.m_score, out rankScore1, out rankScore2);
					
					playerData.m_pvpData.m_score -= rankScore2;
					enemyData.m_pvpData.m_score += rankScore1;
					
					playerData.m_pvpData.Lose ();
					enemyData.m_pvpData.Win (false);
					
					debugList.Add ("Lose");
				}
				
				// The defender's note is written with !win, so a lost attack counts as a defender
				// win.
				enemyData.m_pvpData.AddDefenseNote (playerData.PlayerID, !win);
				
				
				
				
				// both == win or lose
				int expLvl = Utils.Min (Utils.Min (playerData.Level, enemyChar.m_level), 200);
				
				int gainedExp = Utils.RoundToInt (DB_Curve.GetExpPerRun (expLvl) * DB_Curve.GetRankFightExpMultiplier (win));
				playerData.AddExp (gainedExp);
				
				playerData.CompleteStage (stageData);

				debugList.Add ("DonePVP > " + expLvl + " / " + gainedExp);
				
			}
			else if (win) {
				// Reward !
				MyRandom pipe = new MyRandom (gameData.m_seed);
				
				List<int> jewelry = stageData.m_lootTable.RollJewelry (pipe);
				List<int> card = stageData.m_lootTable.RollCard (pipe, true);
				int baseExp = stageData.GetExperienceGain ();
				int baseMoney = stageData.GetGoldGain ();
				int baseDiamond = stageData.GetDiamondGain ();
				ActivityCoin baseCoin = stageData.GetCoinGain ();
				
				// jewelryList reports only the base roll, not the first-clear jewelry.
				jewelryList = jewelry;
				
				debugList.Add ("WinPVE > " + baseExp + " / " + baseMoney + " / " + baseDiamond);
				
				// Gain Assists Mechanism
				int friendBonusGain = 0;
				
				int gainExtraBaseExp = 0;
				
				Dictionary<short, bool> existedDic = new Dictionary<short, bool> ();
				// Seeded with the current character so it is skipped in the unit loop; its exp
				// arrives through playerData.AddExp instead.
				existedDic.Add (playerData.GetCharacterIDFormTID (playerData.CurrentCharacterTID), true);
				
				foreach (SlotData sd in gameData.m_slotDataList) {
					debugList.Add ("A SlotData ..." + sd.m_playerID);
					if (sd.m_playerID != playerData.PlayerID) {// Friends
						
						PlayerData otherPlayer = playerDataDic.ContainsKey (sd.m_playerID) ? playerDataDic[sd.m_playerID] : null;
						 
						if (otherPlayer != null) {
							// Each friend slot with a bonus adds DB_Curve.GetFriendBonus() to the
							// player's money and mails the same amount to that friend.
							if (playerData.HasBonus (sd.m_playerID)) {
								debugList.Add ("HasBonus " + sd.m_playerID);
								friendBonusGain += DB_Curve.GetFriendBonus ();
								playerData.UseFriendWithBonus (sd.m_playerID, utcNow);
								
								debugList.Add ("friendData " + (otherPlayer != null));
								
								int fp = DB_Curve.GetFriendBonus ();
								Mail friendMail = new Mail () {
									m_reveiveDate = System.DateTime.UtcNow,
									m_limitTime = Settings.MAIL_DEFAULT_KEEP_TIME,
									
									m_title = ServerString.GetLocalizationString (ServerString.Content.BATTLE_FRIENDREWARD_TITLE, otherPlayer.PlatformInfo.m_language),
									m_info = string.Format (ServerString.GetLocalizationString (ServerString.Content.BATTLE_FRIENDREWARD_INFO, otherPlayer.PlatformInfo.m_language),
					                        playerData.CurrentCharacter.Nickname,
					                        playerData.PlayerID),
									m_attachment = new Attachment () {
										m_type = ItemType.Money,
												
										m_param = fp
									}
								};
								
								otherPlayer.MailList.Add (friendMail);
							}
							
							// reinforce: the friend collects exp, the player gets a bonus
							if ((sd.m_otherFlags & SlotData.OtherFlags.Reinforce) != 0) {
								if (otherPlayer.ReinforceData != null) {
									otherPlayer.SocialData.m_expGain += baseExp;
								}
								gainExtraBaseExp += Utils.FloorToInt (baseExp * DB_Curve.GetReinforceExpBonus ());
							}
						}
						else {
							debugList.Add ("Friend data is missing!! ID = " + sd.m_playerID);
						}
					}
					else if (sd.m_tid > 0 && sd.m_playerID == playerData.PlayerID 
						&& (sd.m_slotType & CasterSlotType.CST_PLAYER) == 0) { // Units in mine
						debugList.Add ("OtherCharacter " + playerData.GetCharacterIDFormTID (sd.m_tid));
						short charID = playerData.GetCharacterIDFormTID (sd.m_tid);
						
						CharacterIDData charIDData = playerData.GetCharacterIDData (charID);
						
						debugList.Add ("findCharacter " + (charIDData != null));
						
						if (!existedDic.ContainsKey (charID) && charIDData != null) {
							charIDData.AddExp (baseExp);
							existedDic.Add (charID, true);
						}
					}
					
					debugList.Add ("Nothing ..." + sd.m_playerID);
				}
				
				// Friend and reinforce bonuses are added only after the loop, so per-slot payouts
				// used the unmodified base values.
				baseMoney += friendBonusGain;
				baseExp += gainExtraBaseExp;
				
				playerData.JewelryCollection.AddJewelryList (jewelry);
				playerData.AddCardByList (card);
				playerData.AddExp (baseExp);
				playerData.Money += baseMoney;
				playerData.Diamond += baseDiamond;
				playerData.ActivityCoinOwned.Gain (baseCoin);
				
				valueDic[0] = baseDiamond;
				valueDic[1] = baseMoney;
				
				// Activity Coin
				if (baseCoin != null) {
					valueDic[3] = baseCoin.m_amount;
					valueDic[5] = (int)baseCoin.m_coinType;
				}
				
				// Read before CompleteStage, so true means this is the first clear and the first
				// reward is due.
				bool complete = !playerData.GetStageCompleted (gameData.m_stageID);
				
				debugList.Add ("GainGolden " + baseMoney + "; StageCompleted " + complete);
				
				if (complete && stageData.m_firstReward != null) {
					playerData.JewelryCollection.AddJewelryList (stageData.m_firstReward.RollJewelry (pipe));
					playerData.AddCardByList (stageData.m_firstReward.RollCard (pipe, true));
					playerData.AddExp (stageData.m_firstReward.m_additionExperience);
					playerData.Money += stageData.m_firstReward.m_additionGold;
					playerData.Diamond += stageData.m_firstReward.m_additionDiamond;
					
					valueDic[0] += stageData.m_firstReward.m_additionDiamond;
					valueDic[1] += stageData.m_firstReward.m_additionGold;
				}

				playerData.CompleteStage (stageData);
				
				debugList.Add ("CompleteStage");
			}
			
			return true;
		}
		else {
			debugList.Add ("Fail " + (playerData != null) + (checkData != null) + (gameData != null));
			
			if (checkData != null) {
				debugList.Add ("Fail checkDataEqual " + checkData.EqualTo (gameData));
			}
		}
		
		
		return false;
	}
	
	/// <summary>
	/// Only the bits in 0x3F of flag are set. After PF_Tutorial_All_Complete nothing changes. Once
	/// PF_Tutorial_Basic_Complete is set, later calls take the early branch, so the reward mails
	/// below go out once: on the call that first sets the basic flag.
	/// </summary>
	public bool RegisterTutorial (PlayerData playerData, int flag) {
		if (playerData != null) {
			if (playerData.HasFlag (PlayerData.Flags.PF_Tutorial_All_Complete)) {
				return true;
			}
			else if(playerData.HasFlag(PlayerData.Flags.PF_Tutorial_Basic_Complete)) {
					playerData.SetFlag((PlayerData.Flags)(flag & 0x3F));
					return true;
			}
			
			playerData.SetFlag ((PlayerData.Flags)(flag & 0x3F));
			
			// Send Mail
			if (playerData.HasFlag (PlayerData.Flags.PF_Tutorial_Basic_Complete)) {
				int goldReward, diamondReward;
				DB_Curve.GetTutorialReward (out goldReward, out diamondReward);
				
				Mail goldMail = new Mail () {
					m_reveiveDate = System.DateTime.UtcNow,
					m_limitTime = Settings.MAIL_DEFAULT_KEEP_TIME,
					m_title = ServerString.GetLocalizationString (ServerString.Content.TUTORIAL_REWARD_TITLE, playerData.PlatformInfo.m_language),
					m_info = ServerString.GetLocalizationString (ServerString.Content.TUTORIAL_REWARD_DESCRIPTION, playerData.PlatformInfo.m_language),
					m_attachment = new Attachment () {
						m_type = ItemType.Money,
						m_param = goldReward
					} 
				};
				
				playerData.MailList.Add (goldMail);
				
				Mail diamondMail = new Mail () {
					m_reveiveDate = System.DateTime.UtcNow,
					m_limitTime = Settings.MAIL_DEFAULT_KEEP_TIME,
					m_title = ServerString.GetLocalizationString (ServerString.Content.TUTORIAL_REWARD_TITLE, playerData.PlatformInfo.m_language),
					m_info = ServerString.GetLocalizationString (ServerString.Content.TUTORIAL_REWARD_DESCRIPTION, playerData.PlatformInfo.m_language),
					m_attachment = new Attachment () {
						m_type = ItemType.Stone,
						m_param = diamondReward
					} 
				};
				
				playerData.MailList.Add (diamondMail);
			}
			
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// Each bit pays out only the first time it arrives while not yet set; the flags are then
	/// stored masked with 0x7FFFF00. The character bit mails 20000 money. The jewelry bit adds a
	/// jewel picked by the strongest talent element.
	/// </summary>
	public bool RegisterDirector (PlayerData playerData, int flag) {
		if (playerData != null) {
			if (((flag & (int)PlayerData.Flags.PF_Director_Character)!=0) && !playerData.HasFlag (PlayerData.Flags.PF_Director_Character)) {
				
				Mail goldMail = new Mail () {
					m_reveiveDate = System.DateTime.UtcNow,
					m_limitTime = Settings.MAIL_DEFAULT_KEEP_TIME,
					m_title = ServerString.GetLocalizationString (ServerString.Content.DIRECTOR_REWARD_TITLE, playerData.PlatformInfo.m_language),
					m_info = ServerString.GetLocalizationString (ServerString.Content.DIRECTOR_REWARD_DESCRIPTION, playerData.PlatformInfo.m_language),
					m_attachment = new Attachment () {
						m_type = ItemType.Money,
						m_param = 20000
					} 
				};
				
				playerData.MailList.Add (goldMail);
			}
			
			if (((flag & (int)PlayerData.Flags.PF_Director_DrawJewelry)!=0) && !playerData.HasFlag (PlayerData.Flags.PF_Director_DrawJewelry)) { // draw weapon

				int weaponKey = 0;
				
				// Maximun 
				CharacterAttribute ca = playerData.CurrentCharacter.ConvertTalentToAttribute (null);
				
				// Strict comparisons mean ties go to the element checked first, in the order
				// nature, fire, earth, water, dark. Equal powers everywhere give nature.
				short maximum = ca.m_naturePower;
				CardElement maximumElement = CardElement.CE_Nature;
				
				if (ca.m_firePower > maximum) {
					maximum = ca.m_firePower;
					maximumElement = CardElement.CE_Fire;
				}
				
				if (ca.m_earthPower > maximum) {
					maximum = ca.m_earthPower;
					maximumElement = CardElement.CE_Earth;
				}
				
				if (ca.m_waterPower > maximum) {
					maximum = ca.m_waterPower;
					maximumElement = CardElement.CE_Water;
				}
				
				if (ca.m_darkPower > maximum) {
					maximum = ca.m_darkPower;
					maximumElement = CardElement.CE_Dark;
				}
				
				
				switch (maximumElement) {
					case CardElement.CE_Nature :
						weaponKey = 131073;
						break;
					case CardElement.CE_Fire :
						weaponKey = 327681;
						break;
					case CardElement.CE_Earth :
						weaponKey = 524289;
						break;
					case CardElement.CE_Water :
						weaponKey = 720897;
						break;
					case CardElement.CE_Dark :
						weaponKey = 917505;
						break;
				}
				
				playerData.JewelryCollection.AddJewelry (weaponKey);
			}
			
			playerData.SetFlag ((PlayerData.Flags)(flag & 0x7FFFF00));
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// A zero TID is refused. The TID must map to an unlocked character slot before it becomes the
	/// arena defender.
	/// </summary>
	public bool RegisterArenaDefender (PlayerData playerData, uint charTID) {
		if (playerData != null && charTID != 0) {
			short id;
			short slot;
			
			playerData.GetIDSlotFromTID(charTID, out id, out slot);
			
			if (playerData.GetUnlockedCharacterData (id, slot) != null) {
				playerData.SetDefender (charTID);
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Needs at least two players in the database. Candidates are sorted by distance from this
	/// player's PvP score, and the nearest one with a registered fighter is returned. Self is
	/// excluded by reference.
	/// </summary>
	public CharacterPackData RequestRivalData (PlayerData playerData, Dictionary<uint, PlayerData> playerDatabaseByID) {
		
		if (playerData != null && playerDatabaseByID != null && playerDatabaseByID.Count > 1) {
			
			int rankScore = playerData.m_pvpData.m_score;
			
			List<PlayerData> arrangedDatabase = new List<PlayerData>(playerDatabaseByID.Values);
			arrangedDatabase.Sort (delegate (PlayerData x, PlayerData y) {
				return Utils.Abs (x.m_pvpData.m_score - rankScore).CompareTo (Utils.Abs (y.m_pvpData.m_score - rankScore));
			});
			
			foreach (PlayerData pd in arrangedDatabase) {
				if (pd != playerData && pd.m_pvpData.FightCharTID != 0) {
					return pd.GetCharacterPvPData ();
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Reuses CharacterPackData fields: m_parameter holds the entry's m_win value and
	/// m_lastTimeRegen the fight time. Entries whose player is missing or has no PvP data are
	/// dropped.
	/// </summary>
	public List<CharacterPackData> RequestArenaDefenseData (PlayerData playerData, Dictionary<uint, PlayerData> playerDatabaseByID) {
		
		if (playerData != null && playerDatabaseByID != null) {
			List<CharacterPackData> result = new List<CharacterPackData>();
			
			CharacterPackData cpd;
			
			foreach (PvPData.DefenseData dd in playerData.m_pvpData.DefenseList) {
				if (playerDatabaseByID.ContainsKey (dd.m_playerID)) {
					cpd = playerDatabaseByID [dd.m_playerID].GetCharacterPvPData ();
					
					if (cpd != null) {
						cpd.m_parameter = (int)dd.m_win;
						cpd.m_lastTimeRegen = dd.m_fightTime;
						result.Add (cpd);
					}
				}
			}
			
			return result;
		}
		
		return null;
	}
	
	public bool EquipMedal (PlayerData playerData, int key) {
		if (playerData != null) {
			if (playerData.CommitEquippedMedal (key)) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Exactly one diamond refills energy through FillEnergy.
	/// </summary>
	public bool BuyEnergyPotion(PlayerData playerData){
		if(playerData != null && playerData.Diamond>0 ){
			playerData.Diamond--;
			playerData.FillEnergy();
			return true;
		}
		return false;
	}

	/// <summary>
	/// gd is set to the looked-up goods even when the purchase is refused. CanBuy and the field's
	/// IsAvailable must both pass before Buy.
	/// </summary>
	public bool BuySomething (PlayerData playerData, DB_Goods.GoodsType type, int itemID, out GoodsData gd) {
		GoodsData result = DB_Goods.GetGoodsData (type, itemID);
		gd = result;
		
		if (playerData != null && result != null && playerData.CanBuy (result) 
			&& result.m_originalField.IsAvailable () ) {
			
			playerData.Buy (result);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns null when nothing was drawn. Cards and jewelry must be within their limits, the bag
	/// must be affordable and available now, and Draw must return a list. Currency is deducted only
	/// in that last case.
	/// </summary>
	public List<int> DrawCard (PlayerData playerData, BagType bagType, ref BagField outBagField) {
		List<int> result = null;
		
		if (playerData != null && DB_Bag.BagMap.ContainsKey (bagType)
		    && playerData.CardCollection.m_count <= playerData.CardLimit // 檢查牌是否超過上限
					&& playerData.JewelryCollection.m_count <= playerData.JewelryLimit // 檢查寶石是否超過上限
			) {
			
			BagField field = DB_Bag.BagMap[bagType];
			
			outBagField = field;
			
			System.DateTime utcNow = System.DateTime.UtcNow;
			
			if (playerData.CurrencyOwned.GreaterOrEqualThan (field.m_cost) && field.Available (utcNow)) {
				result = field.Draw (utcNow);
				
				if (result != null) {
					playerData.CurrencyOwned -= field.m_cost;
					playerData.AddCardByList (result);
				}
			}
		}
		
		return result;
	}
	
	public List<int> DrawJewelry (PlayerData playerData, BagType bagType, ref JewelryBagField outBagField) {
		List<int> result = null;
		// The same flow as DrawCard, with jewelry bags, a player level of at least 20, and results
		// added to the jewelry collection.
		if(playerData != null && playerData.Level >=20)
		if (DB_Bag.JewelryBagMap.ContainsKey (bagType)
		    && playerData.CardCollection.m_count <= playerData.CardLimit // 檢查牌是否超過上限
					&& playerData.JewelryCollection.m_count <= playerData.JewelryLimit // 檢查寶石是否超過上限
			) {
			
			JewelryBagField field = DB_Bag.JewelryBagMap[bagType];
			
			outBagField = field;
			
			System.DateTime utcNow = System.DateTime.UtcNow;
			
			if (playerData.CurrencyOwned.GreaterOrEqualThan (field.m_cost) && field.Available (utcNow)) {
				result = field.Draw (utcNow);
				
				if (result != null) {
					playerData.CurrencyOwned -= field.m_cost;
					playerData.JewelryCollection.AddJewelryList (result);
				}
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// The card must be in m_collectedCards and not yet in m_rewardedCards. Adding it to
	/// m_rewardedCards makes the reward a one-time payment sized by card rarity.
	/// </summary>
	public bool RequestCollectionReward (PlayerData playerData, int cardID, ref int outReward) {
		if (playerData != null && playerData.m_collectedCards.ContainsKey (cardID) && !playerData.m_rewardedCards.ContainsKey (cardID)) {
			PropertyField pf = DB_Card.GetPropertyFieldByID (cardID);
			int moneyToGo = DB_Curve.GetCollectedReward (pf.m_rarity);
			
			outReward = moneyToGo;
			playerData.Money += moneyToGo;
			playerData.m_rewardedCards.AddKey (cardID);
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The wheel time is reset to the given utcNow and the attachment is received; this method does
	/// not check the cooldown.
	/// </summary>
	public bool RequestWheelReward (PlayerData playerData, WheelData wheelData, System.DateTime utcNow) {
		if (playerData != null && wheelData != null && wheelData.m_attachment != null) {
			playerData.m_bonusData.ResetWheelTime (utcNow);
				
			playerData.ReceiveItem (wheelData.m_attachment);
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Direct grants without cost or limit checks; they only need a non-null player.
	/// </summary>
	public bool GiveCards (PlayerData playerData, DeckData addedCards) {
		if (playerData != null) {
			playerData.AddCardByDeck (addedCards);
			return true;
		}
		return false;
	}
	
	public bool GiveMoney (PlayerData playerData, int count) {
		if (playerData != null) {
			playerData.Money += count;
			return true;
		}
		return false;
	}
	
	public bool GiveStone (PlayerData playerData, int count) {
		if (playerData != null) {
			playerData.Diamond += count;
			return true;
		}
		return false;
	}
	
	public bool GiveExp (PlayerData playerData, int count) {
		if (playerData != null) {
			playerData.AddExp (count);
			return true;
		}
		return false;
	}
	
	public bool GiveJewelry (PlayerData playerData, short id, short level) {
		if (playerData != null) {
			playerData.JewelryCollection.AddJewelry (id, level);
			return true;
		}
		return false;
	}
	
	public bool GiveHonor (PlayerData playerData, int count) {
		if (playerData != null && playerData.m_pvpData != null) {
			playerData.m_pvpData.Honor += count;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Clears daily completions, so CommitBattleResult accepts daily stages again, and moves
	/// m_dayBegin to the next day boundary after now.
	/// </summary>
	public bool ResetDaily (PlayerData playerData) {
		if (playerData != null) {
			playerData.DailyStageCompleteMap.Clear ();
			playerData.m_dayBegin = TimeUtility.FindNextDay (System.DateTime.UtcNow);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Settles the season and sends its rewards before the next close time is set to the next
	/// SEASON_REFRESH_DAY.
	/// </summary>
	public bool BeginNewSeason (PlayerData playerData) {
		if (playerData != null) {
			playerData.SendCloseSeasonReward (playerData.m_pvpData.CloseSeasonAndSettle (), playerData.PlatformInfo.m_language);
			playerData.m_seasonCloseTime = TimeUtility.FindNextDayOfWeek (System.DateTime.UtcNow, Settings.SEASON_REFRESH_DAY);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The cooldown is reset only when buying or selling state exists and is idle (a zero offer or
	/// card). The call returns true for any non-null player.
	/// </summary>
	public bool ResetExchangeCooldown (PlayerData playerData) {
		if (playerData != null) {
			if ((playerData.SocialData.m_buyingInfo != null && playerData.SocialData.m_buyingInfo.m_buyingOffer == 0)
			    || (playerData.SocialData.m_sellingInfo != null && playerData.SocialData.m_sellingInfo.m_sellingCard == 0)) {
				playerData.SocialData.ResetExchangeCooldown ();
			}
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Marks every stage in DB_Level as completed through CompleteStage, skipping stages already
	/// completed.
	/// </summary>
	public bool UnlockLevel (PlayerData playerData) {
		if (playerData != null) {
			foreach (KeyValuePair<int, StageData> pair in DB_Level.s_stageDataMap) {
				if (!playerData.GetStageCompleted (pair.Key)) {
					playerData.CompleteStage (pair.Value);
				}
			}
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Unlocks each table character and its slots at zero cost. Slots run from the current count
	/// plus one up to 5: a count of 2 unlocks slots 3, 4 and 5.
	/// </summary>
	public bool UnlockAllCharacter (PlayerData playerData) {
		if (playerData != null) {
			foreach (KeyValuePair<short, CharacterField> pair in DB_Character.CharacterMap) {
				if (!playerData.CharacterIDData.ContainsKey (pair.Key)) {
					playerData.UnlockCharacterIDBySpend (pair.Key, new Currency(0, 0));
				}
				
				CharacterIDData charIDData = playerData.CharacterIDData [pair.Key];
				int curCount = charIDData.GetSlotCount ();
				
				for (int i = curCount+1; i < 6; ++i) {
					playerData.UnlockCharacterSlotBySpend (pair.Key, (short)i, new Currency(0, 0));
				}
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Sets the wheel time to two cooldown periods before now.
	/// </summary>
	public bool ResetBonus (PlayerData playerData) {
		if (playerData != null) {
			playerData.m_bonusData.ResetWheelTime (System.DateTime.UtcNow - Settings.BONUSDATA_WHEEL_COOLDOWN - Settings.BONUSDATA_WHEEL_COOLDOWN);
			return true;
		}
		
		return false;
	}
	
}
