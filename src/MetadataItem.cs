/*
 * Keeps every value as a double under a string key and converts it on read; each setter saves the
 * whole inventory, so every SetFloat or SetInt call writes PlayerPrefs and sends the inventory to
 * the server.
 */
using System.Collections.Generic;

namespace BaseReactorItems
{
    /// <summary>
    /// An inventory item: a quantity and values by key, saved with the inventory.
    /// </summary>
    public class MetadataItem
    {
        public string reference;
        public int quantity;
        public Dictionary<string, double> m_values = new Dictionary<string, double>();

        public float GetFloat(string key, float defaultValue)
        {
            return m_values.TryGetValue(key, out double value) ? (float)value : defaultValue;
        }

        public void SetFloat(string key, float value)
        {
            m_values[key] = value;
            Stax.Get().m_inventory.Save();
        }

        public int GetInt(string key, int defaultValue)
        {
            // The cast truncates toward zero, so a stored 2.9 reads back as 2.
            return m_values.TryGetValue(key, out double value) ? (int)value : defaultValue;
        }

        public void SetInt(string key, int value)
        {
            m_values[key] = value;
            Stax.Get().m_inventory.Save();
        }
    }
}
