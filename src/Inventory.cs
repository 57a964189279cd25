using System.Collections.Generic;
using BaseReactorItems;
using GameSparks.Api.Requests;
using GameSparks.Core;
using Newtonsoft.Json;
using UnityEngine;

namespace Reactor5.Library.Inventory
{
    /// <summary>
    /// The player's items by reference, saved per user id in PlayerPrefs with a copy on the server.
    /// </summary>
    public class Inventory : ReactorController
    {
        public delegate string GetUserID();

        public Dictionary<string, MetadataItem> m_items = new Dictionary<string, MetadataItem>();

        private GetUserID m_getUserID;

        public Inventory(GetUserID getUserID)
        {
            m_getUserID = getUserID;
        }

        /// <summary>
        /// Makes the item when missing; an item loaded as plain data becomes a T with the same values.
        /// </summary>
        public T Get<T>(string reference) where T : MetadataItem, new()
        {
            MetadataItem item;
            m_items.TryGetValue(reference, out item);
            if (item is T)
            {
                return (T)item;
            }

            T typedItem = new T();
            typedItem.reference = reference;
            if (item != null)
            {
                typedItem.quantity = item.quantity;
                typedItem.m_values = item.m_values;
            }
            m_items[reference] = typedItem;
            return typedItem;
        }

        public int Quantity(string reference)
        {
            MetadataItem item;
            return m_items.TryGetValue(reference, out item) ? item.quantity : 0;
        }

        public string SoftCurrency()
        {
            return "coins";
        }

        public void Transaction(string type, string source, string reference, int quantity)
        {
            Transaction(type, source, new Dictionary<string, int> { { reference, quantity } });
        }

        /// <summary>
        /// Adds each quantity, reports the transaction with the soft currency before and after, and saves.
        /// </summary>
        public void Transaction(string type, string source, Dictionary<string, int> items)
        {
            int before = Quantity(SoftCurrency());
            foreach (KeyValuePair<string, int> entry in items)
            {
                Get<MetadataItem>(entry.Key).quantity += entry.Value;
            }
            Stax.Get().m_analytics.LogTransaction(type, source, items, before, Quantity(SoftCurrency()));
            Save();
        }

        public void OnUserIDChanged()
        {
            Load(PlayerPrefs.GetString(PrefsKey(), "{}"));
        }

        /// <summary>
        /// Takes the server's copy when the account details carry one.
        /// </summary>
        public void OnQueryComplete(GSData scriptData)
        {
            string json = scriptData != null ? scriptData.GetString("inventory") : null;
            if (json != null)
            {
                Load(json);
            }
        }

        public void Save()
        {
            string json = JsonConvert.SerializeObject(m_items);
            PlayerPrefs.SetString(PrefsKey(), json);
            PlayerPrefs.Save();
            new LogEventRequest().SetEventKey("SAVE_INVENTORY").SetEventAttribute("DATA", json).Send((response) =>
            {
                if (response.HasErrors)
                {
                    Debug.LogError(response.JSONString);
                }
            });
        }

        private void Load(string json)
        {
            m_items = JsonConvert.DeserializeObject<Dictionary<string, MetadataItem>>(json);
        }

        private string PrefsKey()
        {
            return "inventory_" + m_getUserID();
        }
    }
}
