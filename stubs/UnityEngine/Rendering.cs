// Stand-in for Unity's Camera, renderers, ParticleSystem, Animator (with its clips and events), TextMesh and AudioSource components, written for this project (not Unity's code).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		[SerializeField] float m_OrthographicSize = 5f;
		internal override void OnAttached() { if (!m_GameObject.m_IsAsset) Engine.s_Cameras.Add(this); }

		// The enabled camera tagged "MainCamera"; when none is tagged, the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera any = null;
				foreach (var c in Engine.s_Cameras)
				{
					if (c.m_Destroyed || !c.isActiveAndEnabled) continue;
					if (c.CompareTag("MainCamera")) return c;
					if (any == null) any = c;
				}
				return any;
			}
		}
		public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
		public float aspect => (float)Screen.width / Screen.height;
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			float h = m_OrthographicSize, w = h * aspect;
			return new Vector3((p.x - c.x) / w * (Screen.width / 2f) + Screen.width / 2f, (p.y - c.y) / h * (Screen.height / 2f) + Screen.height / 2f, p.z - c.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			float h = m_OrthographicSize, w = h * aspect;
			return new Vector3(c.x + (p.x - Screen.width / 2f) / (Screen.width / 2f) * w, c.y + (p.y - Screen.height / 2f) / (Screen.height / 2f) * h, c.z + p.z);
		}
	}

	public class Renderer : Component
	{
		[SerializeField] string m_SortingLayerName = "Default";
		[SerializeField] int m_SortingOrder;
		public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value ?? "Default"; }
		public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
	}
	public class MeshRenderer : Renderer { }
	public sealed class ParticleSystem : Component
	{
		public void Clear() { }
	}

	// Plays the controller's clip named after the state, once; after the frame's Updates it advances by the scaled delta time
	// and calls each event's function the clip passes on the scripts of the animator's object, as Unity's animation events do.
	public sealed class Animator : Behaviour
	{
		static readonly List<Animator> s_Live = new List<Animator>();
		[SerializeField] RuntimeAnimatorController m_Controller;
		AnimationClip m_Clip;
		float m_Time;
		bool m_Started;
		internal override void OnAttached() { if (!m_GameObject.m_IsAsset) s_Live.Add(this); }
		public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			m_Clip = m_Controller == null ? null : System.Array.Find(m_Controller.animationClips, c => c.name == stateName);
			if (m_Clip == null) { Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName); return; }
			m_Time = normalizedTime * m_Clip.length;
			m_Started = false;
		}
		internal static void UpdateAll(float deltaTime)
		{
			s_Live.RemoveAll(a => a.m_Destroyed);
			foreach (var a in s_Live.ToArray()) if (a.m_Clip != null && a.isActiveAndEnabled) a.Advance(deltaTime);
		}
		void Advance(float deltaTime)
		{
			AnimationClip clip = m_Clip;
			float from = m_Time, to = Mathf.Min(m_Time + deltaTime, clip.length);
			bool first = !m_Started;
			m_Time = to;
			m_Started = true;
			if (to >= clip.length) m_Clip = null;
			foreach (var e in clip.events)
				if ((e.time > from || (first && e.time >= from)) && e.time <= to)
					foreach (var c in m_GameObject.m_Components.ToArray()) if (c is MonoBehaviour mb && !mb.m_Destroyed) Engine.Call(mb, e.functionName);
		}
	}
	public class RuntimeAnimatorController : Object
	{
		[SerializeField] AnimationClip[] m_Clips = new AnimationClip[0];
		// Unity's is read-only (built by the editor); here the host sets it.
		public AnimationClip[] animationClips { get => m_Clips; set => m_Clips = value ?? new AnimationClip[0]; }
	}
	// A clip as the animator plays it: its length and events (its curves are art, not carried).
	public sealed class AnimationClip : Object
	{
		[SerializeField] float m_Length;
		[SerializeField] AnimationEvent[] m_Events = new AnimationEvent[0];
		public float length { get => m_Length; set => m_Length = value; }
		public AnimationEvent[] events { get => m_Events; set => m_Events = value ?? new AnimationEvent[0]; }
	}
	[System.Serializable]
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	[RequireComponent(typeof(MeshRenderer))]
	public sealed class TextMesh : Component
	{
		[SerializeField] string m_Text = "";
		public string text { get => m_Text; set => m_Text = value; }
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] bool m_Loop, m_Mute;
		public AudioClip clip { get => m_Clip; set => m_Clip = value; }
		public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
		public bool loop { get => m_Loop; set => m_Loop = value; }
		public bool mute { get => m_Mute; set => m_Mute = value; }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
