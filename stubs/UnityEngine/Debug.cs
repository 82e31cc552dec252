// Stand-in for Unity's engine type Debug: messages go to standard error (and to the log callback that
// Application.RegisterLogCallback set).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Write(LogType.Log, message);
		}

		/// <summary>
		/// The context object is ignored in every overload; Unity uses it to highlight that object
		/// in the editor when the message is clicked.
		/// </summary>
		public static void Log(object message, Object context)
		{
			Write(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message);
		}

		public static void LogWarning(object message, Object context)
		{
			Write(LogType.Warning, message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message);
		}

		public static void LogError(object message, Object context)
		{
			Write(LogType.Error, message);
		}

		public static void LogException(Exception exception)
		{
			string text = exception == null ? "Null" : exception.GetType().Name + ": " + exception.Message;
			string stack = exception == null ? "" : exception.StackTrace ?? "";
			Console.Error.WriteLine("[Exception] " + exception);
			Application.CallLogCallback(text, stack, LogType.Exception);
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Error.WriteLine("[" + type + "] " + text);
			Application.CallLogCallback(text, "", type);
		}
	}
}
