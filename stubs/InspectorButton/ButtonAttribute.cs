// Stand-in for the inspector-button editor extension: the attribute only marks a field here.
using System;

[AttributeUsage(AttributeTargets.Field)]
public sealed class ButtonAttribute : Attribute
{
    public ButtonAttribute(string methodName, string label) { }
}
