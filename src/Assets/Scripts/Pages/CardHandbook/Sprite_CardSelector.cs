/*
 * Shows the card whose id is typed in the child Label. OnIDChanged parses the label text as an
 * integer and passes it to the child Card, skipping empty text.
 */
using UnityEngine;
using System;

public class Sprite_CardSelector : MonoBehaviour
{
    private void Awake()
    {
        DB_Card.InitializeDB();
    }

    public void OnIDChanged()
    {
        UILabel label = transform.Find("Label").GetComponent<UILabel>();
        Sprite_StaticCard card = transform.Find("Card").GetComponent<Sprite_StaticCard>();
        if (label != null && label.text != null && label.text != string.Empty)
        {
            int id = Convert.ToInt32(label.text);
            card.SetInfo(id);
        }
    }
}
