/*
 * Prints messages, errors and warnings to the in-game console and records the last one on
 * Init.instance.displayItem; errors and warnings are uppercased, only the short text is recorded,
 * and all three do nothing without a console.
 */
using System;

namespace BuildShare {
	public static class Log {
		public static void Message(string log) {
			Console instance = Console.instance;
			if (instance == null) {
				return;
			}
			instance.Print(log);
			Init.instance.displayItem = log;
		}
		public static void Error(string log, Exception e) {
			Console instance = Console.instance;
			if (instance == null) {
				return;
			}
			string text = log.ToUpper();
			instance.Print("<ERR> " + text + "\n" + e.ToString() + "\n");
			Init.instance.displayItem = text;
		}
		public static void Warning(string log, string e) {
			Console instance = Console.instance;
			if (instance == null) {
				return;
			}
			string text = log.ToUpper();
			instance.Print("<WARN> " + text + "\n" + e + "\n");
			Init.instance.displayItem = text;
		}
	}
}
