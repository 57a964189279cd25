/*
 * Wraps a GDPrize row; Items exposes the row's own list, and GetTransaction rolls a quantity for
 * each item.
 */
using System.Collections.Generic;
using Facebook.Unity;

public class Prize
{
    private GDPrize m_prize;

    public Prize(GDPrize prize)
    {
        m_prize = prize;
    }

    public List<GDPrize.itemData> Items
    {
        get
        {
            return m_prize.items;
        }
    }


    /// <summary>
    /// Sums rolled quantities per item name, so an item listed twice with ranges 1–1 and 2–2 yields
    /// one entry of 3. The result has the same type that Analytics.LogTransaction takes for its
    /// items.
    /// </summary>
    public Dictionary<string, int> GetTransaction()
    {
        Dictionary<string, int> transaction = new Dictionary<string, int>();

        foreach(GDPrize.itemData item in m_prize.items)
        {
            if(transaction.ContainsKey(item.itemName) == false)
            {
                transaction.Add(item.itemName, 0);
            }

            transaction[item.itemName] += item.GetQuantity();
        }

        return transaction;
    }
}
