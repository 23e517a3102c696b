/*
 * Holds one placed gimmick: a fresh GUID key, its owning object, a position, a category and a
 * number. Setting CurrentNumber calls SetCurrentNumberDelegate so the owner can react to
 * renumbering.
 */
using System;
using UnityEngine;
using Utilities.Jallerio;

public sealed class GimmickDetail
{
    private int currentNumber;
    public VoidDelegate SetCurrentNumberDelegate;

    public GimmickDetail(Vector3 position, GameObject selfObject)
    {
        SpecialGimmickCategory = SpecialGimmickCategories.None;
        // A new GUID per instance means two details for the same object still get different keys.
        Guid guid = Guid.NewGuid();
        UniqueKey = guid.ToString();
        SelfObject = selfObject;
        Position = position;
    }

    public SpecialGimmickCategories SpecialGimmickCategory { get; set; }

    public int CurrentNumber
    {
        get
        {
            return currentNumber;
        }
        set
        {
            currentNumber = value;
            // The delegate fires on every set, even when the value does not change.
            if (SetCurrentNumberDelegate != null)
            {
                SetCurrentNumberDelegate();
            }
        }
    }

    public GameObject SelfObject { get; private set; }

    public string UniqueKey { get; private set; }

    public Vector3 Position { get; set; }

    public enum SpecialGimmickCategories
    {
        None = 0,
        Well = 1,
    }
}
