// Stand-in for the Unity engine (UnityEngine.Internal): the namespace of the engine's internal attributes, which game code imports.
namespace UnityEngine.Internal
{
}
