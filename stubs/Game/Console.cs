// Stand-in for the game's console: not the game. Printed lines go to standard output.
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class Console : MonoBehaviour {
	public static Console instance;
	public InputField m_input;

	public void Print(string text) {
		System.Console.WriteLine(text);
	}
	/// <summary>
	/// The game's submit handler for the typed line; the game's own commands are not stood in.
	/// Not inlined, so that a patch of it is always reached.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InputText() {
		m_input.text = "";
	}
}
