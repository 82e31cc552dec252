// Stand-in for Unity's engine types Application, RuntimePlatform, SystemLanguage and LogType.
// The Player sets what a device would tell (platform, systemLanguage, loadedLevelName); LoadLevel rebuilds the
// scene through the host hook Engine.LoadLevelHandler, Quit asks the host through Engine.QuitHandler.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		WindowsEditor,
		IPhonePlayer,
		Android,
		LinuxPlayer
	}

	public enum SystemLanguage
	{
		Chinese,
		English,
		Japanese,
		Korean,
		Unknown
	}

	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static readonly List<string> levelNames = new List<string>();
		static string levelName = "";
		static LogCallback logCallback;

		public static bool isEditor { get { return false; } }

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Korean;

		public static int targetFrameRate { get; set; } = -1;

		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
		}

		// Name of the scene in play; the Player sets it when it builds the first scene.
		public static string loadedLevelName
		{
			get { return levelName; }
			set
			{
				levelName = value ?? "";
				if (!levelNames.Contains(levelName))
				{
					levelNames.Add(levelName);
				}
			}
		}

		// Index of the scene in play, among the scenes loaded so far.
		public static int loadedLevel
		{
			get { return levelNames.IndexOf(levelName); }
		}

		public static void LoadLevel(string name)
		{
			Engine.DestroyForLoad();
			loadedLevelName = name;
			if (Engine.LoadLevelHandler != null)
			{
				Engine.LoadLevelHandler(name);
			}
		}

		public static void LoadLevel(int index)
		{
			LoadLevel(levelNames[index]);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			if (Engine.QuitHandler != null)
			{
				Engine.QuitHandler();
			}
		}

		public static void RegisterLogCallback(LogCallback handler)
		{
			logCallback = handler;
		}

		internal static void CallLogCallback(string condition, string stackTrace, LogType type)
		{
			LogCallback cb = logCallback;
			if (cb != null)
			{
				cb(condition, stackTrace, type);
			}
		}
	}
}
