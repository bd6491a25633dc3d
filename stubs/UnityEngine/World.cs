// Stand-in for the engine's colliders, renderers, physics queries, screen and application: not the engine,
// only what the mod calls and the host example needs.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled { get; set; } = true;
	}

	public class Renderer : Component {
		/// <summary>
		/// Each renderer owns its materials, so tinting one piece leaves its copies alone.
		/// </summary>
		public Material[] materials { get; set; } = new Material[0];
		internal override Component Copy() {
			Renderer copy = (Renderer)base.Copy();
			copy.materials = materials.Select(m => new Material(m)).ToArray();
			return copy;
		}
	}

	public class Material {
		private readonly Dictionary<string, Color> m_colors;
		/// <summary>
		/// A material whose shader has the named colour properties, all black.
		/// </summary>
		public Material(params string[] colorProperties) {
			m_colors = colorProperties.ToDictionary(p => p, p => new Color(0f, 0f, 0f, 0f));
		}
		public Material(Material source) {
			m_colors = new Dictionary<string, Color>(source.m_colors);
		}
		public bool HasProperty(string name) {
			return m_colors.ContainsKey(name);
		}
		public void SetColor(string name, Color value) {
			if (HasProperty(name)) {
				m_colors[name] = value;
			}
		}
		public Color GetColor(string name) {
			return m_colors[name];
		}
	}

	public static class Physics {
		/// <summary>
		/// Enabled colliders in the world whose object stands within the radius.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && Vector3.Distance(c.transform.position, position) <= radius).ToArray();
		}
	}

	public static class Screen {
		public static int width => 1920;
		public static int height => 1080;
	}

	public static class Application {
		/// <summary>
		/// There is no browser here: the address is printed.
		/// </summary>
		public static void OpenURL(string url) {
			System.Console.WriteLine("OpenURL: " + url);
		}
	}
}
