// Stand-in for Unity's Animation, Animator and AnimationCurve (not the real engine): clips have no content, only a clock.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class AnimationState {
		public string name { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return 1f; } }
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
	}

	public class Animation : Behaviour {
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState playing;

		// A clip's state is made on first use.
		public AnimationState this[string name] {
			get {
				if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		// The clip that was playing stops and rewinds; the new one starts from 0.
		void Begin(AnimationState s) {
			if (playing != null && playing != s) playing.time = 0;
			playing = s;
			s.time = 0;
		}
		public bool Play(string name) { Begin(this[name]); return true; }
		// The fade is not modelled: the clip starts at once, unless it is already the playing one.
		public void CrossFade(string name, float fadeLength) {
			AnimationState s = this[name];
			if (playing != s) Begin(s);
		}
		public bool IsPlaying(string name) { return playing != null && playing.name == name; }
		public void Sample() { }

		// Called by the frame loop once a frame. Clips do not stop at their end: time runs on past length.
		internal void Tick(float deltaTime) {
			if (playing != null) playing.time += deltaTime * playing.speed;
		}
	}

	public class Animator : Behaviour {
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public float speed { get; set; } = 1f;
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float f) ? f : 0f; }
	}

	public struct Keyframe {
		public float time { get; set; }
		public float value { get; set; }
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve {
		Keyframe[] _keys;
		// Kept sorted by time.
		public AnimationCurve(params Keyframe[] keys) {
			_keys = (Keyframe[])keys.Clone();
			Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
		}

		// Linear between keys, held at the first and last values outside them, 0 with no keys.
		public float Evaluate(float time) {
			if (_keys.Length == 0) return 0f;
			if (time <= _keys[0].time) return _keys[0].value;
			for (int i = 1; i < _keys.Length; i++) {
				Keyframe a = _keys[i - 1], b = _keys[i];
				if (time <= b.time) {
					float span = b.time - a.time;
					return span <= 0 ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
				}
			}
			return _keys[_keys.Length - 1].value;
		}
	}
}
