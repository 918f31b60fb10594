// Stand-in for Unity's small value types, enums, attributes and static settings: values are kept, nothing is drawn, played or sent to a device.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }

		public override string ToString()
		{
			return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		static byte ToByte(float f)
		{
			return (byte)Math.Round(Mathf.Clamp(f, 0f, 1f) * 255f);
		}

		public static implicit operator Color32(Color c)
		{
			return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
		}

		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}
	}

	public struct LayerMask
	{
		int _mask;

		public int value { get { return _mask; } }

		// The layer names the game uses, at fixed numbers.
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
				case "UI": return 5;
				case "Gear": return 8;
				case "Missile": return 9;
				case "SpaceBackground": return 10;
				case "DirectionObject": return 11;
				default: return -1;
			}
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			if (layerNames == null) return mask;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}

		public static implicit operator int(LayerMask mask) { return mask._mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m._mask = intVal; return m; }
	}

	public static class Random
	{
		static System.Random _rnd = new System.Random();

		public static int seed { set { _rnd = new System.Random(value); } }

		// 0..1, both ends included.
		static float Value()
		{
			return _rnd.NextInt64(0, (1L << 24) + 1) / (float)(1 << 24);
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * Value();
		}

		// max is excluded.
		public static int Range(int min, int max)
		{
			return max > min ? _rnd.Next(min, max) : min;
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = _rnd.NextDouble() * 2.0 * Math.PI;
				double radius = Math.Sqrt(Value());
				return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}

	public struct Touch
	{
		public Vector2 position { get; internal set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		French = 14,
		German = 15,
		Japanese = 22,
		Korean = 23,
		Unknown = 42
	}

	public enum Space
	{
		World = 0,
		Self = 1
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		Depth = 3
	}

	public enum AudioRolloffMode
	{
		Linear = 1
	}

	public static class Screen
	{
		/// <summary>
		/// The size is always 1280 by 720 in this stub, whereas Unity reports the actual screen or
		/// window size in pixels.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
		}
	}

	public static class Gizmos
	{
		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
		public static Color ambientSkyColor { get; set; }
		public static Color ambientEquatorColor { get; set; }
		public static Color ambientGroundColor { get; set; }
		public static Color fogColor { get; set; }
		public static Rendering.AmbientMode ambientMode { get; set; }
		public static bool fog { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
		public static Material skybox { get; set; }
	}

	/// <summary>A key made from a time and a value has flat tangents, as in Unity.</summary>
	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	/// <summary>Evaluates its keys: 0 with none, the end keys' values outside them, flat-tangent (smooth-step) curves between.</summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time < keys[i].time)
				{
					float t = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, t * t * (3f - 2f * t));
				}
			return keys[keys.Length - 1].value;
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		/// <summary>
		/// The header text is dropped; Unity's HeaderAttribute keeps it in a public header field.
		/// </summary>
		public HeaderAttribute(string header)
		{
		}
	}

	/// <summary>
	/// There is no height and no constructor taking one, unlike Unity's SpaceAttribute, which
	/// accepts a height.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>No Java here: does nothing.</summary>
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		public void Call(string methodName, params object[] args)
		{
		}
	}

	public static class JsonUtility
	{
		// Public fields only, as Unity writes them.
		static readonly JsonSerializerOptions _options = new JsonSerializerOptions
		{
			IncludeFields = true,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver
			{
				Modifiers =
				{
					info =>
					{
						// With System.Text.Json only public fields are written and private ones
						// are left out, whereas Unity's JsonUtility also writes private fields
						// marked SerializeField.
						if (info.Kind != JsonTypeInfoKind.Object) return;
						for (int i = info.Properties.Count - 1; i >= 0; i--)
							if (!(info.Properties[i].AttributeProvider is FieldInfo))
								info.Properties.RemoveAt(i);
					}
				}
			}
		};

		public static string ToJson(object obj)
		{
			if (obj == null) return "";
			return JsonSerializer.Serialize(obj, obj.GetType(), _options);
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.Rendering
{
	public enum AmbientMode
	{
		Trilight = 1,
		Flat = 3
	}
}
