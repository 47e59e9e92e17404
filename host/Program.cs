using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	/// <summary>
	/// Plays Unity's part: registers the game's scenes, starts the first one, plays frames and takes
	/// typed commands from standard input.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			Game.Boot();
			string line;
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				Console.Write(Game.Command(line));
			}
			if (!Engine.QuitRequested)
			{
				Engine.Quit();
			}
		}
	}

	/// <summary>
	/// The host's commands, shared by the console and the tests.
	/// </summary>
	public static class Game
	{
		/// <summary>
		/// A new start: a reset world, the game's scenes registered, preloading_scene loaded.
		/// </summary>
		public static void Boot()
		{
			Engine.Reset();
			Scenes.Register();
			SceneManager.LoadScene("preloading_scene");
			Engine.Frame();
		}

		/// <summary>
		/// Runs one typed command and returns what it prints.
		/// </summary>
		public static string Command(string line)
		{
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				return "";
			}
			string arg = words.Length > 1 ? words[1] : null;
			switch (words[0])
			{
				case "frames":
					Engine.Frames(int.Parse(arg, CultureInfo.InvariantCulture));
					return "";
				case "wait":
					Engine.Wait(float.Parse(arg, CultureInfo.InvariantCulture));
					return "";
				case "pause":
					Engine.Pause(true);
					return "";
				case "resume":
					Engine.Pause(false);
					return "";
				case "quit":
					Engine.Quit();
					return "";
				case "tree":
					return Tree(arg);
				case "click":
					return Click(arg);
				case "send":
					return Send(arg, words.Length > 2 ? words[2] : null);
				case "link":
					Deeplinking.Instance.StartupDeeplink = arg;
					return "";
				default:
					return "unknown command: " + words[0] + "\n";
			}
		}

		/// <summary>
		/// The live hierarchy (or the part under path), indented, with each object's visible texts.
		/// </summary>
		public static string Tree(string path)
		{
			StringBuilder text = new StringBuilder();
			if (path != null)
			{
				GameObject go = Find(path);
				if (go == null)
				{
					return "nothing at " + path + "\n";
				}
				Write(text, go.transform, 0);
				return text.ToString();
			}
			foreach (GameObject root in Engine.RootObjects)
			{
				Write(text, root.transform, 0);
			}
			return text.ToString();
		}

		/// <summary>
		/// A live object by its path from a root ("Root/Child"), inactive ones too; "Name[1]" is the
		/// second of the same-named objects at that level.
		/// </summary>
		public static GameObject Find(string path)
		{
			List<Transform> level = new List<Transform>();
			foreach (GameObject root in Engine.RootObjects)
			{
				level.Add(root.transform);
			}
			Transform found = null;
			foreach (string part in path.Trim('/').Split('/'))
			{
				string name = part;
				int index = 0;
				int open = part.LastIndexOf('[');
				if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index))
				{
					name = part.Substring(0, open);
				}
				else
				{
					index = 0;
				}
				found = null;
				foreach (Transform t in level)
				{
					if (t.gameObject.name == name && index-- == 0)
					{
						found = t;
						break;
					}
				}
				if (found == null)
				{
					return null;
				}
				level = new List<Transform>();
				foreach (Transform child in found)
				{
					level.Add(child);
				}
			}
			return found.gameObject;
		}

		static void Write(StringBuilder text, Transform t, int depth)
		{
			GameObject go = t.gameObject;
			if (go.hideFlags == HideFlags.HideAndDontSave)
			{
				return;
			}
			text.Append(' ', depth * 2).Append(go.name);
			if (!go.activeSelf)
			{
				text.Append(" (inactive)");
			}
			foreach (string shown in Texts(go))
			{
				text.Append(" \"").Append(shown).Append('"');
			}
			text.Append('\n');
			foreach (Transform child in t)
			{
				Write(text, child, depth + 1);
			}
		}

		/// <summary>
		/// The texts that the object's text components show (TextMesh Pro, 2D Toolkit, UI, TextMesh).
		/// </summary>
		public static List<string> Texts(GameObject go)
		{
			List<string> texts = new List<string>();
			foreach (Component c in go.GetComponents<Component>())
			{
				string shown = null;
				if (c is TMPro.TMP_Text)
				{
					shown = ((TMPro.TMP_Text)c).text;
				}
				else if (c is tk2dTextMesh)
				{
					shown = ((tk2dTextMesh)c).text;
				}
				else if (c is UnityEngine.UI.Text)
				{
					shown = ((UnityEngine.UI.Text)c).text;
				}
				else if (c is TextMesh)
				{
					shown = ((TextMesh)c).text;
				}
				if (!string.IsNullOrEmpty(shown))
				{
					texts.Add(shown);
				}
			}
			return texts;
		}

		/// <summary>
		/// What a tap on the object does: its tk2dUIItem fires, or its UI Button's onClick runs.
		/// </summary>
		public static string Click(string path)
		{
			if (path == null)
			{
				return "usage: click PATH\n";
			}
			GameObject go = Find(path);
			if (go == null)
			{
				return "nothing at " + path + "\n";
			}
			tk2dUIItem item = go.GetComponent<tk2dUIItem>();
			if (item != null)
			{
				if (!item.isActiveAndEnabled)
				{
					return path + " is inactive\n";
				}
				item.SimulateClick();
				return "";
			}
			UnityEngine.UI.Button button = go.GetComponent<UnityEngine.UI.Button>();
			if (button != null)
			{
				if (!button.isActiveAndEnabled || !button.IsInteractable())
				{
					return path + " is not interactable\n";
				}
				button.onClick.Invoke();
				return "";
			}
			return "nothing clickable at " + path + "\n";
		}

		/// <summary>
		/// Sends a message to the object, as a wired button or an animation event does; the
		/// argument goes as a whole number, a number or a string.
		/// </summary>
		public static string Send(string path, string rest)
		{
			if (path == null || rest == null)
			{
				return "usage: send PATH METHOD [ARG]\n";
			}
			GameObject go = Find(path);
			if (go == null)
			{
				return "nothing at " + path + "\n";
			}
			string[] parts = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 1)
			{
				go.SendMessage(parts[0]);
				return "";
			}
			int whole;
			float number;
			object value = parts[1];
			if (int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
			{
				value = whole;
			}
			else if (float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				value = number;
			}
			go.SendMessage(parts[0], value);
			return "";
		}
	}
}
