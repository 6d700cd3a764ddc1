// Stand-in for Unity's assets and plain components: TextAsset, art placeholders, Camera, Animation, AudioSource, ParticleSystem, Renderer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; private set; }
		public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
		public TextAsset(byte[] bytes) { this.bytes = bytes; }
		public TextAsset(string text) { bytes = Encoding.UTF8.GetBytes(text); }
	}
	/// <summary>Art is not here: a loaded clip, texture, sprite or material is a blank placeholder named after its file.</summary>
	public class AudioClip : Object { public float length; }
	public class Texture : Object { }
	public class Sprite : Object { }
	public class Material : Object { public int renderQueue = 2000; }

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		public Material material { get { return mat ?? (mat = new Material { name = name }); } set { mat = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Sprite sprite; }

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
		public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// Always an orthographic mapping along the world axes: the orthographic flag and the
			// camera's rotation are ignored, and aspect is the whole screen's. With an 800x600
			// screen and size 5, screen x 800 lands 5 × 4/3 ≈ 6.67 right of the camera.
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect, c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width, ((p.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public class AnimationClip : Object { public float length; public WrapMode wrapMode; }
	public class AnimationState
	{
		public AnimationClip clip;
		public float time, speed = 1f;
		public bool enabled;
		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }
	}

	/// <summary>Legacy animation: clips by name; a clip that the scene never authored is a blank placeholder of length 0.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		public List<AnimationClip> clips = new List<AnimationClip>();
		[NonSerialized] Dictionary<string, AnimationState> states;

		public void AddClip(AnimationClip c, string newName) { c.name = newName; clips.RemoveAll(x => x.name == newName); clips.Add(c); if (clip == null) clip = c; }
		public AnimationClip GetClip(string name) { return clips.FirstOrDefault(c => c.name == name); }
		public AnimationState this[string name]
		{
			get
			{
				if (states == null) states = new Dictionary<string, AnimationState>();
				AnimationState s;
				if (!states.TryGetValue(name, out s))
					states[name] = s = new AnimationState { clip = GetClip(name) ?? (clip != null && clip.name == name ? clip : new AnimationClip { name = name }) };
				return s;
			}
		}
		public bool isPlaying { get { return states != null && states.Values.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { return states != null && states.ContainsKey(name) && states[name].enabled; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			Stop();
			AnimationState s = this[name];
			s.enabled = true; s.time = 0f;
			return true;
		}
		public void Stop() { if (states != null) foreach (AnimationState s in states.Values) { s.enabled = false; s.time = 0f; } }
		void Update()
		{
			if (states == null) return;
			foreach (AnimationState s in states.Values.Where(s => s.enabled))
			{
				s.time += Time.deltaTime * s.speed;
				WrapMode mode = s.clip.wrapMode != WrapMode.Default ? s.clip.wrapMode : wrapMode;
				if (s.time >= s.length && mode != WrapMode.Loop && mode != WrapMode.PingPong && mode != WrapMode.ClampForever) s.enabled = false;
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, time;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; time = 0f; }
		public void Stop() { isPlaying = false; time = 0f; }
		public void Pause() { isPlaying = false; }
		void Update()
		{
			if (!isPlaying) return;
			time += Time.deltaTime;
			// Runs on scaled game time, and a looping source's time keeps growing past the clip
			// length, while Unity's audio ignores timeScale and wraps time.
			if (time >= clip.length && !loop) isPlaying = false;
		}
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public bool isPlaying { get; private set; }
		public int particleCount { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Emit(int count) { particleCount += count; }
	}
}
