// Stand-in for Unity's UnityEngine.UI components (Graphic, Image, Text, Toggle, Button and the Shadow effect), written for this project (not Unity's code).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public virtual Color color { get => m_Color; set => m_Color = value; }
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;
		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		/// <summary>
		/// overrideSprite is read-only here and always gives sprite, whereas Unity's Image also
		/// lets it be set to show another sprite in place of sprite.
		/// </summary>
		public Sprite overrideSprite { get => m_Sprite; }
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
		/// <summary>
		/// The reference pixels per unit is fixed at 100 here, where Unity takes it from the parent
		/// canvas.
		/// </summary>
		public float pixelsPerUnit => overrideSprite != null ? overrideSprite.pixelsPerUnit / 100f : 1f;
		public float preferredWidth => overrideSprite != null ? overrideSprite.rect.width / pixelsPerUnit : 0f;
		public float preferredHeight => overrideSprite != null ? overrideSprite.rect.height / pixelsPerUnit : 0f;
		public void SetNativeSize()
		{
			var rt = rectTransform;
			if (overrideSprite == null || rt == null) return;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(preferredWidth, preferredHeight);
		}
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		[SerializeField] int m_FontSize = 14;
		[SerializeField] float m_LineSpacing = 1f;
		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }

		// Layout estimate: a full-width (CJK) character is fontSize wide, any other character half of it; a line is 1.15 x fontSize tall.
		float CharWidth(char c) => c >= 0x1100 && (c <= 0x115F || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7A3) || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFE30 && c <= 0xFE4F) || (c >= 0xFF00 && c <= 0xFF60) || (c >= 0xFFE0 && c <= 0xFFE6)) ? m_FontSize : m_FontSize * 0.5f;
		string Visible()
		{
			if (m_Text.IndexOf('<') < 0) return m_Text;
			var sb = new StringBuilder();
			for (int i = 0; i < m_Text.Length; i++)
			{
				if (m_Text[i] == '<')
				{
					int end = m_Text.IndexOf('>', i);
					string tag = end > i ? m_Text.Substring(i + 1, end - i - 1).TrimStart('/') : "";
					if (end > i && (tag.StartsWith("b") || tag.StartsWith("i") || tag.StartsWith("color") || tag.StartsWith("size") || tag.StartsWith("material") || tag.StartsWith("quad"))) { i = end; continue; }
				}
				sb.Append(m_Text[i]);
			}
			return sb.ToString();
		}
		List<float> LineWidths(float wrapWidth)
		{
			var widths = new List<float>();
			foreach (var line in Visible().Replace("\r", "").Split('\n'))
			{
				float w = 0f;
				foreach (char c in line)
				{
					float cw = CharWidth(c);
					if (wrapWidth > 0f && w + cw > wrapWidth && w > 0f) { widths.Add(w); w = 0f; }
					w += cw;
				}
				widths.Add(w);
			}
			return widths;
		}
		public float preferredWidth { get { float m = 0f; foreach (var w in LineWidths(0f)) m = Math.Max(m, w); return m; } }
		public float preferredHeight
		{
			get
			{
				if (m_Text.Length == 0) return 0f;
				float wrap = rectTransform != null ? rectTransform.rect.width : 0f;
				return LineWidths(wrap).Count * m_FontSize * 1.15f * m_LineSpacing;
			}
		}
	}

	public class Shadow : UIBehaviour
	{
		[SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
		public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
		public Vector2 effectDistance { get => m_EffectDistance; set => m_EffectDistance = value; }
	}

	public class Toggle : UIBehaviour
	{
		[SerializeField] bool m_IsOn;
		public bool isOn { get => m_IsOn; set => Set(value); }
		/// <summary>
		/// Setting isOn here only stores the value, while Unity's Toggle also invokes
		/// onValueChanged and informs its toggle group.
		/// </summary>
		void Set(bool value)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
		}
	}

	// A click calls onClick's listeners.
	public class Button : UIBehaviour
	{
		[Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get => m_OnClick; }
	}
}
