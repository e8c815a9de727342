/*
 * Builds a deck from a card collection under a per-element capacity cap and a card-count cap. Each
 * usable card in the collection becomes a CardInfo in a list kept sorted by descending priority,
 * starting from a priority computed from its own stats. While each card is parsed,
 * RelatedSetterAgent records pairwise relation values into a DoubleRelatedMap, and AddProgressive
 * then mirrors them at half strength. Cards are then added one at a time, first from the starting
 * deck and then by repeatedly taking the highest-priority candidate. Each added card raises or
 * lowers the priority of the cards related to it, so the order shifts as the deck grows.
 */
using System;
using System.Collections.Generic;

namespace DeckBuilder
{

public class DeckBuilder
{
    public DeckData m_collection;
    
    /// <summary>
    /// The deck being built; BuildDeck replaces it with a fresh instance and _AddCard adds IDs to
    /// it.
    /// </summary>
    public DeckData m_deckData = new DeckData();

    /// <summary>
    /// Candidates still eligible for adding, highest priority first; a card leaves it when its
    /// copies run out or an add of it is refused.
    /// </summary>
    private SortedCardInfo m_cardInfo = new SortedCardInfo();
    /// <summary>
    /// Relation values between card IDs, filled during BuildDeck and read by _AddCard to shift
    /// candidate priorities.
    /// </summary>
    private DoubleRelatedMap m_doubleMap = new DoubleRelatedMap();

    /// <summary>
    /// Element usage of the deck so far versus the cap passed to BuildDeck; an add is refused if
    /// the sum would exceed the cap.
    /// </summary>
    private Elemental m_currCapacity;
    private Elemental m_maxCapacity;

    /// <summary>
    /// Number of cards in the deck so far versus the card-count cap.
    /// </summary>
    private int m_currCarry;
    private int m_maxCarry;
    private System.Random m_rng = new System.Random();

    /// <summary>
    /// The steps must run in this order. The caps are set before any priority is computed, because
    /// GetInitializePriority reads m_maxCapacity. Every card is parsed before AddProgressive, so
    /// the mirroring sees every relation. The relation map is complete before the first add,
    /// because each add reads it.
    /// </summary>
    public void BuildDeck(DeckData initDeckData, DeckData collection, Elemental capacity, int carry)
    {
        m_deckData = new DeckData();
        m_collection = collection.Clone();

        m_currCapacity = Functions.GetElementalCapacity(m_deckData);
        m_maxCapacity = capacity;
        m_currCarry = m_deckData.m_count;
        m_maxCarry = carry;

        RelatedSetterAgent agent = new RelatedSetterAgent();
        agent.Initialize(m_doubleMap, collection);
        foreach (KeyValuePair<int, int> kvp in collection.m_cardIDMap)
        {
            PropertyField field = DB_Card.GetPropertyFieldByID(kvp.Key);
            // Cards missing from the card table or with a non-positive ID never become candidates,
            // though the relation agent still indexes them.
            if (field == null)
                continue;
            if (field.m_id <= 0)
                continue;
            int priority = GetInitializePriority(field);
            // The copies available are capped by the rarity limit: holding 5 of a card whose
            // rarity limit is 3 allows 3.
            int count = Utils.Min(kvp.Value, DB_Curve.GetLimit(field.m_rarity));
            
            CardInfo ci = new CardInfo(field, priority, count);
            m_cardInfo.AddSorted(ci);
            
            // Parsing lets the card's own rules call the agent's AddRelatedOn methods, recording
            // this card's relations to other cards.
            ci.m_card.ParseCard(agent);
        }
        m_doubleMap.AddProgressive();

        // Retry budget for the random fill below. Each refused add from the starting deck raises
        // it by one, so 3 rejected starting cards leave 103, and the fill stops once that many
        // fill attempts have failed.
        int safeCount = 100;
        foreach (KeyValuePair<int, int> item in initDeckData.m_cardIDMap)
        {
            for (int i = 0; i < item.Value; i++)
            {
                if (!_AddCard(item.Key))
                {
                    safeCount++;
                    if (safeCount < 0)
                        break;
                }
            }
        }
        // Successful adds do not use up the budget; only failed attempts count it down.
        while (safeCount > 0)
        {
            if (!FindRandomCardAndAdd())
                safeCount--;
        }
    }

