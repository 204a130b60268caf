// Stand-in for Unity's Debug: one line each on the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object _message) { Console.WriteLine(_message); }
		public static void LogWarning(object _message) { Console.WriteLine("Warning: " + _message); }
		/// <summary>
		/// Unity marks errors by log type, not a text prefix.
		/// </summary>
		public static void LogError(object _message) { Console.WriteLine("Error: " + _message); }
	}
}
