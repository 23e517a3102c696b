namespace Jallerio
{
    public delegate void VoidDelegate();
}
