/*
 * Base for objects placed on cells; subclasses report their kind through Type().
 */
using System;
using UnityEngine;

public abstract class BaseObject
{
    public Cell[] StandedCells = null;

    public abstract ObjType Type();
}
