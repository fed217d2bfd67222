// Stand-in for UnityEngine's built-in components and assets: plain objects that hold what is set on
// them (materials, renderers, colliders, animation, audio, flares, particles, gizmos). Nothing is drawn
// or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public void SetVector(string property, Vector4 value) { vectors[property] = value; }
		public Vector4 GetVector(string property) { return vectors.TryGetValue(property, out Vector4 v) ? v : Vector4.zero; }
		public void SetFloat(string property, float value) { floats[property] = value; }
		public float GetFloat(string property) { return floats.TryGetValue(property, out float f) ? f : 0f; }
		public void SetTextureScale(string property, Vector2 value) { scales[property] = value; }
		public Vector2 GetTextureScale(string property) { return scales.TryGetValue(property, out Vector2 v) ? v : new Vector2(1, 1); }
		/// <summary>
		/// Always zero in this stub, unlike Unity, which returns the offset set on the material for
		/// that property.
		/// </summary>
		public Vector2 GetTextureOffset(string property) { return Vector2.zero; }
	}

	public static class Shader
	{
		internal static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

		public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
		public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }
	}

	public class Renderer : Behaviour
	{
		Material own;

		public Material material {
			// A new empty material on first use in this stub, unlike Unity, which gives an
			// instance copied from the renderer's shared material.
			get { return own ?? (own = new Material()); }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Collider : Behaviour
	{
		public bool isTrigger;

		/// <summary>
		/// A zero-size box at the object's position in this stub, unlike Unity, which gives the
		/// world bounds of the collider's shape.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// The axis-aligned box around the rotated, scaled box.
		public override Bounds bounds {
			get {
				Vector3 half = Vector3.Scale(transform.lossyScale, size) / 2f;
				Quaternion r = transform.rotation;
				Vector3 extents = Abs(r * new Vector3(half.x, 0f, 0f)) + Abs(r * new Vector3(0f, half.y, 0f)) + Abs(r * new Vector3(0f, 0f, half.z));
				return new Bounds(transform.TransformPoint(center), extents * 2f);
			}
		}

		static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		AnimationClip playing;
		float startTime;
		internal AnimationClip sampled;

		public void AddClip(AnimationClip clip, string newName)
		{
			clip.name = newName;
			clips[newName] = clip;
		}

		public AnimationClip GetClip(string clipName) { return clips.TryGetValue(clipName, out AnimationClip c) ? c : null; }

		public bool Play(string clipName)
		{
			playing = GetClip(clipName);
			startTime = Time.time;
			return playing != null;
		}

		/// <summary>
		/// Switches at once in this stub, unlike Unity, which fades between the clips over time.
		/// </summary>
		public void CrossFade(string clipName) { Play(clipName); }

		public bool isPlaying { get { return playing != null && Time.time - startTime < playing.length; } }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public float speed = 1f;

		public void SetBool(string boolName, bool value) { bools[boolName] = value; }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		float startTime;
		bool playing;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public float maxDistance = 500f;

		public void Play()
		{
			playing = true;
			startTime = Time.time;
		}

		public void Stop() { playing = false; }

		// A clip that does not loop stops once its length has passed.
		public bool isPlaying {
			get { return playing && (loop || clip == null || Time.time - startTime < clip.length); }
		}
	}

	public static class AudioListener
	{
		public static bool pause;
		public static float volume = 1f;
	}

	public class LensFlare : Behaviour
	{
		public float brightness;
		public float fadeSpeed;
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission;
	}

	public class ParticleEmitter : Behaviour
	{
		public ParticleEmitter() { enabled = false; }
	}

	public static class Gizmos
	{
		internal static readonly List<(Color, Vector3, float)> drawn = new List<(Color, Vector3, float)>();

		public static Color color;

		public static void DrawSphere(Vector3 center, float radius) { drawn.Add((color, center, radius)); }

		/// <summary>The spheres drawn since the last reset: colour, centre, radius.</summary>
		public static IReadOnlyList<(Color color, Vector3 center, float radius)> Drawn { get { return drawn; } }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class PropertyAttribute : Attribute
	{
		public int order { get; set; }
	}

	public class SpaceAttribute : PropertyAttribute
	{
		public SpaceAttribute(float height) { }
	}

	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;

		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}
}
