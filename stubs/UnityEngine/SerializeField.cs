// Stand-in for the Unity engine (UnityEngine): the attribute that makes a private field serialized.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
