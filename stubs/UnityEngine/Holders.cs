// Stand-in for Unity's camera, sound, renderer, material, particle and light types and the asset types: plain holders, nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.tag == "MainCamera")
						return c;
				return null;
			}
		}

		public int cullingMask { get; set; } = -1;
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; }

		/// <summary>Perspective projection onto the full screen: x and y 0..1 across the view, z the distance along forward.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			// Orthographic is not consulted here; this always projects in perspective, where Unity
			// projects orthographically when orthographic is set.
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tanHalf = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3(
				0.5f + 0.5f * p.x / (p.z * tanHalf * aspect),
				0.5f + 0.5f * p.y / (p.z * tanHalf),
				p.z);
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool isPlaying { get; private set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float pitch { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

		public void Play()
		{
			// Only Play and Stop change isPlaying here, so it stays true past a clip's end, unlike
			// Unity, where it turns false once a non-looping clip finishes.
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}
	}

	public class AudioClip : Object
	{
	}

	public class Renderer : Component
	{
		Material[] _materials;

		/// <summary>Made on first use, as the missing art would have carried one.</summary>
		public Material material
		{
			get { return materials[0]; }
			set { _materials = new Material[] { value }; }
		}

		public Material[] materials
		{
			get
			{
				if (_materials == null)
					_materials = new Material[] { new Material() };
				return _materials;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
	}

	public class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position)
		{
		}

		public void SetWidth(float start, float end)
		{
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		/// <summary>A colour never set reads as white, the usual default of a shader's colour.</summary>
		public Color GetColor(string name)
		{
			Color c;
			return _colors.TryGetValue(name, out c) ? c : Color.white;
		}

		public void SetColor(string name, Color color)
		{
			_colors[name] = color;
		}
	}

	public class Mesh : Object
	{
	}

	public class Flare : Object
	{
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
		public Color startColor { get; set; } = Color.white;

		public void SetParticles(Particle[] particles, int size)
		{
		}

		public struct Particle
		{
			public Vector3 position { get; set; }
			public float size { get; set; }
			public Color32 color { get; set; }
		}
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public Flare flare { get; set; }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

		internal AudioMixer() { }

		public bool SetFloat(string name, float value)
		{
			// Stores the value and returns true for any name, unlike Unity, which returns false
			// when the mixer exposes no parameter of that name.
			_floats[name] = value;
			return true;
		}
	}

	public class AudioMixerGroup : Object
	{
		internal AudioMixerGroup() { }
	}
}
