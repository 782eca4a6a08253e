// Stand-in for the Unity engine (UnityEngine): the attribute that hides a field from the inspector.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
