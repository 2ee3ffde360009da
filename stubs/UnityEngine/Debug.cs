// Stand-in for the Unity engine: Debug, printing each message as one line to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>How many errors and exceptions have been logged; tests check it.</summary>
		public static int errorCount;

		static readonly object gate = new object();

		static string Text(object message){
			return message == null ? "Null" : message.ToString();
		}

		static void Print(string line){
			// One line each, so a multi-line message is folded.
			line = line.Replace("\r\n", " | ").Replace('\n', ' ').Replace('\r', ' ');
			lock (gate){
				System.Console.Out.WriteLine(line);
			}
		}

		public static void Log(object message){
			Print(Text(message));
		}

		public static void LogWarning(object message){
			Print("Warning: " + Text(message));
		}

		public static void LogError(object message){
			lock (gate){
				errorCount++;
			}
			Print("Error: " + Text(message));
		}

		public static void LogException(Exception exception){
			lock (gate){
				errorCount++;
			}
			if (exception == null){
				Print("Error: Exception: Null");
				return;
			}
			string where = string.Empty;
			if (exception.StackTrace != null){
				var lines = exception.StackTrace.Split('\n');
				where = " (" + lines[0].Trim() + ")";
			}
			Print("Error: " + exception.GetType().Name + ": " + exception.Message + where);
		}
	}
}
