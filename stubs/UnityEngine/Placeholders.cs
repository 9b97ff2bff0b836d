// Placeholders for what can't be rebuilt here: there is no renderer and no speaker. Renderers,
// materials and particle systems only keep their values; an AudioSource logs what it would play
// ("play CLIP", with the pitch when it isn't 1) and stop ("stop CLIP").
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class Material : Object
	{
		public Color color;
		public void SetColor(string propertyName, Color value) { color = value; }
		public override string ToString() { return "Material " + color; }
	}

	public class ParticleSystem : Component
	{
		public float duration = 1;
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		AudioClip mClip;
		public bool loop;
		public float pitch = 1;
		public bool isPlaying { get; private set; }

		/// <summary>A new clip stops the one that was playing.</summary>
		public AudioClip clip
		{
			get { return mClip; }
			set { if (value != mClip) Stop(); mClip = value; }
		}

		public void Play()
		{
			isPlaying = true;
			Debug.Log("play " + mClip + (pitch != 1 ? " pitch " + pitch : ""));
		}

		public void Stop()
		{
			if (isPlaying) Debug.Log("stop " + mClip);
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip) { Debug.Log("play " + clip); }
	}
}
