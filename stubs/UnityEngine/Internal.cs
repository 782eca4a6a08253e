// Stand-in for the Unity engine (UnityEngine.Internal): the namespace of the engine's internal attributes, which
// game code imports; it holds one, so that the namespace exists in the built assembly.
namespace UnityEngine.Internal
{
    public sealed class DefaultValueAttribute : System.Attribute
    {
        public DefaultValueAttribute(string value)
        {
        }
    }
}
