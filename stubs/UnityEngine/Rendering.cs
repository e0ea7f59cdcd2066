// Stand-in for Unity's Camera, renderers, ParticleSystem, Animator, TextMesh and AudioSource components, written for this project (not Unity's code).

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

	public sealed class Animator : Behaviour
	{
		public void Play(string stateName, int layer, float normalizedTime) { }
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
