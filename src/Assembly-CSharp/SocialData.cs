/*
 * Tracks one player's card exchange state and a reinforcement experience pool. A seller lists one
 * spare card through SetSelling, which charges a rarity-based cost and removes the card.
 * ConfirmExchangeSeller then zeroes the card and sets a future cooldown end, after which Refresh
 * drops the record; ResetExchangeCooldown drops it at once. The buyer side follows the same
 * pattern through SetBuying, ConfirmExchangeBuyer and CancelBuying. The cancel methods hand back
 * the held card ID, with 0 meaning nothing was returned.
 */
using System;
using System.Collections.Generic;

public class SocialData
{
    /// <summary>
    /// Null when no listing exists; a zero m_sellingCard with a later m_sellingTime marks a
    /// completed sale still in cooldown.
    /// </summary>
    public SellingInfo m_sellingInfo;
    public BuyingInfo m_buyingInfo;
    /// <summary>
    /// Character whose experience builds up in m_expGain; SetReinForce with a different ID discards
    /// that pool.
    /// </summary>
    public uint m_reinforceTID;
    public int m_expGain;
    
    public SocialData()
    {
    }

    /// <summary>
    /// Removes only completed records whose cooldown has passed; a record still holding a card
    /// stays regardless of time. Times are compared in UTC, the same clock used when they are set.
    /// </summary>
    public void Refresh()
    {
        if (m_sellingInfo != null)
        {
            if (m_sellingInfo.m_sellingCard == 0 && DateTime.UtcNow > m_sellingInfo.m_sellingTime)
            {
                m_sellingInfo = null;
            }
        }
        if (m_buyingInfo != null)
        {
            if (m_buyingInfo.m_buyingOffer == 0 && DateTime.UtcNow > m_buyingInfo.m_buyingTime)
            {
                m_buyingInfo = null;
            }
        }
    }

