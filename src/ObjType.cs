/// <summary>
/// Kind of object placed on a cell.
/// </summary>
public enum ObjType
{
    flower,
    building
}
