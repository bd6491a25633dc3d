using System;

namespace BuildShare {
	/// <summary>
	/// Every method silently does nothing until the game console exists. Each also stores the text
	/// for on-screen display; errors and warnings are upper-cased.
	/// </summary>
	public static class Log {
		public static void Message(string log) {
			Console instance = Console.instance;
			if (instance == null) {
				return;
			}
			string text = log;
			instance.Print(text);
			Init.instance.displayItem = text;
		}
		public static void Error(string log, Exception e) {
			Console instance = Console.instance;
			if (instance == null) {
				return;
			}
			string text = log.ToUpper();
			string details = e.ToString();
			instance.Print("<ERR> " + text + "\n" + details + "\n");
			Init.instance.displayItem = text;
		}
		public static void Warning(string log, string e) {
			Console instance = Console.instance;
			if (instance == null) {
				return;
			}
			string text = log.ToUpper();
			string details = e;
			instance.Print("<WARN> " + text + "\n" + details + "\n");
			Init.instance.displayItem = text;
		}
	}
}