    /// <summary>
    /// Adds the current top-priority candidate if the count cap and the candidate list allow it,
    /// and returns false when nothing was added. A refused add drops that candidate in _AddCard, so
    /// the next call tries the card below it.
    /// </summary>
    private bool FindRandomCardAndAdd()
    {
        if (m_currCarry < m_maxCarry && m_cardInfo.m_sortedList.Count > 0)
        {
            double pos = m_rng.NextDouble();
            pos = Math.Pow(pos, 1.66) * 10d;

            CardInfo info = m_cardInfo.GetByIndex(0);
            
            if (info != null)
            {
                bool success = _AddCard(info.m_field.m_id);
                return success;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds one copy of cardID when both the count cap and the element cap allow it, then pushes
    /// the card's relation values into candidate priorities. On any refusal (unknown ID, full deck
    /// or exceeded capacity) the card is dropped from the candidate list, so the random fill will
    /// not pick it again. A later starting-deck copy of the same card is still tried, because
    /// membership in the list is not checked.
    /// </summary>
    private bool _AddCard(int cardID)
    {
        PropertyField f = DB_Card.GetPropertyFieldByID(cardID);
        if (f != null && m_currCarry < m_maxCarry)
        {
            {
                Elemental newCapacity = Functions.GetElementalCapacity(f.m_rarity, f.m_element);
                // The sum of current use and this card's element cost is checked against the cap
                // before anything changes, so a refused add leaves the deck and the counters
                // untouched.
                if ((m_currCapacity + newCapacity).LessOrEqualThan(m_maxCapacity))
                {
                    // Each relation value of the added card is added to the target card's
                    // priority. A relation of +300 to card 12 moves card 12 up by 300, and a
                    // negative one moves it down. Targets that are not candidates are ignored by
                    // AddPriorityAndResort.
                    var priorityMap = m_doubleMap.GetPriorityMap(cardID);
                    foreach (var item in priorityMap)
                    {
                        m_cardInfo.AddPriorityAndResort(item.Key, item.Value);
                    }

                    m_deckData.AddID(cardID);

                    m_currCapacity += newCapacity;
                    m_currCarry++;

                    // Uses up one copy; when no copies are left the card leaves the candidate
                    // list.
                    if (m_cardInfo.DecreaseCount(cardID))
                    {
                        if (!(m_currCapacity + newCapacity).LessOrEqualThan(m_maxCapacity))
                            m_cardInfo.RemoveFromList(cardID);
                    }
                    return true;
                }
            }
        }
        m_cardInfo.RemoveFromList(cardID);
        return false;
    }

    /// <summary>
    /// The starting priority combines a rarity and type bonus, a randomized probability term, a
    /// term for each element scaled by that element's cap, an attack-efficiency bonus and a cost
    /// penalty for non-cyclable cards. Example: a common creature starts at 500 + 1307 = 1807, and
    /// with m_probability 60 and a multiplier of 20 it gains 200 more. m_maxCapacity must be set
    /// before this is called.
    /// </summary>
    private int GetInitializePriority(PropertyField field)
    {
        int priority = 0;

        switch (field.m_rarity)
        {
            case CardRarity.CR_Common:
                priority += 500;
                break;
            case CardRarity.CR_Rare:
                priority += 0;
                break;
            case CardRarity.CR_Miracle:
                priority -= 500;
                break;
            case CardRarity.CR_Legendary:
                priority -= 1000;
                break;
        }

        switch (field.m_type)
        {
            case CardType.CT_Creature: 
            case CardType.CT_Sorcery:
                priority += 1307;
                break;
            case CardType.CT_Enchantment:
                priority += 0;
                break;
            case CardType.CT_Trap:
                priority -= 493;
                break;
            case CardType.CT_Ritual:
                priority -= 995;
                break;
        }

        // Random.Next upper bounds are exclusive, so the multiplier is 18 to 21 and off is 45 to
        // 54. A probability below 50 lowers the priority.
        priority += (field.m_probability - 50) * m_rng.Next(18, 22);
        int off = m_rng.Next(45, 55);

        // Each element bit the card has adds (cap for that element − 20) × off. A cap above 20
        // favours the card and a cap below 20 penalizes it: cap 30 with off 50 gives +500, and cap
        // 10 gives −500. A two-element card gets both terms.
        if ((field.m_element & CardElement.CE_Nature) != 0)
        {
            priority += (m_maxCapacity.m_nature - 20) * off;
        }

        if ((field.m_element & CardElement.CE_Fire) != 0)
        {
            priority += (m_maxCapacity.m_fire - 20) * off;
        }

        if ((field.m_element & CardElement.CE_Earth) != 0)
        {
            priority += (m_maxCapacity.m_earth - 20) * off;
        }

        if ((field.m_element & CardElement.CE_Water) != 0)
        {
            priority += (m_maxCapacity.m_water - 20) * off;
        }

        if ((field.m_element & CardElement.CE_Dark) != 0)
        {
            priority += (m_maxCapacity.m_dark - 20) * off;
        }

        if (field.m_attackable)
        {
            switch (field.m_type)
            {
                case CardType.CT_Creature:
                    {
                        // Creature attack is weighted by life with a diminishing return: life 50
                        // gives a = 1 and atk = attack / 1.1. Attack 11 at cost 20 then gives 10 /
                        // 72 ≈ 0.139, which times 500–799 is about +69 to +111.
                        float a = (field.m_life / 50.0f);
                        float atk = field.m_attack * a / (1.0f + a  * 0.1f);
                        priority += Utils.RoundToInt(m_rng.Next(500, 800) * (atk / ((field.m_cost + 100.0f) * 0.6f)));
                    }
                    break;
                // Rituals get no attack bonus; other attackable types use their raw attack over
                // the same cost scale.
                case CardType.CT_Ritual: break;
                default:
                    priority += Utils.RoundToInt(m_rng.Next(500, 800) * (field.m_attack / ((field.m_cost + 100.0f) * 0.6f)));
                    break;
            }
        }

        if (!field.m_cyclable)
        {
            // A quadratic penalty, truncated: cost 20 loses 400 / 50 = 8, and cost 50 loses 50.
            priority -= (int)(field.m_cost * field.m_cost / 50.0f);
        }
        return priority;
    }
}

/// <summary>
/// Directed, additive relation values between card IDs: the outer key is the source card, the inner
/// key is the target, and the value is the accumulated relation.
/// </summary>
public class DoubleRelatedMap
{
    private Dictionary<int, Dictionary<int, int>> m_doubleMap = new Dictionary<int, Dictionary<int, int>>();

    public void AddValue(int sourceID, int targetID, int related)
    {//This is just adding a relation value
        Dictionary<int, int> value;
        if (!m_doubleMap.TryGetValue(sourceID, out value))
        {
            value = new Dictionary<int, int>();
            m_doubleMap.Add(sourceID, value);
        }

        // Repeated pairs accumulate: +30 and then −10 for the same source and target stores 20.
        if (value.ContainsKey(targetID))
            value[targetID] += related;
        else
            value.Add(targetID, related);
    }
    /// <summary>
    /// Mirrors every relation at half strength: source→target v adds target→source v / 2 with
    /// integer division, so 10 gives 5, 3 gives 1 and 1 gives 0. The halves add to any value
    /// already stored in that direction, and a second call would mirror the mirrored values as
    /// well.
    /// </summary>
    public void AddProgressive()
    {//This works after you adding all of the relations.
        // A snapshot is taken because AddValue changes m_doubleMap, and changing a Dictionary
        // while enumerating it throws. The snapshot also keeps the new halves from being mirrored
        // again in the same pass.
        var cpy = new Dictionary<int, Dictionary<int, int>>();
        foreach (var item in m_doubleMap)
        {
            var d = new Dictionary<int, int>();
            foreach (var item2 in item.Value)
            {
                d.Add(item2.Key, item2.Value);
            }
            cpy.Add(item.Key, d);
        }

        foreach (var item in cpy)
        {
            foreach (var item2 in item.Value)
            {
                AddValue(item2.Key, item.Key, item2.Value / 2);
            }
        }
    }

    public int GetRelatedValue(int sourceID, int targetID)
    {//This is geting final value.
        Dictionary<int, int> value;
        int related;

        if (m_doubleMap.TryGetValue(sourceID, out value))
        {
            if (value.TryGetValue(targetID, out related))
                return related;
        }

        return 0;
    }

    /// <summary>
    /// Returns the stored inner dictionary itself rather than a copy, so changes made by the caller
    /// change the map. An unknown source gets a new empty dictionary.
    /// </summary>
    public Dictionary<int, int> GetPriorityMap(int sourceID)
    {
        Dictionary<int, int> priorityMap;
        if (m_doubleMap.TryGetValue(sourceID, out priorityMap))
        {
            return priorityMap;
        }
        return new Dictionary<int, int>();
    }
}
/// <summary>
/// Indexes the collection's cards by type, element, race and attackability, so that card parsing
/// can add a relation from one card to every card in a group at once. Each AddRelatedOn method
/// writes source→target values into the shared DoubleRelatedMap. Initialize must run before any
/// card is parsed, or the groups are empty and the calls add nothing.
/// </summary>
public class RelatedSetterAgent
{
    public DoubleRelatedMap m_doubleMap;
    private Dictionary<CardType, List<int>> m_typeToID = new Dictionary<CardType, List<int>>();
    private Dictionary<CardElement, List<int>> m_elementToID = new Dictionary<CardElement, List<int>>();
    private Dictionary<int, List<int>> m_raceToID = new Dictionary<int, List<int>>();
    private List<int> m_attackableID = new List<int>();
    private List<PropertyField> m_usedPropField = new List<PropertyField>();

    public void Initialize(DoubleRelatedMap doubleMap, DeckData collection)
    {
        m_doubleMap = doubleMap;
        foreach (var item in collection.m_cardIDMap)
        {
            var field = DB_Card.GetPropertyFieldByID(item.Key);
            if (field == null)
                continue;
            AddToType(field.m_type, field.m_id);
            {
                // A card is listed under each of the five element bits it carries, so a
                // two-element card appears in two lists; a card with none of them is in no element
                // list.
                int cnt = 0;
                if ((field.m_element & CardElement.CE_Nature) != 0) cnt++;
                if ((field.m_element & CardElement.CE_Fire) != 0) cnt++;
                if ((field.m_element & CardElement.CE_Earth) != 0) cnt++;
                if ((field.m_element & CardElement.CE_Water) != 0) cnt++;
                if ((field.m_element & CardElement.CE_Dark) != 0) cnt++;
                if (cnt > 0)
                {
                    if ((field.m_element & CardElement.CE_Nature) != 0) AddToElement(CardElement.CE_Nature, field.m_id);
                    if ((field.m_element & CardElement.CE_Fire) != 0) AddToElement(CardElement.CE_Fire, field.m_id);
                    if ((field.m_element & CardElement.CE_Earth) != 0) AddToElement(CardElement.CE_Earth, field.m_id);
                    if ((field.m_element & CardElement.CE_Water) != 0) AddToElement(CardElement.CE_Water, field.m_id);
                    if ((field.m_element & CardElement.CE_Dark) != 0) AddToElement(CardElement.CE_Dark, field.m_id);
                }
            }
            AddToRace(field.m_raceID, field.m_id);
            if (field.m_attackable)
                m_attackableID.Add(field.m_id);

            m_usedPropField.Add(field);
        }
    }

    /// <summary>
    /// Only types seen in the collection have a list, so an unknown type adds nothing. If the
    /// source card belongs to the group, it also gets a relation to itself.
    /// </summary>
    public void AddRelatedOnType(int sourceID, CardType type, int related)
    {
        List<int> relatedTargets;
        if (m_typeToID.TryGetValue(type, out relatedTargets))
        {
            foreach (var target in relatedTargets)
            {
                m_doubleMap.AddValue(sourceID, target, related);
            }
        }
    }
    /// <summary>
    /// Each element bit in elem is handled separately, so a target listed under two of the given
    /// elements receives the value twice.
    /// </summary>
    public void AddRelatedOnElement(int sourceID, CardElement elem, int related)
    {
        if ((elem & CardElement.CE_Nature) != 0)
        {
            _AddRelatedOnCertainElement(sourceID, CardElement.CE_Nature, related);
        }

        if ((elem & CardElement.CE_Fire) != 0)
        {
            _AddRelatedOnCertainElement(sourceID, CardElement.CE_Fire, related);
        }

        if ((elem & CardElement.CE_Earth) != 0)
        {
            _AddRelatedOnCertainElement(sourceID, CardElement.CE_Earth, related);
        }

        if ((elem & CardElement.CE_Water) != 0)
        {
            _AddRelatedOnCertainElement(sourceID, CardElement.CE_Water, related);
        }

        if ((elem & CardElement.CE_Dark) != 0)
        {
            _AddRelatedOnCertainElement(sourceID, CardElement.CE_Dark, related);
        }
    }
    private void _AddRelatedOnCertainElement(int sourceID, CardElement elem, int related)
    {
        List<int> relatedTargets;
        if (m_elementToID.TryGetValue(elem, out relatedTargets))
        {
            foreach (var target in relatedTargets)
            {
                m_doubleMap.AddValue(sourceID, target, related);
            }
        }
    }
    public void AddRelatedOnRace(int sourceID, int raceID, int related)
    {
        List<int> relatedTargets;
        if (m_raceToID.TryGetValue(raceID, out relatedTargets))
        {
            foreach (var target in relatedTargets)
            {
                m_doubleMap.AddValue(sourceID, target, related);
            }
        }
    }
    public void AddRelatedOnAttackable(int sourceID, int raceID, int related)
    {
        foreach (var item in m_attackableID)
        {
            m_doubleMap.AddValue(sourceID, item, related);
        }
    }
    public void AddRelatedOnCardID(int sourceID, int targetID, int related)
    {
        m_doubleMap.AddValue(sourceID, targetID, related);
    }
    /// <summary>
    /// Unlike the other group methods, this one tests every indexed field with the delegate at call
    /// time.
    /// </summary>
    public void AddRelatedOnCondition(int sourceID, OnCondition condition, int related)
    {
        foreach (var item in m_usedPropField)
        {
            if (condition(item))
                m_doubleMap.AddValue(sourceID, item.m_id, related);
        }
    }

    public delegate bool OnCondition(PropertyField propField);

    void AddToType(CardType type, int id)
    {
        List<int> targets;
        if (!m_typeToID.TryGetValue(type, out targets))
        {
            targets = new List<int>();
            m_typeToID.Add(type, targets);
        }
        targets.Add(id);
    }
    void AddToElement(CardElement elem, int id)
    {
        List<int> targets;
        if (!m_elementToID.TryGetValue(elem, out targets))
        {
            targets = new List<int>();
            m_elementToID.Add(elem, targets);
        }
        targets.Add(id);
    }
    void AddToRace(int raceID, int id)
    {
        List<int> targets;
        if (!m_raceToID.TryGetValue(raceID, out targets))
        {
            targets = new List<int>();
            m_raceToID.Add(raceID, targets);
        }
        targets.Add(id);
    }
}

/// <summary>
/// One candidate card: its table fields, an instance used for parsing, its current priority and how
/// many more copies may be added.
/// </summary>
public class CardInfo
{
    public PropertyField m_field;
    public Card m_card;
    public int m_priority;
    public int m_leftCount;

    public CardInfo(PropertyField field, int priority, int count)
    {
        m_field = field;
        m_card = DB_Card.CreateCardInstanceByID<Card>(field.m_id);
        m_priority = priority;
        m_leftCount = count;
    }
}
    
/// <summary>
/// Candidates in a linked list kept in descending priority, plus an ID-to-node map so that one
/// card's node can be found and moved without a scan. Removing a card for good goes through
/// RemoveFromList, which updates both structures.
/// </summary>
public class SortedCardInfo
{
    public LinkedList<CardInfo> m_sortedList = new LinkedList<CardInfo>();
    public Dictionary<int, LinkedListNode<CardInfo>> m_nodeMap = new Dictionary<int, LinkedListNode<CardInfo>>();

    public void AddSorted(CardInfo info)
    {
        LinkedListNode<CardInfo> node = null;
        if (m_sortedList.Count == 0)
        {
            node = m_sortedList.AddLast(info);
        }
        else
        {
            var iter = m_sortedList.First;
            // The walk passes only strictly higher priorities, so a new card lands ahead of equal
            // ones: inserting 500 into 900, 500, 400 gives 900, 500 (new), 500, 400.
            while (iter != null && iter.Value.m_priority > info.m_priority)
            {
                iter = iter.Next;
            }
            if (iter != null)
            {
                node = m_sortedList.AddBefore(iter, info);
            }
            else
            {
                node = m_sortedList.AddLast(info);
            }
        }

        // Dictionary.Add throws if the same card ID is added twice.
        m_nodeMap.Add(info.m_field.m_id, node);
    }

    /// <summary>
    /// Changes one card's priority and moves its node to keep the descending order; unknown IDs are
    /// ignored. Example: in 900, 700, 400, adding +400 to the last card gives 800, which passes 700
    /// and stops after 900, leaving 900, 800, 700.
    /// </summary>
    public void AddPriorityAndResort(int id, int addedPriority)
    {
        LinkedListNode<CardInfo> node;
        if (m_nodeMap.TryGetValue(id, out node))
        {
            bool st = node.Previous != null && node.Previous.Value.m_priority < node.Value.m_priority;

            node.Value.m_priority += addedPriority;
            int priority = node.Value.m_priority;
            if (node.Previous != null && node.Previous.Value.m_priority < node.Value.m_priority)
            {//lower than previous -> try to find right location for this node
                LinkedListNode<CardInfo> iter = node.Previous;
                while (iter != null && iter.Value.m_priority < priority)
                {
                    iter = iter.Previous;
                }

                // The same node object is detached and reinserted, so its entry in m_nodeMap stays
                // valid.
                m_sortedList.Remove(node);
                if (iter != null)
                {
                    m_sortedList.AddAfter(iter, node);
                }
                else
                {
                    m_sortedList.AddFirst(node);
                }
            }
            else if (node.Next != null && node.Next.Value.m_priority > node.Value.m_priority)
            {
                LinkedListNode<CardInfo> iter = node.Next;
                // Moving down stops before the first node that is not higher than the new
                // priority, so the card lands ahead of equal ones, as in AddSorted.
                while (iter != null && iter.Value.m_priority > priority)
                {
                    iter = iter.Next;
                }

                m_sortedList.Remove(node);
                if (iter != null)
                {
                    m_sortedList.AddBefore(iter, node);
                }
                else
                {
                    m_sortedList.AddLast(node);
                }
            }
        }
    }

    /// <summary>
    /// Index 0 on an empty list gives null, and an index past the end gives the last card instead
    /// of failing.
    /// </summary>
    public CardInfo GetByIndex(int index)
    {
        if (index < m_sortedList.Count)
            return m_sortedList.GetByIndex(index);
        else if (index == 0)
            return null;
        else
            return m_sortedList.Last.Value;
    }

    /// <summary>
    /// Uses up one copy; at zero or below, the card leaves both the list and the map.
    /// </summary>
    public bool DecreaseCount(int cardID)
    {
        if (m_nodeMap.ContainsKey(cardID))
        {
            var info = m_nodeMap[cardID].Value;
            info.m_leftCount--;

            if (info.m_leftCount <= 0)
            {
                RemoveFromList(cardID);
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Does nothing for an ID that was already removed, so callers may remove a card without
    /// checking first.
    /// </summary>
    public void RemoveFromList(int cardID)
    {
        if (m_nodeMap.ContainsKey(cardID))
        {
            LinkedListNode<CardInfo> node = m_nodeMap[cardID];
            m_sortedList.Remove(node);
            m_nodeMap.Remove(cardID);
        }
    }
}
}
