// Stand-in for Unity's UnityEngine.Ray (not the real engine): only what the game's scripts call.
using System;
using System.Globalization;

namespace UnityEngine {
	// A half-line from origin; the direction is stored normalized.
	public struct Ray {
		Vector3 m_Origin, m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin => m_Origin;
		public Vector3 direction => m_Direction;


		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Origin: {0}, Dir: {1}", m_Origin, m_Direction);
	}
}
