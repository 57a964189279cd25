/*
 * Item data row. LinkedTable names a table of ItemInterface entities, and LinkedEntity names an
 * entry within that table.
 */
using UnityEngine;
using Tellebex.Library.GameData;

public class GDItem : Entity
{
    public string DisplayName;
    public string IconPath;
    public string PrefabPath;
    [TableReference(typeof(ItemInterface))]
    public string LinkedTable;
    [TableEntityReference]
    public string LinkedEntity;
}
