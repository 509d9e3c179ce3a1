// Stand-in for Unity's UI (UnityEngine.UI), written for this build (no renderer, no layout, no
// canvas); not Unity's code. Graphics keep what is set on them; Button, Toggle, InputField and
// ScrollRect react to the events ExecuteEvents sends as Unity's do; selection goes through
// EventSystem.current. Only the members the game's scripts use, and those the host drives, are here.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	// Engine types that only the UI uses here: Text.alignment and LayoutGroup.padding.
	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight,
		MiddleLeft, MiddleCenter, MiddleRight,
		LowerLeft, LowerCenter, LowerRight,
	}

	[Serializable]
	public class RectOffset
	{
		public int left, right;
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField]
		Color m_Color = Color.white;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public RectTransform rectTransform
		{
			get { return GetComponent<RectTransform>(); }
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		[SerializeField]
		string m_Text = string.Empty;
		[SerializeField]
		Font m_Font;
		[SerializeField]
		TextAnchor m_Alignment = TextAnchor.UpperLeft;

		/// <summary>The shown string; null is kept as empty, as Unity does.</summary>
		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}

		public TextAnchor alignment
		{
			get { return m_Alignment; }
			set { m_Alignment = value; }
		}
	}

	public class Image : MaskableGraphic
	{
		[SerializeField]
		Sprite m_Sprite;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		/// <summary>Sprites carry no pixel size in this build, so the rect keeps its size.</summary>
		public void SetNativeSize()
		{
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField]
		Texture m_Texture;

		public Texture texture
		{
			get { return m_Texture; }
			set { m_Texture = value; }
		}

		/// <summary>Sizes the rect to the texture's pixel size.</summary>
		public void SetNativeSize()
		{
			RectTransform rt = rectTransform;
			if (m_Texture != null && rt != null)
			{
				rt.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
			}
		}
	}

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
		public Color disabledColor;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				ColorBlock c;
				c.normalColor = Color.white;
				c.disabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5019608f);
				return c;
			}
		}
	}

	[Serializable]
	public struct Navigation
	{
		public enum Mode
		{
			None = 0,
			Horizontal = 1,
			Vertical = 2,
			Automatic = 3,
			Explicit = 4,
		}

		public Mode mode;
		public Selectable selectOnUp;
		public Selectable selectOnDown;
		public Selectable selectOnLeft;
		public Selectable selectOnRight;

		public static Navigation defaultNavigation
		{
			get
			{
				Navigation n = new Navigation();
				n.mode = Mode.Automatic;
				return n;
			}
		}
	}

	/// <summary>
	/// A control that can be selected. Selection state is kept by EventSystem.current; making a
	/// selected control non-interactable drops the selection, as Unity does.
	/// </summary>
	public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
	{
		public enum Transition
		{
			None,
			ColorTint,
			SpriteSwap,
			Animation,
		}

		[SerializeField]
		Navigation m_Navigation = Navigation.defaultNavigation;
		[SerializeField]
		Transition m_Transition = Transition.ColorTint;
		[SerializeField]
		bool m_Interactable = true;

		public Navigation navigation
		{
			get { return m_Navigation; }
			set { m_Navigation = value; }
		}

		public Transition transition
		{
			get { return m_Transition; }
			set { m_Transition = value; }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value)
				{
					return;
				}
				m_Interactable = value;
				EventSystem es = EventSystem.current;
				if (!value && es != null && es.currentSelectedGameObject == gameObject)
				{
					es.SetSelectedGameObject(null);
				}
			}
		}

		public virtual bool IsInteractable()
		{
			return m_Interactable;
		}

		/// <summary>Makes this the event system's selection (nothing while a selection is under way).</summary>
		public virtual void Select()
		{
			EventSystem es = EventSystem.current;
			if (es == null || es.alreadySelecting)
			{
				return;
			}
			es.SetSelectedGameObject(gameObject);
		}

		// The highlight of the selected state is visual only; nothing to do without a renderer.
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField]
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		void Press()
		{
			if (IsActive() && IsInteractable())
			{
				m_OnClick.Invoke();
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
	}

	/// <summary>
	/// An on/off control. Setting isOn to a new value fires onValueChanged. In a group that may not be
	/// all off, turning the only one on off keeps it on (and fires onValueChanged(true)); turning one
	/// on turns the group's others off, each firing onValueChanged(false).
	/// </summary>
	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		/// <summary>The check mark.</summary>
		public Graphic graphic;
		public ToggleEvent onValueChanged = new ToggleEvent();

		[SerializeField]
		ToggleGroup m_Group;
		[SerializeField]
		bool m_IsOn;

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null)
				{
					m_Group.UnregisterToggle(this);
				}
				m_Group = value;
				if (m_Group != null && IsActive())
				{
					m_Group.RegisterToggle(this);
				}
			}
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
				{
					return;
				}
				m_IsOn = value;
				if (m_Group != null && IsActive())
				{
					if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
					{
						m_IsOn = true;
						m_Group.NotifyToggleOn(this);
					}
				}
				onValueChanged.Invoke(m_IsOn);
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (m_Group != null)
			{
				m_Group.RegisterToggle(this);
			}
		}

		protected override void OnDisable()
		{
			if (m_Group != null)
			{
				m_Group.UnregisterToggle(this);
			}
			base.OnDisable();
		}

		void InternalToggle()
		{
			if (IsActive() && IsInteractable())
			{
				isOn = !isOn;
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData) { InternalToggle(); }
	}

	/// <summary>Holds the enabled toggles whose group is this one; at most one of them is on.</summary>
	public class ToggleGroup : UIBehaviour
	{
		[SerializeField]
		bool m_AllowSwitchOff;

		// Read-only so that Instantiate gives a copy its own (empty) list.
		readonly List<Toggle> toggles = new List<Toggle>();

		public bool allowSwitchOff
		{
			get { return m_AllowSwitchOff; }
			set { m_AllowSwitchOff = value; }
		}

		public void RegisterToggle(Toggle toggle)
		{
			if (!toggles.Contains(toggle))
			{
				toggles.Add(toggle);
			}
		}

		public void UnregisterToggle(Toggle toggle)
		{
			toggles.Remove(toggle);
		}

		/// <summary>Turns every other toggle of the group off.</summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle other in toggles.ToArray())
			{
				if (other != toggle)
				{
					other.isOn = false;
				}
			}
		}

		public bool AnyTogglesOn()
		{
			return toggles.Exists(t => t.isOn);
		}
	}

	/// <summary>
	/// A text field. Editing starts when it is selected (or ActivateInputField) and ends when it is
	/// deselected (or DeactivateInputField), which fires onEndEdit with the text.
	/// </summary>
	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[SerializeField]
		Text m_TextComponent;
		[SerializeField]
		string m_Text = string.Empty;
		[SerializeField]
		SubmitEvent m_OnEndEdit = new SubmitEvent();

		bool editing;

		/// <summary>The Text that shows the field's text.</summary>
		public Text textComponent
		{
			get { return m_TextComponent; }
			set { m_TextComponent = value; }
		}

		public string text
		{
			get { return m_Text; }
			set
			{
				m_Text = value ?? string.Empty;
				if (m_TextComponent != null)
				{
					m_TextComponent.text = m_Text;
				}
			}
		}

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}

		public void ActivateInputField()
		{
			if (IsActive() && IsInteractable())
			{
				editing = true;
			}
		}

		public void DeactivateInputField()
		{
			if (editing)
			{
				editing = false;
				m_OnEndEdit.Invoke(m_Text);
			}
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}

		protected override void OnDisable()
		{
			editing = false;
			base.OnDisable();
		}
	}

	/// <summary>
	/// A scroll view over content. The normalized position (0..1 on each axis; x 0 is the left end,
	/// y 1 the top) is kept here; setting it to a new value fires onValueChanged and, when the
	/// content is larger than this rect, moves the content (anchored at the view's top left).
	/// A drag moves the position by the pointer's delta against that overhang. No inertia.
	/// </summary>
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField]
		RectTransform m_Content;
		[SerializeField]
		ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		Vector2 position = new Vector2(0f, 1f);
		bool dragging;

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		public ScrollRectEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public float horizontalNormalizedPosition
		{
			get { return position.x; }
			set { SetPosition(new Vector2(value, position.y)); }
		}

		/// <summary>Nothing keeps moving after a drag in this build, so there is nothing to stop.</summary>
		public void StopMovement()
		{
		}

		// How far the content overhangs this rect on each axis (0 when it fits).
		Vector2 Overhang()
		{
			RectTransform view = GetComponent<RectTransform>();
			if (m_Content == null || view == null)
			{
				return Vector2.zero;
			}
			return new Vector2(Math.Max(0f, m_Content.rect.width - view.rect.width), Math.Max(0f, m_Content.rect.height - view.rect.height));
		}

		void SetPosition(Vector2 value)
		{
			if (value.x == position.x && value.y == position.y)
			{
				return;
			}
			position = value;
			Vector2 overhang = Overhang();
			if (m_Content != null)
			{
				Vector2 anchored = m_Content.anchoredPosition;
				if (overhang.x > 0f)
				{
					anchored.x = -position.x * overhang.x;
				}
				if (overhang.y > 0f)
				{
					anchored.y = (1f - position.y) * overhang.y;
				}
				m_Content.anchoredPosition = anchored;
			}
			m_OnValueChanged.Invoke(position);
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			dragging = IsActive();
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!dragging || !IsActive())
			{
				return;
			}
			Vector2 overhang = Overhang();
			Vector2 p = position;
			if (overhang.x > 0f)
			{
				p.x = Mathf.Clamp01(p.x - eventData.delta.x / overhang.x);
			}
			if (overhang.y > 0f)
			{
				p.y = Mathf.Clamp01(p.y - eventData.delta.y / overhang.y);
			}
			SetPosition(p);
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			dragging = false;
		}
	}

	public class Shadow : UIBehaviour
	{
		[SerializeField]
		Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

		public Color effectColor
		{
			get { return m_EffectColor; }
			set { m_EffectColor = value; }
		}
	}

	public class Outline : Shadow { }

	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField]
		RectOffset m_Padding = new RectOffset();

		public RectOffset padding
		{
			get { return m_Padding; }
			set { m_Padding = value; }
		}
	}

	/// <summary>Keeps the grid's cell size and padding; children are not laid out in this build.</summary>
	public class GridLayoutGroup : LayoutGroup
	{
		[SerializeField]
		Vector2 m_CellSize = new Vector2(100f, 100f);

		public Vector2 cellSize
		{
			get { return m_CellSize; }
			set { m_CellSize = value; }
		}
	}
}
