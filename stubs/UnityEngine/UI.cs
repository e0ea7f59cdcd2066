// Stand-in for Unity's UnityEngine.UI components (Graphic, Image, Text, Button, Toggle, Slider, ScrollRect, InputField, layout and effects), written for this project (not Unity's code).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	[Serializable]
	public class RectOffset
	{
		[SerializeField] int m_Left, m_Right, m_Top, m_Bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { m_Left = left; m_Right = right; m_Top = top; m_Bottom = bottom; }
		public int left { get => m_Left; set => m_Left = value; }
		public int right { get => m_Right; set => m_Right = value; }
		public int top { get => m_Top; set => m_Top = value; }
		public int bottom { get => m_Bottom; set => m_Bottom = value; }
		public int horizontal => m_Left + m_Right;
		public int vertical => m_Top + m_Bottom;
	}
}

namespace UnityEngine.UI
{
	public class VertexHelper : IDisposable
	{
		public int currentVertCount => 0;
		public int currentIndexCount => 0;
		public void Clear() { }
		public void Dispose() { }
	}

	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;
		[SerializeField] Material m_Material;
		public virtual Color color { get => m_Color; set => m_Color = value; }
		public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
		public virtual Material material { get => m_Material; set => m_Material = value; }
		public RectTransform rectTransform => transform as RectTransform;
		public Canvas canvas => GetComponentInParent<Canvas>();
		public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
		public virtual Texture mainTexture => null;
		public int depth => transform.GetSiblingIndex();
		public virtual void SetNativeSize() { }
		public virtual void SetAllDirty() { }
		public virtual void SetLayoutDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void Rebuild(CanvasUpdate update) { }
		protected virtual void OnPopulateMesh(VertexHelper vh) { }
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			color = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, color.a);
		}
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
	}
	public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

	public abstract class MaskableGraphic : Graphic
	{
		[SerializeField] bool m_Maskable = true;
		public bool maskable { get => m_Maskable; set => m_Maskable = value; }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
		public enum OriginHorizontal { Left = 0, Right = 1 }
		public enum OriginVertical { Bottom = 0, Top = 1 }
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Type m_Type;
		[SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
		[SerializeField] float m_FillAmount = 1f;
		[SerializeField] bool m_FillClockwise = true, m_PreserveAspect, m_FillCenter = true;
		[SerializeField] int m_FillOrigin;
		Sprite m_OverrideSprite;
		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public Sprite overrideSprite { get => m_OverrideSprite ?? m_Sprite; set => m_OverrideSprite = value; }
		public Type type { get => m_Type; set => m_Type = value; }
		public FillMethod fillMethod { get => m_FillMethod; set => m_FillMethod = value; }
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
		public bool fillClockwise { get => m_FillClockwise; set => m_FillClockwise = value; }
		public bool fillCenter { get => m_FillCenter; set => m_FillCenter = value; }
		public int fillOrigin { get => m_FillOrigin; set => m_FillOrigin = value; }
		public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }
		public float pixelsPerUnit => overrideSprite != null ? overrideSprite.pixelsPerUnit / 100f : 1f;
		public override Texture mainTexture => overrideSprite?.texture;
		public float preferredWidth => overrideSprite != null ? overrideSprite.rect.width / pixelsPerUnit : 0f;
		public float preferredHeight => overrideSprite != null ? overrideSprite.rect.height / pixelsPerUnit : 0f;
		public override void SetNativeSize()
		{
			var rt = rectTransform;
			if (overrideSprite == null || rt == null) return;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(preferredWidth, preferredHeight);
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
		public Texture texture { get => m_Texture; set => m_Texture = value; }
		public Rect uvRect { get => m_UVRect; set => m_UVRect = value; }
		public override Texture mainTexture => m_Texture;
		public override void SetNativeSize()
		{
			var rt = rectTransform;
			if (m_Texture == null || rt == null) return;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(m_Texture.width * m_UVRect.width, m_Texture.height * m_UVRect.height);
		}
	}

	public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
	public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize = 14;
		[SerializeField] FontStyle m_FontStyle;
		[SerializeField] TextAnchor m_Alignment;
		[SerializeField] float m_LineSpacing = 1f;
		[SerializeField] bool m_RichText = true, m_BestFit;
		[SerializeField] HorizontalWrapMode m_HorizontalOverflow;
		[SerializeField] VerticalWrapMode m_VerticalOverflow;
		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
		public Font font { get => m_Font; set => m_Font = value; }
		public int fontSize { get => m_FontSize; set => m_FontSize = value; }
		public FontStyle fontStyle { get => m_FontStyle; set => m_FontStyle = value; }
		public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
		public float lineSpacing { get => m_LineSpacing; set => m_LineSpacing = value; }
		public bool supportRichText { get => m_RichText; set => m_RichText = value; }
		public bool resizeTextForBestFit { get => m_BestFit; set => m_BestFit = value; }
		public int resizeTextMinSize { get; set; } = 10;
		public int resizeTextMaxSize { get; set; } = 40;
		public bool alignByGeometry { get; set; }
		public HorizontalWrapMode horizontalOverflow { get => m_HorizontalOverflow; set => m_HorizontalOverflow = value; }
		public VerticalWrapMode verticalOverflow { get => m_VerticalOverflow; set => m_VerticalOverflow = value; }

		// Layout estimate: a full-width (CJK) character is fontSize wide, any other character half of it; a line is 1.15 x fontSize tall.
		float CharWidth(char c) => c >= 0x1100 && (c <= 0x115F || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7A3) || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFE30 && c <= 0xFE4F) || (c >= 0xFF00 && c <= 0xFF60) || (c >= 0xFFE0 && c <= 0xFFE6)) ? m_FontSize : m_FontSize * 0.5f;
		string Visible()
		{
			if (!m_RichText || m_Text.IndexOf('<') < 0) return m_Text;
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
				float wrap = m_HorizontalOverflow == HorizontalWrapMode.Wrap && rectTransform != null ? rectTransform.rect.width : 0f;
				return LineWidths(wrap).Count * m_FontSize * 1.15f * m_LineSpacing;
			}
		}
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public Graphic graphic => GetComponent<Graphic>();
		public abstract void ModifyMesh(VertexHelper vh);
	}
	public class Shadow : BaseMeshEffect
	{
		[SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
		[SerializeField] bool m_UseGraphicAlpha = true;
		public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
		public Vector2 effectDistance { get => m_EffectDistance; set => m_EffectDistance = value; }
		public bool useGraphicAlpha { get => m_UseGraphicAlpha; set => m_UseGraphicAlpha = value; }
		public override void ModifyMesh(VertexHelper vh) { }
	}
	public class Outline : Shadow { }

	public class Selectable : UIBehaviour
	{
		public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Transition m_Transition = Transition.ColorTint;
		Graphic m_TargetGraphic;
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public Transition transition { get => m_Transition; set => m_Transition = value; }
		public Graphic targetGraphic { get => m_TargetGraphic ?? (m_GameObject != null ? GetComponent<Graphic>() : null); set => m_TargetGraphic = value; }
		public Image image { get => targetGraphic as Image; set => m_TargetGraphic = value; }
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (var t = transform; t != null; t = t.parent)
			{
				var g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && !g.interactable) return false;
				if (g != null && g.ignoreParentGroups) break;
			}
			return true;
		}
		public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
		void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData == null || eventData.button == PointerEventData.InputButton.Left) Press(); }
		public virtual void OnSubmit(BaseEventData eventData) => Press();
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ToggleTransition { None = 0, Fade = 1 }
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		ToggleGroup m_Group;
		public ToggleTransition toggleTransition = ToggleTransition.Fade;
		public Graphic graphic;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group
		{
			get => m_Group;
			set { if (m_Group != null) m_Group.UnregisterToggle(this); m_Group = value; if (value != null) { value.RegisterToggle(this); if (m_IsOn) value.NotifyToggleOn(this); } }
		}
		public bool isOn { get => m_IsOn; set => Set(value, true); }
		public void SetIsOnWithoutNotify(bool value) => Set(value, false);
		void Set(bool value, bool notify)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			if (m_Group != null && IsActive())
			{
				if (m_IsOn) m_Group.NotifyToggleOn(this, notify);
				else if (!m_Group.allowSwitchOff && !m_Group.AnyTogglesOn()) { m_IsOn = true; return; }
			}
			if (graphic != null) graphic.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
			if (notify) onValueChanged.Invoke(m_IsOn);
		}
		void Press() { if (IsActive() && IsInteractable()) isOn = !isOn; }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData == null || eventData.button == PointerEventData.InputButton.Left) Press(); }
		public virtual void OnSubmit(BaseEventData eventData) => Press();
		protected override void OnEnable() { if (m_Group != null) m_Group.RegisterToggle(this); }
		protected override void OnDisable() { if (m_Group != null) m_Group.UnregisterToggle(this); }
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		readonly List<Toggle> m_Toggles = new List<Toggle>();
		public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }
		public void RegisterToggle(Toggle t) { if (!m_Toggles.Contains(t)) m_Toggles.Add(t); }
		public void UnregisterToggle(Toggle t) => m_Toggles.Remove(t);
		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			foreach (var t in m_Toggles.ToArray()) if (t != toggle) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
		}
		public bool AnyTogglesOn() { foreach (var t in m_Toggles) if (t.isOn) return true; return false; }
		public IEnumerable<Toggle> ActiveToggles() { foreach (var t in m_Toggles) if (t.isOn) yield return t; }
		public void SetAllTogglesOff(bool sendCallback = true)
		{
			bool old = m_AllowSwitchOff; m_AllowSwitchOff = true;
			foreach (var t in m_Toggles.ToArray()) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
			m_AllowSwitchOff = old;
		}
	}

	public class Slider : Selectable
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] Direction m_Direction;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
		public RectTransform fillRect { get; set; }
		public RectTransform handleRect { get; set; }
		public Direction direction { get => m_Direction; set => m_Direction = value; }
		public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
		public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
		public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value, true); } }
		public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value, true); }
		public float normalizedValue
		{
			get => Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
			set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
		}
		public void SetValueWithoutNotify(float input) => Set(input, false);
		void Set(float input, bool notify)
		{
			float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (v == m_Value) return;
			m_Value = v;
			if (notify) m_OnValueChanged.Invoke(v);
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true, m_Vertical = true, m_Inertia = true;
		[SerializeField] MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		public RectTransform content { get => m_Content; set => m_Content = value; }
		public RectTransform viewport { get; set; }
		public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
		public bool vertical { get => m_Vertical; set => m_Vertical = value; }
		public bool inertia { get => m_Inertia; set => m_Inertia = value; }
		public MovementType movementType { get => m_MovementType; set => m_MovementType = value; }
		public Vector2 velocity { get; set; }
		public float scrollSensitivity { get; set; } = 1f;
		public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public void StopMovement() { velocity = Vector2.zero; }

		RectTransform View => viewport != null ? viewport : transform as RectTransform;
		// Content bounds in the viewport's space.
		bool Bounds(out Rect view, out Rect content)
		{
			view = default; content = default;
			var v = View;
			if (m_Content == null || v == null) return false;
			view = v.rect;
			var corners = new Vector3[4];
			m_Content.GetWorldCorners(corners);
			Vector2 mn = v.InverseTransformPoint(corners[0]), mx = v.InverseTransformPoint(corners[2]);
			content = Rect.MinMaxRect(Math.Min(mn.x, mx.x), Math.Min(mn.y, mx.y), Math.Max(mn.x, mx.x), Math.Max(mn.y, mx.y));
			return true;
		}
		float GetAxis(int axis)
		{
			if (!Bounds(out var view, out var c)) return 0f;
			float cMin = axis == 0 ? c.xMin : c.yMin, vMin = axis == 0 ? view.xMin : view.yMin;
			float cSize = axis == 0 ? c.width : c.height, vSize = axis == 0 ? view.width : view.height;
			if (cSize <= vSize) return vMin > cMin ? 1f : 0f;
			return (vMin - cMin) / (cSize - vSize);
		}
		void SetAxis(int axis, float value)
		{
			if (!Bounds(out var view, out var c)) return;
			float cMin = axis == 0 ? c.xMin : c.yMin, vMin = axis == 0 ? view.xMin : view.yMin;
			float cSize = axis == 0 ? c.width : c.height, vSize = axis == 0 ? view.width : view.height;
			float target = vMin - value * (cSize - vSize);
			float delta = target - cMin;
			if (Math.Abs(delta) < 1e-4f) return;
			var p = m_Content.anchoredPosition;
			p[axis] += delta;
			m_Content.anchoredPosition = p;
			m_OnValueChanged.Invoke(normalizedPosition);
		}
		public float horizontalNormalizedPosition { get => GetAxis(0); set => SetAxis(0, value); }
		public float verticalNormalizedPosition { get => GetAxis(1); set => SetAxis(1, value); }
		public Vector2 normalizedPosition { get => new Vector2(GetAxis(0), GetAxis(1)); set { SetAxis(0, value.x); SetAxis(1, value.y); } }
	}

	public class InputField : Selectable
	{
		public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
		public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[SerializeField] Text m_TextComponent;
		[SerializeField] string m_Text = "";
		[SerializeField] int m_CharacterLimit;
		[SerializeField] ContentType m_ContentType;
		[SerializeField] LineType m_LineType;
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		public Text textComponent { get => m_TextComponent; set => m_TextComponent = value; }
		public Graphic placeholder { get; set; }
		public int characterLimit { get => m_CharacterLimit; set => m_CharacterLimit = value; }
		public ContentType contentType { get => m_ContentType; set => m_ContentType = value; }
		public LineType lineType { get => m_LineType; set => m_LineType = value; }
		public bool readOnly { get; set; }
		public bool isFocused { get; private set; }
		public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
		public string text
		{
			get => m_Text;
			set
			{
				string v = value ?? "";
				if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
				if (v == m_Text) return;
				m_Text = v;
				if (m_TextComponent != null) m_TextComponent.text = m_ContentType == ContentType.Password ? new string('*', v.Length) : v;
				m_OnValueChanged.Invoke(v);
			}
		}
		public void ActivateInputField() { isFocused = true; }
		public void DeactivateInputField() { if (isFocused) { isFocused = false; m_OnEndEdit.Invoke(m_Text); } }
	}

	public class Mask : UIBehaviour { [SerializeField] bool m_ShowMaskGraphic = true; public bool showMaskGraphic { get => m_ShowMaskGraphic; set => m_ShowMaskGraphic = value; } }
	public class RectMask2D : UIBehaviour { }
	public class GraphicRaycaster : BaseRaycaster { public bool ignoreReversedGraphics { get; set; } = true; }

	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
		public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
		[SerializeField] ScaleMode m_UiScaleMode;
		[SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
		[SerializeField] float m_MatchWidthOrHeight, m_ScaleFactor = 1f;
		[SerializeField] ScreenMatchMode m_ScreenMatchMode;
		public ScaleMode uiScaleMode { get => m_UiScaleMode; set => m_UiScaleMode = value; }
		public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
		public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }
		public ScreenMatchMode screenMatchMode { get => m_ScreenMatchMode; set => m_ScreenMatchMode = value; }
		public float scaleFactor { get => m_ScaleFactor; set => m_ScaleFactor = Math.Max(0.01f, value); }
	}

	public class LayoutElement : UIBehaviour
	{
		[SerializeField] bool m_IgnoreLayout;
		[SerializeField] float m_MinWidth = -1f, m_MinHeight = -1f, m_PreferredWidth = -1f, m_PreferredHeight = -1f, m_FlexibleWidth = -1f, m_FlexibleHeight = -1f;
		public bool ignoreLayout { get => m_IgnoreLayout; set => m_IgnoreLayout = value; }
		public float minWidth { get => m_MinWidth; set => m_MinWidth = value; }
		public float minHeight { get => m_MinHeight; set => m_MinHeight = value; }
		public float preferredWidth { get => m_PreferredWidth; set => m_PreferredWidth = value; }
		public float preferredHeight { get => m_PreferredHeight; set => m_PreferredHeight = value; }
		public float flexibleWidth { get => m_FlexibleWidth; set => m_FlexibleWidth = value; }
		public float flexibleHeight { get => m_FlexibleHeight; set => m_FlexibleHeight = value; }
	}

	// Layout: groups place their active children each LateUpdate (Unity rebuilds layout before rendering).
	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField] protected RectOffset m_Padding = new RectOffset();
		[SerializeField] protected TextAnchor m_ChildAlignment;
		public RectOffset padding { get => m_Padding; set => m_Padding = value; }
		public TextAnchor childAlignment { get => m_ChildAlignment; set => m_ChildAlignment = value; }
		protected RectTransform rectTransform => transform as RectTransform;
		protected List<RectTransform> Children()
		{
			var l = new List<RectTransform>();
			foreach (Transform t in transform)
			{
				if (!(t is RectTransform rt) || !t.gameObject.activeInHierarchy) continue;
				var le = t.GetComponent<LayoutElement>();
				if (le != null && le.enabled && le.ignoreLayout) continue;
				l.Add(rt);
			}
			return l;
		}
		internal static Vector2 PreferredSize(RectTransform rt)
		{
			var le = rt.GetComponent<LayoutElement>();
			float w = le != null && le.enabled && le.preferredWidth >= 0 ? le.preferredWidth : -1f, h = le != null && le.enabled && le.preferredHeight >= 0 ? le.preferredHeight : -1f;
			var g = rt.GetComponent<LayoutGroup>();
			if (g != null && g.enabled) { var s = g.Preferred(); if (w < 0) w = s.x; if (h < 0) h = s.y; }
			var txt = rt.GetComponent<Text>();
			if (txt != null) { if (w < 0) w = txt.preferredWidth; if (h < 0) h = txt.preferredHeight; }
			var r = rt.rect;
			return new Vector2(w < 0 ? r.width : w, h < 0 ? r.height : h);
		}
		// Places a child of the given size with its rect's top-left corner at (x, y) in this group's rect space.
		protected static void Place(RectTransform child, float x, float y, Vector2 size)
		{
			child.anchorMin = child.anchorMax = new Vector2(0.5f, 0.5f);
			child.sizeDelta = size;
			var p = child.pivot;
			child.localPosition = new Vector3(x + size.x * p.x, y - size.y * (1f - p.y), child.localPosition.z);
		}
		protected float AlignX(float used, float available) { int col = (int)m_ChildAlignment % 3; return (available - used) * col * 0.5f; }
		protected float AlignY(float used, float available) { int row = (int)m_ChildAlignment / 3; return (available - used) * row * 0.5f; }
		public abstract Vector2 Preferred();
		protected abstract void Arrange();
		protected virtual void LateUpdate() { if (rectTransform != null) Arrange(); }
		public void SetLayoutNow() { if (rectTransform != null) Arrange(); }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] protected float m_Spacing;
		[SerializeField] protected bool m_ChildForceExpandWidth = true, m_ChildForceExpandHeight = true, m_ChildControlWidth, m_ChildControlHeight;
		public float spacing { get => m_Spacing; set => m_Spacing = value; }
		public bool childForceExpandWidth { get => m_ChildForceExpandWidth; set => m_ChildForceExpandWidth = value; }
		public bool childForceExpandHeight { get => m_ChildForceExpandHeight; set => m_ChildForceExpandHeight = value; }
		public bool childControlWidth { get => m_ChildControlWidth; set => m_ChildControlWidth = value; }
		public bool childControlHeight { get => m_ChildControlHeight; set => m_ChildControlHeight = value; }
		protected abstract int Axis { get; }
		public override Vector2 Preferred()
		{
			float along = 0f, across = 0f; int n = 0;
			foreach (var c in Children()) { var s = PreferredSize(c); along += s[Axis]; across = Math.Max(across, s[1 - Axis]); n++; }
			if (n > 1) along += m_Spacing * (n - 1);
			return Axis == 0 ? new Vector2(along + m_Padding.horizontal, across + m_Padding.vertical) : new Vector2(across + m_Padding.horizontal, along + m_Padding.vertical);
		}
		protected override void Arrange()
		{
			var r = rectTransform.rect;
			var kids = Children();
			var pref = Preferred();
			float innerW = r.width - m_Padding.horizontal, innerH = r.height - m_Padding.vertical;
			float cursor = Axis == 0 ? r.xMin + m_Padding.left + AlignX(pref.x - m_Padding.horizontal, innerW) : r.yMax - m_Padding.top - AlignY(pref.y - m_Padding.vertical, innerH);
			foreach (var c in kids)
			{
				var s = PreferredSize(c);
				if (Axis == 0 && m_ChildControlHeight && m_ChildForceExpandHeight) s.y = innerH;
				if (Axis == 1 && m_ChildControlWidth && m_ChildForceExpandWidth) s.x = innerW;
				if (Axis == 0) { Place(c, cursor, r.yMax - m_Padding.top - AlignY(s.y, innerH), s); cursor += s.x + m_Spacing; }
				else { Place(c, r.xMin + m_Padding.left + AlignX(s.x, innerW), cursor, s); cursor -= s.y + m_Spacing; }
			}
		}
	}
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override int Axis => 0; }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override int Axis => 1; }

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }
		[SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f), m_Spacing = Vector2.zero;
		[SerializeField] Corner m_StartCorner;
		[SerializeField] Axis m_StartAxis;
		[SerializeField] Constraint m_Constraint;
		[SerializeField] int m_ConstraintCount = 2;
		public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
		public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
		public Corner startCorner { get => m_StartCorner; set => m_StartCorner = value; }
		public Axis startAxis { get => m_StartAxis; set => m_StartAxis = value; }
		public Constraint constraint { get => m_Constraint; set => m_Constraint = value; }
		public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = Math.Max(1, value); }
		void Grid(int n, out int cols, out int rows)
		{
			if (m_Constraint == Constraint.FixedColumnCount) { cols = m_ConstraintCount; rows = (n + cols - 1) / cols; }
			else if (m_Constraint == Constraint.FixedRowCount) { rows = m_ConstraintCount; cols = (n + rows - 1) / rows; }
			else
			{
				float w = rectTransform != null ? rectTransform.rect.width - m_Padding.horizontal : 0f;
				cols = Math.Max(1, (int)Math.Floor((w + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
				rows = (n + cols - 1) / cols;
			}
			if (n == 0) { cols = 0; rows = 0; }
		}
		public override Vector2 Preferred()
		{
			Grid(Children().Count, out int cols, out int rows);
			return new Vector2(m_Padding.horizontal + cols * m_CellSize.x + Math.Max(0, cols - 1) * m_Spacing.x, m_Padding.vertical + rows * m_CellSize.y + Math.Max(0, rows - 1) * m_Spacing.y);
		}
		protected override void Arrange()
		{
			var kids = Children();
			Grid(kids.Count, out int cols, out int rows);
			var r = rectTransform.rect;
			var pref = Preferred();
			float x0 = r.xMin + m_Padding.left + AlignX(pref.x - m_Padding.horizontal, r.width - m_Padding.horizontal);
			float y0 = r.yMax - m_Padding.top - AlignY(pref.y - m_Padding.vertical, r.height - m_Padding.vertical);
			for (int i = 0; i < kids.Count; i++)
			{
				int col = m_StartAxis == Axis.Horizontal ? i % cols : i / rows, row = m_StartAxis == Axis.Horizontal ? i / cols : i % rows;
				if (m_StartCorner == Corner.UpperRight || m_StartCorner == Corner.LowerRight) col = cols - 1 - col;
				if (m_StartCorner == Corner.LowerLeft || m_StartCorner == Corner.LowerRight) row = rows - 1 - row;
				Place(kids[i], x0 + col * (m_CellSize.x + m_Spacing.x), y0 - row * (m_CellSize.y + m_Spacing.y), m_CellSize);
			}
		}
	}

	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }
		[SerializeField] FitMode m_HorizontalFit, m_VerticalFit;
		public FitMode horizontalFit { get => m_HorizontalFit; set => m_HorizontalFit = value; }
		public FitMode verticalFit { get => m_VerticalFit; set => m_VerticalFit = value; }
		public void SetLayoutHorizontal() => Fit(0);
		public void SetLayoutVertical() => Fit(1);
		void Fit(int axis)
		{
			var rt = transform as RectTransform;
			if (rt == null || (axis == 0 ? m_HorizontalFit : m_VerticalFit) == FitMode.Unconstrained) return;
			var s = LayoutGroup.PreferredSize(rt);
			rt.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, s[axis]);
		}
		protected virtual void LateUpdate() { Fit(0); Fit(1); }
	}

	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
			if (layoutRoot == null) return;
			foreach (var f in layoutRoot.GetComponentsInChildren<ContentSizeFitter>()) { f.SetLayoutHorizontal(); f.SetLayoutVertical(); }
			foreach (var g in layoutRoot.GetComponentsInChildren<LayoutGroup>()) g.SetLayoutNow();
		}
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}
}
