using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The typed commands of the host (README): each acts as a user would and then runs one frame;
/// wait runs the loop for game seconds. Do returns false on quit, and after the frame in which the
/// game calls Application.Quit, as a device ends the app then.
/// </summary>
public static class Commands
{
	public static bool Do(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		string arg = words.Length > 1 ? words[1] : string.Empty;
		string rest = words.Length > 2 ? words[2] : string.Empty;
		switch (words[0])
		{
			case "wait":
				Engine.Run(Number(arg));
				return !Application.isQuitting || Do("quit");
			case "click":
				Act(arg, go => ExecuteEvents.Execute(go, Pointer(), ExecuteEvents.pointerClickHandler));
				break;
			case "type":
				Act(arg, go =>
				{
					InputField field = go.GetComponent<InputField>();
					if (field == null)
					{
						return false;
					}
					field.ActivateInputField();
					field.text = rest;
					field.DeactivateInputField();
					return true;
				});
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
				Input.SetKey(key, true);
				Engine.Frame();
				Input.SetKey(key, false);
				break;
			case "press":
				Input.SetButton(arg, true);
				break;
			case "release":
				Input.SetButton(arg, false);
				break;
			case "axis":
				Input.SetAxis(arg, Number(rest));
				break;
			case "drag":
				Act(arg, go =>
				{
					ScrollRect scroll = go.GetComponent<ScrollRect>();
					if (scroll == null)
					{
						return false;
					}
					ExecuteEvents.Execute(go, Pointer(), ExecuteEvents.beginDragHandler);
					scroll.horizontalNormalizedPosition = Number(rest);
					ExecuteEvents.Execute(go, Pointer(), ExecuteEvents.dragHandler);
					ExecuteEvents.Execute(go, Pointer(), ExecuteEvents.endDragHandler);
					return true;
				});
				break;
			case "select":
				Act(arg, go =>
				{
					EventSystem.current.SetSelectedGameObject(go);
					return true;
				});
				break;
			case "pause":
				Engine.Broadcast("OnApplicationPause", true);
				break;
			case "resume":
				Engine.Broadcast("OnApplicationPause", false);
				break;
			case "show":
				foreach (string shown in Show())
				{
					Console.WriteLine(shown);
				}
				return true;
			case "quit":
				Engine.Broadcast("OnApplicationQuit");
				PlayerPrefs.Save();
				return false;
			default:
				Console.WriteLine("unknown command: " + line);
				return true;
		}
		Engine.Frame();
		return !Application.isQuitting || Do("quit");
	}

	/// <summary>Each active Text as NAME: text.</summary>
	public static List<string> Show()
	{
		List<string> lines = new List<string>();
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			if (text.enabled)
			{
				lines.Add(text.name + ": " + text.text);
			}
		}
		return lines;
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static PointerEventData Pointer()
	{
		return new PointerEventData(EventSystem.current);
	}

	static void Act(string name, Func<GameObject, bool> action)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
		{
			Console.WriteLine("no active object " + name);
			return;
		}
		try
		{
			if (!action(go))
			{
				Console.WriteLine(name + " does not take that");
			}
		}
		catch (Exception e)
		{
			// As under Unity, a script's exception is logged and the game goes on.
			Debug.LogError(e);
		}
	}
}
