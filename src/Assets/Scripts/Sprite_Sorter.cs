/*
 * Lets toggles re-sort the cards laid out in a set of UIGrids. Each public OnToggle handler, when
 * its toggle turns on, stores one of the private comparers in m_selectedSorter and calls
 * SetToTarget. SetToTarget installs that comparer as every grid's custom sort and repositions the
 * grid. Each criterion has an L comparer that orders ascending by the card's enum or cost value
 * and an R comparer that reverses it, and children without a Sprite_StaticCard go after cards.
 * Awake fills in the captions of the buttons and labels.
 */
using SortComparer = System.Comparison<UnityEngine.Transform>;

public class Sprite_Sorter : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Comparer shared by all grids in m_sortTarget; each toggle replaces it, and the
    /// acquisition-time toggle sets it to null.
    /// </summary>
    private SortComparer m_selectedSorter;

    /// <summary>
    /// Every grid in this list receives the same comparer and is repositioned together.
    /// </summary>
    public System.Collections.Generic.List<UIGrid> m_sortTarget;

    private void Awake()
    {
        // Captions are found by child path, so if a child is renamed or moved, Find returns null
        // and the GetComponent call on that line throws.
        this.transform.Find("Label"          ).GetComponent<UILabel>().text = "排序方式";
        this.transform.Find("S2B"            ).GetComponent<UILabel>().text = "小->大";
        this.transform.Find("B2S"            ).GetComponent<UILabel>().text = "大->小";
        this.transform.Find("Newest/Label"   ).GetComponent<UILabel>().text = "入手時間";
        this.transform.Find("S2B/Element/Label").GetComponent<UILabel>().text = "元素類型";
        this.transform.Find("S2B/Type/Label"   ).GetComponent<UILabel>().text = "卡片種類";
        this.transform.Find("S2B/Cost/Label"   ).GetComponent<UILabel>().text = "法力消耗";
        this.transform.Find("S2B/Rarity/Label" ).GetComponent<UILabel>().text = "稀有度";
        this.transform.Find("B2S/Element/Label").GetComponent<UILabel>().text = "元素類型";
        this.transform.Find("B2S/Type/Label"   ).GetComponent<UILabel>().text = "卡片種類";
        this.transform.Find("B2S/Cost/Label"   ).GetComponent<UILabel>().text = "法力消耗";
        this.transform.Find("B2S/Rarity/Label" ).GetComponent<UILabel>().text = "稀有度";
    }

    private void SetToTarget()
    {
        // 設定排序器
        this.m_sortTarget.ForEach(
            (System.Action<UIGrid>)(
                (UIGrid grid) =>
                {
                    // Custom sorting makes the grid use onCustomSort, and Reposition then lays the
                    // children out again with the comparer just stored.
                    grid.sorting = UIGrid.Sorting.Custom;
                    grid.onCustomSort = this.m_selectedSorter;
                    grid.Reposition();
                }
            )
        );
        // The click sound plays once per selection, not once per grid.
        SoundPlayer.Play("00_System/Click");
    }

    public void OnToggleElementL(UIToggle toggle)
    {
        // 按元素類型排序，先自然後神秘
        if (toggle.value)
        {
            // The handler runs only when the toggle is on, so a toggle being switched off does not
            // re-sort.
            this.m_selectedSorter = this.CompareByElementL;
            this.SetToTarget();
        }
    }

    private int CompareByElementL(UnityEngine.Transform t1, UnityEngine.Transform t2)
    {
        Sprite_StaticCard scc1 = t1.GetComponent<Sprite_StaticCard>();
        Sprite_StaticCard scc2 = t2.GetComponent<Sprite_StaticCard>();
        // A child without a card counts as larger, so it is placed after cards; t1 is checked
        // before t2.
        if (scc1 == null)
        {
            return 1;
        }
        if (scc2 == null)
        {
            return -1;
        }
        CardElement c1 = scc1.m_propField.m_element;
        CardElement c2 = scc2.m_propField.m_element;
        // Subtracting the enum values gives their numeric order, so the lower element value sorts
        // first.
        return c1 - c2;
    }

    public void OnToggleElementR(UIToggle toggle)
    {
        // 按元素類型排序，先神秘後自然
        if (toggle.value)
        {
            this.m_selectedSorter = this.CompareByElementR;
            this.SetToTarget();
        }
    }

    private int CompareByElementR(UnityEngine.Transform t1, UnityEngine.Transform t2)
    {
        Sprite_StaticCard scc1 = t1.GetComponent<Sprite_StaticCard>();
        Sprite_StaticCard scc2 = t2.GetComponent<Sprite_StaticCard>();
        if (scc1 == null)
        {
            return 1;
        }
        if (scc2 == null)
        {
            return -1;
        }
        CardElement c1 = scc1.m_propField.m_element;
        CardElement c2 = scc2.m_propField.m_element;
        // The operands are swapped relative to CompareByElementL, so the higher element value
        // sorts first.
        return c2 - c1;
    }

    public void OnToggleTypeL(UIToggle toggle)
    {
        // 按卡片類型排序，先生物後陷阱
        if (toggle.value)
        {
            this.m_selectedSorter = this.CompareByTypeL;
            this.SetToTarget();
        }
    }

    private int CompareByTypeL(UnityEngine.Transform t1, UnityEngine.Transform t2)
    {
        Sprite_StaticCard scc1 = t1.GetComponent<Sprite_StaticCard>();
        Sprite_StaticCard scc2 = t2.GetComponent<Sprite_StaticCard>();
        if (scc1 == null)
        {
            return 1;
        }
        if (scc2 == null)
        {
            return -1;
        }
        CardType t_1 = scc1.m_propField.m_type;
        CardType t_2 = scc2.m_propField.m_type;
        // The lower CardType value sorts first; CompareByTypeR swaps the operands.
        return t_1 - t_2;
    }

    public void OnToggleTypeR(UIToggle toggle)
    {
        // 按卡片類型排序，先陷阱後生物
        if (toggle.value)
        {
            this.m_selectedSorter = this.CompareByTypeR;
            this.SetToTarget();
        }
    }

    private int CompareByTypeR(UnityEngine.Transform t1, UnityEngine.Transform t2)
    {
        Sprite_StaticCard scc1 = t1.GetComponent<Sprite_StaticCard>();
        Sprite_StaticCard scc2 = t2.GetComponent<Sprite_StaticCard>();
        if (scc1 == null)
        {
            return 1;
        }
        if (scc2 == null)
        {
            return -1;
        }
        CardType t_1 = scc1.m_propField.m_type;
        CardType t_2 = scc2.m_propField.m_type;
        return t_2 - t_1;
    }

    public void OnToggleCostL(UIToggle toggle)
    {
        // 按法力消耗排序，法力消耗少的排前面
        if (toggle.value)
        {
            this.m_selectedSorter = this.CompareByCostL;
            this.SetToTarget();
        }
    }

    private int CompareByCostL(UnityEngine.Transform t1, UnityEngine.Transform t2)
    {
        Sprite_StaticCard scc1 = t1.GetComponent<Sprite_StaticCard>();
        Sprite_StaticCard scc2 = t2.GetComponent<Sprite_StaticCard>();
        if (scc1 == null)
        {
            return 1;
        }
        if (scc2 == null)
        {
            return -1;
        }
        float f1 = scc1.m_propField.m_cost;
        float f2 = scc2.m_propField.m_cost;
        // The float difference is cast to int, which truncates toward zero. Costs 3.5 and 3.0 give
        // (int)0.5 = 0 and compare equal, while 5 and 3 give 2.
        return (int)(f1 - f2);
    }

    public void OnToggleCostR(UIToggle toggle)
    {
        // 按法力消耗排序，法力消耗多的排前面
        if (toggle.value)
        {
            this.m_selectedSorter = this.CompareByCostR;
            this.SetToTarget();
        }
    }

    private int CompareByCostR(UnityEngine.Transform t1, UnityEngine.Transform t2)
    {
        Sprite_StaticCard scc1 = t1.GetComponent<Sprite_StaticCard>();
        Sprite_StaticCard scc2 = t2.GetComponent<Sprite_StaticCard>();
        if (scc1 == null)
        {
            return 1;
        }
        if (scc2 == null)
        {
            return -1;
        }
        float f1 = scc1.m_propField.m_cost;
        float f2 = scc2.m_propField.m_cost;
        // The operands are reversed, so the higher cost sorts first, with the same truncation as
        // CompareByCostL.
        return (int)(f2 - f1);
    }

    public void OnToggleRarityL(UIToggle toggle)
    {
        // 按稀有度排序，先常規，後傳說
        if (toggle.value)
        {
            this.m_selectedSorter = this.CompareByRarityL;
            this.SetToTarget();
        }
    }

    private int CompareByRarityL(UnityEngine.Transform t1, UnityEngine.Transform t2)
    {
        Sprite_StaticCard scc1 = t1.GetComponent<Sprite_StaticCard>();
        Sprite_StaticCard scc2 = t2.GetComponent<Sprite_StaticCard>();
        if (scc1 == null)
        {
            return 1;
        }
        if (scc2 == null)
        {
            return -1;
        }
        CardRarity r1 = scc1.m_propField.m_rarity;
        CardRarity r2 = scc2.m_propField.m_rarity;
        // The lower CardRarity value sorts first; CompareByRarityR reverses this.
        return r1 - r2;
    }

    public void OnToggleRarityR(UIToggle toggle)
    {
        //按稀有度排序，先傳說後常規
        if (toggle.value)
        {
            this.m_selectedSorter = this.CompareByRarityR;
            this.SetToTarget();
        }
    }

    private int CompareByRarityR(UnityEngine.Transform t1, UnityEngine.Transform t2)
    {
        Sprite_StaticCard scc1 = t1.GetComponent<Sprite_StaticCard>();
        Sprite_StaticCard scc2 = t2.GetComponent<Sprite_StaticCard>();
        if (scc1 == null)
        {
            return 1;
        }
        if (scc2 == null)
        {
            return -1;
        }
        CardRarity r1 = scc1.m_propField.m_rarity;
        CardRarity r2 = scc2.m_propField.m_rarity;
        return r2 - r1;
    }

    public void OnToggleTime(UIToggle toggle)
    {
        // Toggle為true，即Toggle在啟動狀態，切換入手時間
        // Toggle為false，即Toggle在關閉狀態，啥也不幹
        if (toggle.value)
        {
            // Clearing the comparer leaves the grids on Custom sorting with no comparer, so the
            // order that results depends on UIGrid.
            this.m_selectedSorter = null;
            this.SetToTarget();
        }
    }
}
