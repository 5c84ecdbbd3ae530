// The command runner of the start: input as a player would give it, the frame loop, and what the
// screen shows.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class Commands
    {
        // Runs one command: hold <Up|Down|Left|Right> <s>, stick <x> <y> <s>, drag <dx> <s>,
        // wait <s>, click <object name>, pause, resume. A malformed one throws ArgumentException.
        public static void Execute(string line)
        {
            var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            switch (words[0])
            {
                case "hold":
                    Check(words, 3);
                    Hold(Key(words[1]), Number(words[2]));
                    break;
                case "stick":
                    Check(words, 4);
                    Stick(Number(words[1]), Number(words[2]), Number(words[3]));
                    break;
                case "drag":
                    Check(words, 3);
                    Drag(Number(words[1]), Number(words[2]));
                    break;
                case "wait":
                    Check(words, 2);
                    Host.Run(Number(words[1]));
                    break;
                case "click":
                    if (words.Length < 2)
                    {
                        throw new ArgumentException("usage: click <object name>");
                    }
                    Click(line.Trim().Substring(5).Trim());
                    break;
                case "pause":
                    Host.Pause(true);
                    break;
                case "resume":
                    Host.Pause(false);
                    break;
                default:
                    throw new ArgumentException("unknown command: " + words[0]);
            }
        }

        // The active texts under the canvas by their object's name, then the player's place.
        public static string Screen()
        {
            var screen = new StringBuilder();
            if (SceneBuilder.Canvas)
            {
                AppendTexts(SceneBuilder.Canvas, screen);
            }
            var player = SceneBuilder.Player;
            screen.Append("player ").Append(player ? Format(player.transform.position) : "-");
            return screen.ToString();
        }

        static void Hold(KeyCode key, float seconds)
        {
            Input.SetKey(key, true);
            Host.Run(seconds);
            Input.SetKey(key, false);
        }

        // Pushes the on-screen stick by (x, y) of its radius through its pointer handlers.
        static void Stick(float x, float y, float seconds)
        {
            var joystick = SceneBuilder.Joystick.gameObject;
            Vector2 center = joystick.transform.position;
            var data = new PointerEventData();
            data.position = center + new Vector2(x, y) * SceneBuilder.JoystickRadius;
            foreach (var handler in joystick.GetComponents<IPointerDownHandler>())
            {
                handler.OnPointerDown(data);
            }
            foreach (var handler in joystick.GetComponents<IDragHandler>())
            {
                handler.OnDrag(data);
            }
            Host.Run(seconds);
            foreach (var handler in joystick.GetComponents<IPointerUpHandler>())
            {
                handler.OnPointerUp(data);
            }
        }

        // One finger down on the full-screen panel, moved dx pixels sideways over the time, lifted.
        static void Drag(float dx, float seconds)
        {
            var panel = SceneBuilder.StageManager.gameObject;
            var start = SceneBuilder.ScreenCenter;
            Touch(start, TouchPhase.Began);
            Input.SetMouseButton(0, true);
            var data = new PointerEventData();
            data.position = start;
            foreach (var handler in panel.GetComponents<IPointerDownHandler>())
            {
                handler.OnPointerDown(data);
            }
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds * FrameRate()));
            for (int i = 1; i <= frames; i++)
            {
                Host.Frame();
                Touch(start + new Vector2(dx * i / frames, 0f), TouchPhase.Moved);
            }
            Host.Frame();
            data.position = Input.mousePosition;
            Input.SetTouches();
            Input.SetMouseButton(0, false);
            foreach (var handler in panel.GetComponents<IPointerUpHandler>())
            {
                handler.OnPointerUp(data);
            }
            Host.Frame();
        }

        // Clicks the named active object's button as a tap would, then runs a frame.
        static void Click(string name)
        {
            var target = GameObject.Find(name);
            var button = target ? target.GetComponent<Button>() : null;
            if (button == null)
            {
                throw new ArgumentException("no active button named " + name);
            }
            button.onClick.Invoke();
            Host.Frame();
        }

        static void Touch(Vector2 position, TouchPhase phase)
        {
            var touch = new Touch();
            touch.position = position;
            touch.phase = phase;
            Input.SetTouches(touch);
            Input.mousePosition = position;
        }

        static void AppendTexts(Transform tr, StringBuilder screen)
        {
            if (!tr.gameObject.activeSelf)
            {
                return;
            }
            var text = tr.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            {
                screen.Append(tr.name).Append(": ").Append(text.text.Replace('\n', ' ')).Append(" | ");
            }
            for (int i = 0; i < tr.childCount; i++)
            {
                AppendTexts(tr.GetChild(i), screen);
            }
        }

        static float FrameRate()
        {
            return Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
        }

        static string Format(Vector3 v)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", v.x, v.y, v.z);
        }

        static KeyCode Key(string word)
        {
            switch (word)
            {
                case "Up":
                    return KeyCode.UpArrow;
                case "Down":
                    return KeyCode.DownArrow;
                case "Left":
                    return KeyCode.LeftArrow;
                case "Right":
                    return KeyCode.RightArrow;
            }
            throw new ArgumentException("key must be Up, Down, Left or Right: " + word);
        }

        static float Number(string word)
        {
            float value;
            if (!float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                throw new ArgumentException("not a number: " + word);
            }
            return value;
        }

        static void Check(string[] words, int count)
        {
            if (words.Length != count)
            {
                throw new ArgumentException("wrong number of arguments for " + words[0]);
            }
        }
    }
}
