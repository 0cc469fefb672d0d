using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A club list: keeps the records and one card per record under the container; clicking a card
/// picks the record.
/// </summary>
public abstract class ClubCardSpawner<T> : MonoBehaviour where T : class
{
    [SerializeField]
    private Button cardPrefab;
    [SerializeField]
    private Transform container;

    protected readonly List<T> records = new List<T>();
    private readonly List<Button> cards = new List<Button>();

    protected abstract string NameOf(T record);

    protected abstract void Pick(T record);

    protected void Add(T record)
    {
        Button card = Instantiate(cardPrefab, container);
        card.onClick.AddListener(() => Pick(record));
        records.Add(record);
        cards.Add(card);
        SetName(card, NameOf(record));
    }

    protected void Delete(T record)
    {
        int index = records.IndexOf(record);
        if (index < 0)
            return;
        Destroy(cards[index].gameObject);
        records.RemoveAt(index);
        cards.RemoveAt(index);
    }

    protected void Clear()
    {
        foreach (Button card in cards)
        {
            Destroy(card.gameObject);
        }
        records.Clear();
        cards.Clear();
    }

    private void Update()
    {
        // An edited name is changed on the record itself, so the cards follow it here.
        for (int i = 0; i < cards.Count; i++)
        {
            SetName(cards[i], NameOf(records[i]));
        }
    }

    /// <summary>
    /// The card's label, and its object name, show the record's name.
    /// </summary>
    private static void SetName(Button card, string name)
    {
        if (name == null || card.gameObject.name == name)
            return;
        card.gameObject.name = name;
        Text label = card.GetComponentInChildren<Text>();
        if (label != null)
        {
            label.text = name;
        }
    }
}
