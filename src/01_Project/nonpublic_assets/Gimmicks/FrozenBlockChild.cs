/*
 * A trigger child that only turns on isTrigerFoot when it starts.
 */
using UnityEngine;

public class FrozenBlockChild : SpecialBlockTriger
{
    void Start () {
        isTrigerFoot = true;
    }
}