    public bool SetSelling(PlayerData playerData, int cardID)
    {
        if (m_sellingInfo == null)
        {
            int count = playerData.CardCollection.GetCount(cardID);
            // Only copies beyond those used in decks can be listed: 3 owned with 2 in decks
            // passes, 2 owned with 2 in decks fails.
            if (count > playerData.GetCardInDecks(cardID))
            {
                var propField = DB_Card.GetPropertyFieldByID(cardID);
                if (propField != null)
                {
                    int exchangeCost = DB_Curve.GetExchangeCost(propField.m_rarity);
                    // Money and the card are taken only after every check passes, so a failed call
                    // leaves the player unchanged.
                    if (playerData.Money >= exchangeCost)
                    {
                        playerData.Money -= exchangeCost;
                        playerData.CardCollection.RemoveID(cardID);
                        // m_sellingTime holds the listing time here; ConfirmExchangeSeller later
                        // overwrites it with the cooldown end.
                        m_sellingInfo = new SellingInfo()
                        {
                            m_sellingCard = cardID,
                            m_sellingTime = DateTime.UtcNow,
                        };
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the listed card ID and drops the record. Returns 0 when nothing is listed, the sale
    /// already completed, or the card has no DB_Card entry. Restoring the card to the collection is
    /// left to the caller.
    /// </summary>
    public int CancelSelling()
    {
        if (m_sellingInfo != null)
        {
            if (m_sellingInfo.m_sellingCard > 0)
            {
                int sellingCard = m_sellingInfo.m_sellingCard;
                PropertyField propField = DB_Card.GetPropertyFieldByID(sellingCard);
                if (propField != null)
                {
                    m_sellingInfo = null;
                    return sellingCard;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Marks the listing completed: the card becomes 0, the cooldown end is computed from its
    /// rarity, and pending offers are cleared.
    /// </summary>
    public void ConfirmExchangeSeller(uint buyerID)
    {
        if (m_sellingInfo != null)
        {
            if (m_sellingInfo.m_sellingCard > 0)
            {
                int sellingCard = m_sellingInfo.m_sellingCard;
                var propField = DB_Card.GetPropertyFieldByID(sellingCard);
                if (propField != null)
                {
                    // exchange done.
                    m_sellingInfo.m_sellingCard = 0;
                    // For a rare card confirmed now, this gives now + SELLING_COOLDOWN_RARE;
                    // Refresh removes the record only once that moment has passed.
                    m_sellingInfo.m_sellingTime = DateTime.UtcNow + GetCooldown(propField.m_rarity);
                    m_sellingInfo.m_offerList.Clear();
                }
            }
        }
    }

    /// <summary>
    /// Offers one spare card for another player's listed card. Both cards must have DB_Card entries
    /// and share a rarity, and the cost comes from that rarity.
    /// </summary>
    public bool SetBuying(PlayerData playerData, OfferPack targetCard, int offerCardID)
    {
        if (m_buyingInfo == null)
        {
            int count = playerData.CardCollection.GetCount(offerCardID);
            if (count > playerData.GetCardInDecks(offerCardID))
            {
                var offerPropField = DB_Card.GetPropertyFieldByID(offerCardID);
                var propField = DB_Card.GetPropertyFieldByID(targetCard.m_offering);
                if (offerPropField != null && propField != null)
                {
                    if (offerPropField.m_rarity == propField.m_rarity)
                    {
                        int exchangeCost = DB_Curve.GetExchangeCost(offerPropField.m_rarity);
                        if (playerData.Money >= exchangeCost)
                        {
                            playerData.Money -= exchangeCost;
                            playerData.CardCollection.RemoveID(offerCardID);
                            m_buyingInfo = new BuyingInfo()
                            {
                                m_buyingOffer = offerCardID,
                                m_buyingTarget = targetCard,
                                m_buyingTime = DateTime.UtcNow,
                            };
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    public int CancelBuying()
    {
        if (m_buyingInfo != null)
        {
            if (m_buyingInfo.m_buyingOffer > 0)
            {
                int sellingCard = m_buyingInfo.m_buyingOffer;
                PropertyField propField = DB_Card.GetPropertyFieldByID(sellingCard);
                if (propField != null)
                {
                    m_buyingInfo = null;
                    return sellingCard;
                }
            }
        }
        return 0;
    }
    /// <summary>
    /// Returns the card the buyer receives and starts a cooldown from its rarity, keeping the
    /// record until Refresh clears it. Returns 0 when no offer is pending.
    /// </summary>
    public int ConfirmExchangeBuyer()
    {
        if (m_buyingInfo != null)
        {
            if (m_buyingInfo.m_buyingOffer > 0)
            {
                int targetCardID = m_buyingInfo.m_buyingTarget.m_offering;
                var propField = DB_Card.GetPropertyFieldByID(targetCardID);
                if (propField != null)
                {
                    m_buyingInfo.m_buyingOffer = 0;
                    m_buyingInfo.m_buyingTime = DateTime.UtcNow + GetCooldown(propField.m_rarity);
                    return targetCardID;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Drops completed records without waiting for their cooldown; pending listings and offers are
    /// kept.
    /// </summary>
    public void ResetExchangeCooldown()
    {
        if (m_buyingInfo != null)
        {
            if (m_buyingInfo.m_buyingOffer == 0)
            {
                m_buyingInfo = null;
            }
        }
        if (m_sellingInfo != null)
        {
            if (m_sellingInfo.m_sellingCard == 0)
            {
                m_sellingInfo = null;
            }
        }
    }

    /// <summary>
    /// A rarity not matched by the switch gets a zero TimeSpan, so that cooldown ends at the moment
    /// of confirmation.
    /// </summary>
    TimeSpan GetCooldown(CardRarity cr)
    {
        switch (cr)
        {
            case CardRarity.CR_Common:
                return Settings.SELLING_COOLDOWN_COMMON;
            case CardRarity.CR_Rare:
                return Settings.SELLING_COOLDOWN_RARE;
            case CardRarity.CR_Miracle:
                return Settings.SELLING_COOLDOWN_MIRACLE;
            case CardRarity.CR_Legendary:
                return Settings.SELLING_COOLDOWN_LEGENDARY;
        }
        return new TimeSpan();
    }
    
    /// <summary>
    /// Passing the current ID again keeps the accumulated experience.
    /// </summary>
    public void SetReinForce(uint charTID)
    {
        if (m_reinforceTID != charTID)
        {
            m_reinforceTID = charTID;
            m_expGain = 0;
        }
    }

    /// <summary>
    /// Moves the whole pool into the player's reinforcement character, passing the player level to
    /// AddExp, and returns the amount. Returns -1 when there is no such character, leaving the pool
    /// intact.
    /// </summary>
    public int CollectExp(PlayerData playerData)
    {
        CharacterIDData idData = playerData.ReinforceIDData;
        if (idData != null)
        {
            int expToCollect = m_expGain;
            idData.AddExp(expToCollect, playerData.Level);
            m_expGain = 0;
            return expToCollect;
        }

        return -1;
    }
    
    public SocialData Clone()
    {
        return new SocialData()
        {
            m_sellingInfo = m_sellingInfo == null ? null : m_sellingInfo.Clone(),
            m_buyingInfo = m_buyingInfo == null ? null : m_buyingInfo.Clone(),
            m_reinforceTID = m_reinforceTID,
            m_expGain = m_expGain,
        };
    }
    
    public class SellingInfo
    {
        public int m_sellingCard;
        public DateTime m_sellingTime;
        /// <summary>
        /// Offers from other players on this listing; cleared when the sale completes.
        /// </summary>
        public List<OfferPack> m_offerList = new List<OfferPack>();

        public SellingInfo Clone()
        {
            var newInfo = new SellingInfo();
            newInfo.m_sellingCard = m_sellingCard;
            newInfo.m_sellingTime = m_sellingTime;
            // OfferPack is a struct, so each added element is a value copy and the clone's list is
            // independent of the original.
            foreach (var oPack in m_offerList)
            {
                newInfo.m_offerList.Add(oPack);
            }
            return newInfo;
        }

        public bool HasOfferer(uint id)
        {
            foreach (var oPack in m_offerList)
            {
                if (oPack.m_offerer == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Like the overload above, but also copies the first matching offer into outPack; outPack
        /// keeps its prior value when nothing matches.
        /// </summary>
        public bool HasOfferer(uint id, ref OfferPack outPack)
        {
            foreach (var oPack in m_offerList)
            {
                if (oPack.m_offerer == id)
                {
                    outPack = oPack;
                    return true;
                }
            }
            return false;
        }
    }
    
    public class BuyingInfo
    {
        public OfferPack m_buyingTarget;
        public int m_buyingOffer;
        public DateTime m_buyingTime;

        public BuyingInfo Clone()
        {
            return new BuyingInfo()
            {
                m_buyingTarget= m_buyingTarget,
                m_buyingOffer = m_buyingOffer,
                m_buyingTime = m_buyingTime,
            };
        }

        /// <summary>
        /// Overwrites all three fields from info, which must not be null.
        /// </summary>
        public void CopyFrom(BuyingInfo info)
        {
            m_buyingTarget = info.m_buyingTarget;
            m_buyingOffer = info.m_buyingOffer;
            m_buyingTime = info.m_buyingTime;
        }
    };
    
    /// <summary>
    /// Pairs an offering player's ID with the card ID offered.
    /// </summary>
    public struct OfferPack
    {
        public uint m_offerer;
        public int m_offering;
    };
}
