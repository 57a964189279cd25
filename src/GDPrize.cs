/*
 * Prize data row listing items, each with a GDItem reference and a quantity range.
 */
using System.Collections.Generic;
using UnityEngine;
using Tellebex.Library.GameData;
using static GDPrize;

public class GDPrize : Entity
{
    public List<itemData> items = new List<itemData>();

    [System.Serializable]
    public class itemData
    {
        [EntityReference("GDItem")]
        public string itemName;
        public int min;
        public int max;

        public itemData()
        {
        }

        public itemData(string name, int qty)
        {
            itemName = name;
            min = max = qty;
        }

        /// <summary>
        /// Unity's integer Random.Range excludes max, so min 1 and max 3 yield 1 or 2; equal bounds
        /// return that value.
        /// </summary>
        public int GetQuantity()
        {
            return Random.Range(min, max);
        }
    }
}
