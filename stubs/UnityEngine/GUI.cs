// Stand-in for the engine's immediate-mode GUI: not the engine. The host sends one input event at a time
// (a click or typing at a screen point, or a pass that prints what is drawn); the engine calls OnGUI of
// every live MonoBehaviour for it, and the control under the point answers, after window and scroll offsets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public class GUIContent {
		public string text;
		public string tooltip;
		public GUIContent(string text, string tooltip) {
			this.text = text;
			this.tooltip = tooltip;
		}
	}

	public static class GUI {
		public delegate void WindowFunction(int id);
		private enum EventType {
			Repaint,
			MouseDown,
			KeyDown
		}
		private static EventType s_type;
		private static Vector2 s_point;
		private static string s_typed;
		private static bool s_used;
		private static TextWriter s_print;
		private static Vector2 s_offset;
		private static Rect s_clip;
		private static readonly Stack<(Vector2, Rect)> s_groups = new Stack<(Vector2, Rect)>();

		public static void Click(float x, float y) {
			Send(EventType.MouseDown, new Vector2(x, y), null, null);
		}
		/// <summary>
		/// The text field at the point takes the whole text.
		/// </summary>
		public static void Type(float x, float y, string text) {
			Send(EventType.KeyDown, new Vector2(x, y), text, null);
		}
		/// <summary>
		/// Prints each visible control as "Kind x,y wxh text", in screen pixels.
		/// </summary>
		public static void Print(TextWriter writer) {
			Send(EventType.Repaint, Vector2.zero, null, writer);
		}
		private static void Send(EventType type, Vector2 point, string typed, TextWriter print) {
			s_type = type;
			s_point = point;
			s_typed = typed;
			s_print = print;
			s_used = false;
			s_offset = Vector2.zero;
			s_clip = new Rect(0f, 0f, Screen.width, Screen.height);
			s_groups.Clear();
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>()) {
				MethodInfo onGUI = behaviour.GetType().GetMethod("OnGUI", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (behaviour.enabled && onGUI != null) {
					try {
						onGUI.Invoke(behaviour, null);
					} catch (TargetInvocationException e) {
						ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
				}
			}
		}
		private static Rect ToScreen(Rect rect) {
			return new Rect(rect.x + s_offset.x, rect.y + s_offset.y, rect.width, rect.height);
		}
		/// <summary>
		/// Prints the control on a print pass; true when this event is the wanted kind, at a visible point on it.
		/// </summary>
		private static bool Hit(Rect rect, string kind, string text, EventType wanted) {
			Rect screen = ToScreen(rect);
			Rect visible = Intersect(screen, s_clip);
			if (s_type == EventType.Repaint) {
				if (s_print != null && visible.width > 0f && visible.height > 0f) {
					s_print.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1},{2} {3}x{4} {5}", kind, screen.x, screen.y, screen.width, screen.height, text.Replace("\n", "\\n")));
				}
				return false;
			}
			if (s_type != wanted || s_used || !visible.Contains(s_point)) {
				return false;
			}
			s_used = true;
			return true;
		}
		private static Rect Intersect(Rect a, Rect b) {
			float x = Math.Max(a.x, b.x);
			float y = Math.Max(a.y, b.y);
			return new Rect(x, y, Math.Max(0f, Math.Min(a.x + a.width, b.x + b.width) - x), Math.Max(0f, Math.Min(a.y + a.height, b.y + b.height) - y));
		}
		private static void Enter(Rect screen, Vector2 scroll) {
			s_groups.Push((s_offset, s_clip));
			s_offset = new Vector2(screen.x - scroll.x, screen.y - scroll.y);
			s_clip = Intersect(s_clip, screen);
		}

		public static bool Button(Rect position, string text) {
			return Hit(position, "Button", text, EventType.MouseDown);
		}
		public static bool Button(Rect position, GUIContent content) {
			return Button(position, content.text);
		}
		public static void Label(Rect position, string text) {
			Hit(position, "Label", text, EventType.Repaint);
		}
		public static void Label(Rect position, string text, string style) {
			Label(position, text);
		}
		public static void Box(Rect position, string text) {
			Hit(position, "Box", text, EventType.Repaint);
		}
		public static string TextField(Rect position, string text) {
			return Hit(position, "TextField", text, EventType.KeyDown) ? s_typed : text;
		}
		public static string TextArea(Rect position, string text) {
			return Hit(position, "TextArea", text, EventType.KeyDown) ? s_typed : text;
		}
		public static bool Toggle(Rect position, bool value, string text) {
			return Hit(position, "Toggle", (value ? "[x] " : "[ ] ") + text, EventType.MouseDown) ? !value : value;
		}
		/// <summary>
		/// A click takes the value at the clicked x.
		/// </summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) {
			if (Hit(position, "Slider", value.ToString(CultureInfo.InvariantCulture), EventType.MouseDown)) {
				Rect screen = ToScreen(position);
				return Mathf.Clamp(leftValue + (s_point.x - screen.x) / screen.width * (rightValue - leftValue), leftValue, rightValue);
			}
			return value;
		}
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) {
			Enter(ToScreen(position), scrollPosition);
			return scrollPosition;
		}
		public static void EndScrollView() {
			(s_offset, s_clip) = s_groups.Pop();
		}
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) {
			Hit(clientRect, "Window", text, EventType.Repaint);
			Enter(ToScreen(clientRect), Vector2.zero);
			func(id);
			EndScrollView();
			return clientRect;
		}
		public static void DragWindow(Rect position) {
			// Dragging a window is not stood in.
		}
	}
}
