// Stand-in for Unity's AudioSource (not the real engine): no sound is made; it keeps its playing state and volume.
namespace UnityEngine {
	public class AudioSource : Behaviour {
		// Clips have no length here, so a source plays until Pause.
		public bool isPlaying { get; private set; }
		public float volume { get; set; } = 1f;
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
	}
}
