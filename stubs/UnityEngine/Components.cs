// Stand-in for the Unity engine (UnityEngine): camera, light, renderers, assets (material, mesh, textures, audio), audio source, animator.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }
	public enum LightType { Directional = 1, Point = 2 }

	public class Camera : Behaviour
	{
		/// <summary>
		/// The field of view is fixed at 60 degrees in this stub, unlike Unity, where
		/// Camera.fieldOfView is a settable property.
		/// </summary>
		const float fieldOfView = 60f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;
		public static Camera main
		{
			get
			{
				foreach (var g in EngineHost.all)
					if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent(typeof(Camera)) is Camera c && c.enabled) return c;
				return null;
			}
		}
		/// <summary>
		/// The ray starts at the camera's position and ignores p.z, unlike Unity, whose ray starts
		/// on the camera's near clipping plane.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			float h = MathF.Tan(fieldOfView * 0.5f * MathF.PI / 180), a = (float)Screen.width / Screen.height;
			var d = new Vector3((p.x / Screen.width * 2 - 1) * h * a, (p.y / Screen.height * 2 - 1) * h, 1);
			return new Ray(transform.position, transform.rotation * d.normalized);
		}
	}

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public float intensity = 1f;
		public Color color = Color.white;
		public Texture cookie;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		[NonSerialized] bool instanced;
		public Material material
		{
			get
			{
				if (!instanced) { shared = shared == null ? new Material() : new Material(shared); instanced = true; }
				return shared;
			}
			set { shared = value; instanced = true; }
		}
		/// <summary>
		/// Bounds come from a Collider on the same object, or else a box of lossyScale around the
		/// position, unlike Unity, which takes renderer bounds from the rendered geometry.
		/// </summary>
		public Bounds bounds => GetComponent(typeof(Collider)) is Collider c ? c.bounds : new Bounds(transform.position, transform.lossyScale);
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class MeshFilter : Component { public Mesh mesh; }

	public class LineRenderer : Renderer
	{
		/// <summary>HOST: the line's points.</summary>
		public List<Vector3> positions = new();
		public void SetVertexCount(int count)
		{
			while (positions.Count > count) positions.RemoveAt(positions.Count - 1);
			while (positions.Count < count) positions.Add(Vector3.zero);
		}
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		readonly Dictionary<string, float> floats = new();
		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; floats = new(source.floats); }
		public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
		public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out var v) ? v : 0f;
	}
	public class Mesh : Object { }
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class RenderTexture : Texture { }
	public class Sprite : Object { }
	public class RuntimeAnimatorController : Object { }

	public class AudioClip : Object
	{
		/// <summary>Seconds; the host sets it.</summary>
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		float playEnd = -1, shotEnd = -1;
		bool playing;
		public bool isPlaying => enabled && ((playing && Time.time < playEnd) || Time.time < shotEnd);
		public void Play()
		{
			if (clip == null) return;
			playing = true;
			playEnd = Time.time + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
		}
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip == null) return;
			shotEnd = Mathf.Max(shotEnd, Time.time + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f));
		}
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		/// <summary>
		/// Play does nothing in this stub, while Unity switches the animator to the named state.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
	}
}
