using UnityEngine;

namespace Utilities.Nintsuku
{
    public delegate void VoidDelegate();

    public delegate void StringDelegate(string value);

    public delegate void BoolDelegate(bool value);

    public delegate void IntegerDelegate(int value);

    public delegate void GameObjectDelegate(GameObject gameObject);

    public delegate void FloatDelegate(float value);
}
