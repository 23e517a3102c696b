/*
 * Holds a drawn Parts item plus a flag marking it as new.
 */
using UnityEngine;

public class GachaData {

    public Parts Parts;
    public bool IsNew;

    public GachaData(Parts parts, bool isNew)
    {
        this.Parts = parts;
        this.IsNew = isNew;
    }
}
