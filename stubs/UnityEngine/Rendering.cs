// Stand-in for Unity's Camera, renderers, ParticleSystem, Animator, TextMesh, AudioSource and Canvas components, written for this project (not Unity's code).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Camera : Behaviour
	{
		[SerializeField] float m_OrthographicSize = 5f, m_FieldOfView = 60f, m_Depth, m_Near = 0.3f, m_Far = 1000f;
		[SerializeField] bool m_Orthographic = true;
		[SerializeField] Color m_Background = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		[SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		[SerializeField] int m_CullingMask = -1;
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
		public static Camera current => main;
		public static Camera[] allCameras { get { var l = new List<Camera>(); foreach (var c in Engine.s_Cameras) if (!c.m_Destroyed && c.isActiveAndEnabled) l.Add(c); return l.ToArray(); } }
		public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
		public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
		public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
		public float depth { get => m_Depth; set => m_Depth = value; }
		public float nearClipPlane { get => m_Near; set => m_Near = value; }
		public float farClipPlane { get => m_Far; set => m_Far = value; }
		public Color backgroundColor { get => m_Background; set => m_Background = value; }
		public CameraClearFlags clearFlags { get => m_ClearFlags; set => m_ClearFlags = value; }
		public int cullingMask { get => m_CullingMask; set => m_CullingMask = value; }
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public float aspect => (float)Screen.width / Screen.height;
		public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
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
		public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
		public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] string m_SortingLayerName = "Default";
		[SerializeField] int m_SortingOrder;
		[SerializeField] Material m_Material;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		public bool isVisible => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
		public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value ?? "Default"; }
		public int sortingLayerID { get; set; }
		public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
		public Material sharedMaterial { get => m_Material; set => m_Material = value; }
		public Material material { get => m_Material ?? (m_Material = new Material { name = "Default-Material" }); set => m_Material = value; }
		public Material[] sharedMaterials { get => m_Material != null ? new[] { m_Material } : new Material[0]; set => m_Material = value != null && value.Length > 0 ? value[0] : null; }
		public Material[] materials { get => new[] { material }; set => sharedMaterials = value; }
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}
	public class MeshRenderer : Renderer { }
	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
		public Mesh mesh { get => m_Mesh ?? (m_Mesh = new Mesh()); set => m_Mesh = value; }
	}
	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_FlipX, m_FlipY;
		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public Color color { get => m_Color; set => m_Color = value; }
		public bool flipX { get => m_FlipX; set => m_FlipX = value; }
		public bool flipY { get => m_FlipY; set => m_FlipY = value; }
		public override Bounds bounds
		{
			get
			{
				if (m_Sprite == null) return new Bounds(transform.position, Vector3.zero);
				var b = m_Sprite.bounds; var s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z))));
			}
		}
	}
	public sealed class ParticleSystem : Component
	{
		[SerializeField] bool m_PlayOnAwake = true, m_Loop = true;
		[SerializeField] float m_Duration = 5f;
		bool m_Playing, m_Paused;
		public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
		public bool loop { get => m_Loop; set => m_Loop = value; }
		public float duration => m_Duration;
		public bool isPlaying => m_Playing && !m_Paused;
		public bool isPaused => m_Paused;
		public bool isStopped => !m_Playing;
		public bool isEmitting => isPlaying;
		public int particleCount => 0;
		IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		public void Play() => Play(true);
		public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) { p.m_Playing = true; p.m_Paused = false; } }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { foreach (var p in Systems(withChildren)) { p.m_Playing = false; p.m_Paused = false; } }
		public void Pause() => Pause(true);
		public void Pause(bool withChildren) { foreach (var p in Systems(withChildren)) if (p.m_Playing) p.m_Paused = true; }
		public void Clear() => Clear(true);
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public void Emit(int count) { }
	}

	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		readonly Dictionary<int, string> m_States = new Dictionary<int, string>();
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		// The state last started on a layer through Play (the stand-in's record; no animation runs).
		public string GetPlayingState(int layer = 0) => m_States.TryGetValue(layer, out var s) ? s : null;
		public float GetPlayingTime(int layer = 0) => m_Times.TryGetValue(layer, out var t) ? t : 0f;
		readonly Dictionary<int, float> m_Times = new Dictionary<int, float>();
		public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
		public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
		public void Play(string stateName, int layer, float normalizedTime)
		{
			int l = layer < 0 ? 0 : layer;
			m_States[l] = stateName;
			m_Times[l] = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
		}
		public void CrossFade(string stateName, float duration, int layer = -1) => Play(stateName, layer, 0f);
		public void SetTrigger(string name) => m_Params[name] = true;
		public void ResetTrigger(string name) => m_Params.Remove(name);
		public void SetBool(string name, bool v) => m_Params[name] = v;
		public bool GetBool(string name) => m_Params.TryGetValue(name, out var v) && v is bool b && b;
		public void SetFloat(string name, float v) => m_Params[name] = v;
		public float GetFloat(string name) => m_Params.TryGetValue(name, out var v) && v is float f ? f : 0f;
		public void SetInteger(string name, int v) => m_Params[name] = v;
		public int GetInteger(string name) => m_Params.TryGetValue(name, out var v) && v is int i ? i : 0;
		public void Rebind() { m_Params.Clear(); m_States.Clear(); m_Times.Clear(); }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAlignment { Left, Center, Right }

	[RequireComponent(typeof(MeshRenderer))]
	public sealed class TextMesh : Component
	{
		[SerializeField] string m_Text = "";
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] int m_FontSize;
		[SerializeField] float m_CharacterSize = 1f;
		[SerializeField] TextAnchor m_Anchor;
		[SerializeField] TextAlignment m_Alignment;
		public string text { get => m_Text; set => m_Text = value; }
		public Color color { get => m_Color; set => m_Color = value; }
		public int fontSize { get => m_FontSize; set => m_FontSize = value; }
		public float characterSize { get => m_CharacterSize; set => m_CharacterSize = value; }
		public TextAnchor anchor { get => m_Anchor; set => m_Anchor = value; }
		public TextAlignment alignment { get => m_Alignment; set => m_Alignment = value; }
		public Font font { get; set; }
	}

	public sealed class AudioListener : Behaviour { public static float volume { get; set; } = 1f; public static bool pause { get; set; } }

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f, m_Pitch = 1f;
		[SerializeField] bool m_Loop, m_Mute, m_PlayOnAwake = true;
		bool m_Playing, m_Paused;
		double m_StartedAt, m_PausedAt;
		public AudioClip clip { get => m_Clip; set => m_Clip = value; }
		public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
		public float pitch { get => m_Pitch; set => m_Pitch = value; }
		public bool loop { get => m_Loop; set => m_Loop = value; }
		public bool mute { get => m_Mute; set => m_Mute = value; }
		public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
		double Elapsed => (m_Paused ? m_PausedAt : Time.s_Unscaled) - m_StartedAt;
		// Playing from Play until Stop/Pause, or until the clip's length has passed (simulated time) when not looping.
		public bool isPlaying => m_Playing && !m_Paused && m_Clip != null && (m_Loop || Elapsed < m_Clip.length);
		public float time
		{
			get { if (!m_Playing || m_Clip == null || m_Clip.length <= 0f) return 0f; double e = Elapsed; return (float)(m_Loop ? e % m_Clip.length : System.Math.Min(e, m_Clip.length)); }
			set { m_StartedAt = (m_Paused ? m_PausedAt : Time.s_Unscaled) - value; }
		}
		public void Play() { if (m_Clip == null) return; m_Playing = true; m_Paused = false; m_StartedAt = Time.s_Unscaled; }
		public void Play(ulong delay) => Play();
		public void PlayDelayed(float delay) => Play();
		public void Stop() { m_Playing = false; m_Paused = false; }
		public void Pause() { if (m_Playing && !m_Paused) { m_Paused = true; m_PausedAt = Time.s_Unscaled; } }
		public void UnPause() { if (m_Paused) { m_StartedAt += Time.s_Unscaled - m_PausedAt; m_Paused = false; } }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public sealed class Canvas : Behaviour
	{
		[SerializeField] RenderMode m_RenderMode;
		Camera m_WorldCamera;
		[SerializeField] int m_SortingOrder;
		[SerializeField] string m_SortingLayerName = "Default";
		[SerializeField] float m_ScaleFactor = 1f;
		[SerializeField] bool m_OverrideSorting;
		public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
		public Camera worldCamera { get => m_WorldCamera; set => m_WorldCamera = value; }
		public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
		public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
		public float scaleFactor { get => m_ScaleFactor; set => m_ScaleFactor = value; }
		public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }
		public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
		public static void ForceUpdateCanvases() { }
	}
	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true, m_BlocksRaycasts = true, m_IgnoreParentGroups;
		public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
		public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }
	}
	public sealed class CanvasRenderer : Component
	{
		Color m_Color = Color.white;
		public void SetColor(Color c) => m_Color = c;
		public Color GetColor() => m_Color;
		public void SetAlpha(float a) => m_Color.a = a;
		public float GetAlpha() => m_Color.a;
		public bool cull { get; set; }
	}
}
