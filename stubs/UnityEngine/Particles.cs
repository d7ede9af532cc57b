// Stand-in for Unity's ParticleSystem (not the real engine): emitted particles are kept as given; none is simulated or drawn.
using System.Collections.Generic;

namespace UnityEngine {
	// The legacy particle record.
	public struct Particle {
		public Vector3 position, velocity;
		public float size, lifetime;
		public Color32 color;
	}

	public class ParticleSystem : Component {
		public List<Particle> emitted { get; } = new List<Particle>();
		public int particleCount { get { return emitted.Count; } }

		// Default particles: at the system's position, at rest, size 1, living 5 s, white.
		public void Emit(int count) {
			for (int i = 0; i < count; i++)
				emitted.Add(new Particle { position = transform.position, velocity = Vector3.zero, size = 1f, lifetime = 5f, color = new Color32(255, 255, 255, 255) });
		}
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color) {
			emitted.Add(new Particle { position = position, velocity = velocity, size = size, lifetime = lifetime, color = color });
		}
	}
}
