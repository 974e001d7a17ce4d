// Stand-in for the Unity engine (UnityEngine.ParticleSystem); not the real engine.
namespace UnityEngine
{
	/// <summary>
	/// Emits nothing: holds its timings only.
	/// </summary>
	public class ParticleSystem : Component
	{
		private float _duration = 5;
		private float _startLifetime = 5;

		public float duration { get { return _duration; } }
		public float startLifetime { get { return _startLifetime; } }

		public void Play()
		{
		}

		public void Stop()
		{
		}

		public void Clear()
		{
		}

		public void Emit(int count)
		{
		}
	}
}
