using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Tellebex.Library.GameData
{
    /// <summary>
    /// A table row, found by its reference.
    /// </summary>
    public class Entity
    {
        public string reference;
    }

    /// <summary>
    /// Lets the store load a table without knowing its row type.
    /// </summary>
    public abstract class Table
    {
        public abstract void Load(string json);
    }

    /// <summary>
    /// Rows of one type, loaded from a JSON array of rows.
    /// </summary>
    public class Table<T> : Table where T : Entity
    {
        private List<T> m_entities = new List<T>();

        public override void Load(string json)
        {
            m_entities = JsonConvert.DeserializeObject<List<T>>(json);
        }

        public T Get(string reference)
        {
            return m_entities.Find(entity => entity.reference == reference);
        }

        public List<T> GetEntities()
        {
            return m_entities;
        }

        public List<string> GetBaseEntities()
        {
            return m_entities.ConvertAll(entity => entity.reference);
        }
    }

    /// <summary>
    /// Each registered table loads from the JSON file in Resources named after it.
    /// </summary>
    public class DataStore
    {
        private Dictionary<string, Table> m_tables = new Dictionary<string, Table>();

        public void RegisterTable(string name, Table table)
        {
            m_tables.Add(name, table);
        }

        public virtual void Initialize()
        { }

        public virtual void LoadContent()
        {
            foreach (KeyValuePair<string, Table> table in m_tables)
            {
                table.Value.Load(Resources.Load<TextAsset>(table.Key).text);
            }
        }
    }

    public class DataStoreController<T> : ReactorController where T : DataStore
    {
        public T m_dataStore;
    }

    /// <summary>
    /// Marks a field that holds the reference of a row in the named table.
    /// </summary>
    public class EntityReferenceAttribute : Attribute
    {
        public string m_table;

        public EntityReferenceAttribute(string table)
        {
            m_table = table;
        }
    }

    /// <summary>
    /// Marks a field that names a table whose rows are of the given type.
    /// </summary>
    public class TableReferenceAttribute : Attribute
    {
        public Type m_type;

        public TableReferenceAttribute(Type type)
        {
            m_type = type;
        }
    }

    /// <summary>
    /// Marks a field that holds a row reference in the table named by the TableReference field.
    /// </summary>
    public class TableEntityReferenceAttribute : Attribute
    { }
}
