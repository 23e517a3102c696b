namespace Utilities.Jallerio
{
    public delegate void VoidDelegate();

    public delegate void StringDelegate(string value);

    public delegate void IntegerDelegate(int value);

    public delegate void FloatDelegate(float value);
}
