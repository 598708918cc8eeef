/*
 * Placed object of the building kind, holding a level, a time value and its BuildingSO data.
 */
using UnityEngine;

public class Building : BaseObject
{
    public float Time;

    public int Level;

    private BuildingSO building;

    public override ObjType Type()
    {
        return ObjType.building;
    }
    public BuildingSO GetSO() { return building; }
}
