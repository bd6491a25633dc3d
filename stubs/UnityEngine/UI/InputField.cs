// Stand-in for the engine's UI text field: not the engine, only what the game console needs.
namespace UnityEngine.UI {
	public class InputField : MonoBehaviour {
		public string text { get; set; } = "";
	}
}
