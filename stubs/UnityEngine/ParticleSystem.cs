// Stand-in for the Unity engine (UnityEngine): particle effects. Nothing is drawn; a system plays for its duration.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float duration;
        public float emissionRate;
        public bool loop;
        float start_ = -1f;

        public void Play()
        {
            start_ = Time.time;
        }

        public void Stop()
        {
            start_ = -1f;
        }

        public bool IsAlive(bool withChildren)
        {
            return start_ >= 0 && (loop || Time.time - start_ < duration);
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh;
    }
}
