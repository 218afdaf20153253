// Stand-in for the engine's player loop and touch screen (not a Unity API): runs frames at a fixed
// step and reads a player's commands. `screen` prints every active Text and numbers every control
// that can be tapped; `click N`, `hold N SECONDS`, `wait SECONDS`, `pause` and `quit` act on them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EngineHost
{
    public static class Host
    {
        private const float Step = 0.02f;

        /// <summary>
        /// Runs a first frame, then one command a line until `quit` or the end of input.
        /// </summary>
        public static void Run(TextReader input, TextWriter output)
        {
            Frame();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                try
                {
                    switch (words[0])
                    {
                        case "screen": output.Write(Screen()); break;
                        case "click": Click(int.Parse(words[1])); break;
                        case "hold": Hold(int.Parse(words[1]), Seconds(words[2])); break;
                        case "wait": Wait(Seconds(words[1])); break;
                        case "pause": Pause(); break;
                        case "quit": Quit(); return;
                        default: output.WriteLine("Commands: screen, click N, hold N SECONDS, wait SECONDS, pause, quit"); break;
                    }
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
                {
                    output.WriteLine(e.Message);
                }
            }
        }

        public static void Frame()
        {
            // Each frame counts as exactly 0.02 seconds of game time, however much real time
            // passes; Unity measures the real length of each frame.
            Time.deltaTime = Step;
            Time.time += Step;
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && behaviour.IsActiveAndEnabled)
                {
                    behaviour.started = true;
                    behaviour.SendMessage("Start");
                }
            }
            // FixedUpdate runs exactly once per frame here; Unity runs it zero or more times per
            // frame to keep pace with its fixed timestep.
            Send(behaviours, "FixedUpdate");
            Send(behaviours, "Update");
            DOTween.Update(Step);
            // OnGUI is sent once per frame, while Unity sends it once for each GUI event, usually
            // several times a frame.
            Send(behaviours, "OnGUI");
        }

        public static void Wait(float seconds)
        {
            for (float passed = 0; passed < seconds - Step / 2; passed += Step)
            {
                Frame();
            }
        }

        public static string Screen()
        {
            StringBuilder screen = new StringBuilder();
            Controls(screen);
            return screen.ToString();
        }

        public static void Click(int number)
        {
            GameObject control = Control(number);
            Button button = control.GetComponent<Button>();
            Toggle toggle = control.GetComponent<Toggle>();
            if (button != null)
            {
                if (button.interactable)
                {
                    button.onClick.Invoke();
                }
            }
            else if (toggle != null)
            {
                toggle.isOn = !toggle.isOn;
            }
            else
            {
                // Only pointer down and up are sent, and only to this object's own components;
                // Unity's event system also sends a click to IPointerClickHandler components and
                // looks up the parent chain for a handler.
                Press(control, true);
                Press(control, false);
            }
        }

        /// <summary>
        /// Pointer down on the control, frames for that long, then pointer up.
        /// </summary>
        public static void Hold(int number, float seconds)
        {
            GameObject control = Control(number);
            Press(control, true);
            Wait(seconds);
            Press(control, false);
        }

        public static void Pause()
        {
            // Pause and resume arrive back to back with no frame between, whereas on a device the
            // game stays paused until the app returns.
            Send(Behaviours(), "OnApplicationPause", true);
            Send(Behaviours(), "OnApplicationPause", false);
        }

        public static void Quit()
        {
            // Only the message is sent; when quitting, Unity also disables and destroys every
            // object, sending OnDisable and OnDestroy.
            Send(Behaviours(), "OnApplicationQuit");
        }

        private static float Seconds(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        private static void Press(GameObject control, bool down)
        {
            foreach (Component component in control.components.ToArray())
            {
                if (down && component is IPointerDownHandler)
                {
                    ((IPointerDownHandler)component).OnPointerDown(new PointerEventData());
                }
                else if (!down && component is IPointerUpHandler)
                {
                    ((IPointerUpHandler)component).OnPointerUp(new PointerEventData());
                }
            }
        }

        private static void Send(List<MonoBehaviour> behaviours, string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.IsActiveAndEnabled)
                {
                    behaviour.SendMessage(message, args);
                }
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject root in GameObject.roots.ToArray())
            {
                Collect(root, behaviours);
            }
            return behaviours;
        }

        private static void Collect(GameObject go, List<MonoBehaviour> behaviours)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in go.components)
            {
                if (component is MonoBehaviour)
                {
                    behaviours.Add((MonoBehaviour)component);
                }
            }
            foreach (Transform child in go.transform)
            {
                Collect(child.gameObject, behaviours);
            }
        }

        private static GameObject Control(int number)
        {
            List<GameObject> controls = Controls(new StringBuilder());
            if (number < 1 || number > controls.Count)
            {
                throw new ArgumentException("No control [" + number + "] on the screen");
            }
            return controls[number - 1];
        }

        private static List<GameObject> Controls(StringBuilder screen)
        {
            List<GameObject> controls = new List<GameObject>();
            foreach (GameObject root in GameObject.roots.ToArray())
            {
                Draw(root, screen, controls, false);
            }
            return controls;
        }

        /// <summary>
        /// Walks the active objects in hierarchy order: a control gets a numbered line labelled
        /// with the Texts inside it, any other Text a line of its own.
        /// </summary>
        private static void Draw(GameObject go, StringBuilder screen, List<GameObject> controls, bool inControl)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            if (IsControl(go))
            {
                controls.Add(go);
                List<string> texts = new List<string>();
                Texts(go, texts);
                screen.Append("[").Append(controls.Count).Append("] ")
                    .Append(texts.Count == 0 ? go.name : string.Join(" / ", texts));
                Button button = go.GetComponent<Button>();
                Toggle toggle = go.GetComponent<Toggle>();
                if (button != null && !button.interactable)
                {
                    screen.Append(" (disabled)");
                }
                if (button == null && toggle != null && !toggle.isOn)
                {
                    screen.Append(" (off)");
                }
                screen.AppendLine();
                inControl = true;
            }
            else if (!inControl)
            {
                Text text = go.GetComponent<Text>();
                if (text != null && text.enabled && text.text.Length > 0)
                {
                    screen.AppendLine(text.text.Replace("\n", " "));
                }
            }
            foreach (Transform child in go.transform)
            {
                Draw(child.gameObject, screen, controls, inControl);
            }
        }

        private static void Texts(GameObject go, List<string> texts)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0)
            {
                texts.Add(text.text.Replace("\n", " "));
            }
            foreach (Transform child in go.transform)
            {
                Texts(child.gameObject, texts);
            }
        }

        /// <summary>
        /// A Button, Toggle or pointer handler that is enabled, on an object whose graphics are
        /// drawn.
        /// </summary>
        private static bool IsControl(GameObject go)
        {
            bool control = false;
            foreach (Component component in go.components)
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour is Graphic && !behaviour.enabled)
                {
                    return false;
                }
                if ((behaviour is Button || behaviour is Toggle || behaviour is IPointerDownHandler) && behaviour.enabled)
                {
                    control = true;
                }
            }
            return control;
        }
    }
}
