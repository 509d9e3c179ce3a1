using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What a scene file would hold, made in code: named objects with their components. Art is blank
/// (empty sprites, clips with only a length). Builders set inspector fields on an inactive root
/// first and activate it last, so Awake sees the fields as under Unity.
/// </summary>
public static class Make
{
	public static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (!active)
		{
			go.SetActive(false);
		}
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		return go;
	}

	public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	public static Text Text(string name, Transform parent, string text = "")
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	public static Image Image(string name, Transform parent)
	{
		Image image = Add<Image>(name, parent);
		image.sprite = Sprite(name);
		return image;
	}

	/// <summary>A button with its label child NAME_Text; the click runs the given handler.</summary>
	public static Button Button(string name, Transform parent, UnityAction onClick = null, string label = null)
	{
		Button button = Add<Button>(name, parent);
		if (onClick != null)
		{
			button.onClick.AddListener(onClick);
		}
		if (label != null)
		{
			Text(name + "_Text", button.transform, label);
		}
		return button;
	}

	/// <summary>A Text showing a localization key, kept in the current language by a Localize.</summary>
	public static Text Label(string name, Transform parent, string key)
	{
		Text text = Text(name, parent);
		text.gameObject.AddComponent<Localize>().code = key;
		return text;
	}

	/// <summary>A button with its localized label NAME_Text (none when key is null).</summary>
	public static Button Click(string name, Transform parent, UnityAction onClick, string key)
	{
		Button button = Button(name, parent, onClick);
		if (key != null)
		{
			Label(name + "_Text", button.transform, key);
		}
		return button;
	}

	/// <summary>The scene's ModalPanel: ModalWindow with ModalQuestion, ModalSubQuestion, ModalIcon and ModalButton1..4.</summary>
	public static void Modal(Transform parent)
	{
		ModalPanel modal = Add<ModalPanel>("ModalPanel", parent);
		modal.modalPanelObject = Obj("ModalWindow", modal.transform, false);
		modal.modalPanelObject.AddComponent<PopupSelect>();
		Transform w = modal.modalPanelObject.transform;
		modal.question = Text("ModalQuestion", w);
		modal.subQuestion = Text("ModalSubQuestion", w);
		modal.iconImage = Image("ModalIcon", w);
		Button[] buttons = Array(4, i => Button("ModalButton" + (i + 1), w, null, ""));
		Text[] texts = Array(4, i => buttons[i].GetComponentInChildren<Text>(true));
		modal.button1 = buttons[0];
		modal.button2 = buttons[1];
		modal.button3 = buttons[2];
		modal.button4 = buttons[3];
		modal.button1Text = texts[0];
		modal.button2Text = texts[1];
		modal.button3Text = texts[2];
		modal.button4Text = texts[3];
	}

	/// <summary>A modal question with one button a title, in order.</summary>
	public static ModalPanelDetails Detail(string question, string subQuestion, params string[] buttons)
	{
		EventButtonDetails[] details = Array(4, i => i < buttons.Length ? new EventButtonDetails { buttonTitle = buttons[i] } : null);
		return new ModalPanelDetails { question = question, subQuestion = subQuestion, button1Details = details[0], button2Details = details[1], button3Details = details[2], button4Details = details[3] };
	}

	public static Toggle Toggle(string name, Transform parent, ToggleGroup group = null, bool isOn = false)
	{
		Toggle toggle = Add<Toggle>(name, parent);
		toggle.graphic = Add<Image>(name + "_Check", toggle.transform);
		toggle.isOn = isOn;
		toggle.group = group;
		return toggle;
	}

	public static Sprite Sprite(string name)
	{
		return new Sprite { name = name };
	}

	public static AnimationClip Clip(string name, float length)
	{
		return new AnimationClip { name = name, length = length };
	}

	public static Animator Animator(GameObject go)
	{
		return go.AddComponent<Animator>();
	}

	/// <summary>A fade that reaches its end colour after the given seconds (ColorChanger on a Graphic).</summary>
	public static ColorChanger Fade(string name, Transform parent, float time, bool active = false)
	{
		GameObject go = Obj(name, parent, active);
		go.AddComponent<Image>();
		ColorChanger fade = go.AddComponent<ColorChanger>();
		fade.time = time;
		fade.isRealTime = true;
		fade.startColor = new Color(0f, 0f, 0f, 0f);
		fade.endColor = Color.black;
		return fade;
	}

	public static T[] Array<T>(int count, Func<int, T> item)
	{
		T[] items = new T[count];
		for (int i = 0; i < count; i++)
		{
			items[i] = item(i);
		}
		return items;
	}

	/// <summary>A popup that an Animator opens and closes ("..._open"/"..._close" states); returns its panel, hidden until opened.</summary>
	public static Transform Popup(string name, Transform parent, out Animator animator)
	{
		GameObject go = Obj(name, parent);
		animator = go.AddComponent<Animator>();
		AnimatorPanel popup = go.AddComponent<AnimatorPanel>();
		popup.panel = Obj(name + "Panel", go.transform, false);
		return popup.panel.transform;
	}

	/// <summary>A Text NAME_State under the image that shows its sprite and whether its control is disabled.</summary>
	public static Text State(Image image)
	{
		Text text = Text(image.name + "_State", image.transform);
		text.gameObject.AddComponent<StateText>().image = image;
		return text;
	}
}

/// <summary>
/// Stands for a popup's open and close clips: the panel is shown while the Animator is in an "_open"
/// state, and hidden at the end of the first frame before that (a panel built active starts as in a scene).
/// </summary>
public class AnimatorPanel : MonoBehaviour
{
	public GameObject panel;
	string state = string.Empty;

	void LateUpdate()
	{
		string now = GetComponent<Animator>().currentState ?? "closed";
		if (now != state)
		{
			state = now;
			panel.SetActive(now.EndsWith("_open"));
		}
	}
}

/// <summary>Shows in its Text what only a renderer would: the image's sprite, and "(disabled)" when its control is not interactable.</summary>
public class StateText : MonoBehaviour
{
	public Image image;

	void LateUpdate()
	{
		Selectable control = image.GetComponent<Selectable>();
		GetComponent<Text>().text = (image.sprite != null ? image.sprite.name : "") + (control != null && !control.interactable ? " (disabled)" : "");
	}
}
