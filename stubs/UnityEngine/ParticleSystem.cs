// Stand-in for UnityEngine's ParticleSystem (Unity isn't available here): it holds its start colour
// and emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        MinMaxGradient startColor = new MinMaxGradient(Color.white, Color.white);

        /// <summary>A view of this system, as in Unity: its setters write into the system.</summary>
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }
        }

        public struct MinMaxGradient
        {
            public Color colorMin;
            public Color colorMax;

            public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; }
        }
    }
}
