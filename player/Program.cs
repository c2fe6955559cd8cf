using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZenmeNia;

namespace Player
{
    /// <summary>
    /// The start: plays the engine's part. It loads scene 0, runs the game on game time, and then
    /// reads typed lines, each followed by one second of game time; end of input quits. Debug
    /// output, scene changes and popups are printed.
    /// </summary>
    public static class Program
    {
        /// <summary>Game time run after loading scene 0, before the first typed line.</summary>
        public const float BootSeconds = 3f;

        private static readonly HashSet<TallenorGenericPopupBase> s_Popups = new HashSet<TallenorGenericPopupBase>();

        private static readonly HashSet<DrawTipModelControl> s_Shapes = new HashSet<DrawTipModelControl>();

        /// <summary>How many shapes the dance has asked for since the boot.</summary>
        private static int s_ShapesShown;

        public static void Main()
        {
            Boot(true);
            Host.Run(BootSeconds);
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Execute(line);
            }
            Application.Quit();
        }

        /// <summary>A fresh engine with the scene table, scene 0 asked for; the store's expansion file installed or not.</summary>
        public static void Boot(bool expansionFileInstalled)
        {
            Host.Reset();
            if (expansionFileInstalled)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(DeviceSettings.MainExpansionFile));
                File.WriteAllBytes(DeviceSettings.MainExpansionFile, new byte[0]);
            }
            s_Popups.Clear();
            s_Shapes.Clear();
            s_ShapesShown = 0;
            Host.FrameEnded -= ReportPopups;
            Host.FrameEnded += ReportPopups;
            Host.FrameEnded -= ReportShapes;
            Host.FrameEnded += ReportShapes;
            SceneTable.Register();
            SceneManager.LoadScene(0);
        }

        /// <summary>One typed line: tap NAME, drag NAME TARGET, draw SHAPE, pinch FACTOR, text NAME VALUE, back, wait SECONDS or quit.</summary>
        public static void Execute(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            int shown = s_ShapesShown;
            GameObject target = words.Length > 1 ? Find(words[1]) : null;
            GameObject dropTarget = words.Length > 2 ? Find(words[2]) : null;
            switch (words[0])
            {
                case "tap" when words.Length == 2 && target != null:
                    Host.Tap(target);
                    break;
                case "drag" when words.Length == 3 && target != null && dropTarget != null:
                    Host.Drag(target, dropTarget);
                    break;
                case "draw" when words.Length == 2 && Host.Draw(Resources.Load<PointCloudGestureTemplate>("FingerCloud/gestures_" + words[1])):
                    break;
                case "pinch" when words.Length == 2:
                    Host.Pinch(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "text" when words.Length >= 2 && target != null:
                    Host.Text(target, string.Join(" ", words.Skip(2)));
                    break;
                case "back":
                    Host.PressKey(KeyCode.Escape);
                    break;
                case "wait" when words.Length == 2:
                    Host.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture), () => s_ShapesShown > shown);
                    break;
                case "quit":
                    Application.Quit();
                    return;
                default:
                    Host.Output("cannot do: " + line);
                    return;
            }
            // The line's game time ends at the frame where the dance asks for a shape, so that the next line can draw it in time.
            Host.Run(1f, () => s_ShapesShown > shown);
        }

        /// <summary>An active object by name (a button first, where a world object has the same name; an instance of a prefab also by the prefab's name; a button also by a label it shows), or a button by its key or button id.</summary>
        private static GameObject Find(string name)
        {
            return Host.ActiveObjects.Where(go => go.name == name || go.name == name + "(Clone)"
                    || go.GetComponent<TallenorUINormalButton>() != null && go.GetComponentsInChildren<UnityEngine.UI.Text>().Any(label => label.text == name))
                .OrderByDescending(go => go.GetComponent<TallenorUINormalButton>() != null).FirstOrDefault()
                ?? Host.ActiveObjects.Select(go => go.GetComponent<TallenorUINormalButton>())
                    .FirstOrDefault(button => button != null && (button.ButtonKey == name || button.ButtonID.ToString() == name))?.gameObject;
        }

        private static void ReportPopups()
        {
            foreach (TallenorGenericPopupBase popup in Host.ActiveObjects.Select(go => go.GetComponent<TallenorGenericPopupBase>()).Where(p => p != null))
            {
                if (s_Popups.Add(popup)) Host.Output("[popup] " + popup.PopupKey + " opened");
            }
            foreach (TallenorGenericPopupBase popup in s_Popups.Where(p => p == null).ToArray())
            {
                Host.Output("[popup] " + popup.PopupKey + " closed");
                s_Popups.Remove(popup);
            }
        }

        /// <summary>Each shape the dance asks for as its tip shows, by the name draw takes.</summary>
        private static void ReportShapes()
        {
            s_Shapes.RemoveWhere(tip => tip == null);
            foreach (DrawTipModelControl tip in Host.ActiveObjects.Select(go => go.GetComponent<DrawTipModelControl>()).Where(t => t != null))
            {
                if (!s_Shapes.Add(tip)) continue;
                Host.Output("[draw] " + tip.ModelName.Substring("gestures_".Length) + " shown");
                s_ShapesShown++;
            }
        }
    }
}
