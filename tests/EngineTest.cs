using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Every test starts from a fresh engine, empty prefs and store, its own save folder and English
// culture; what the stand-ins print is captured in Printed.
public abstract class EngineTest : IDisposable {
	readonly TextWriter console = Console.Out;
	readonly TextReader input = Console.In;
	readonly StringWriter printed = new StringWriter ();
	protected string Printed { get { return printed.ToString (); } }

	protected EngineTest () {
		EngineLoop.Reset ();
		UnityEngine.Random.InitState (7);
		CultureInfo.CurrentUICulture = new CultureInfo ("en-US");
		Application.persistentDataPath = Directory.CreateTempSubdirectory ("saves").FullName;
		Console.SetOut (printed);
	}

	public void Dispose () {
		Console.SetOut (console);
		Console.SetIn (input);
		Directory.Delete (Application.persistentDataPath, true);
	}

	// The game from its start: the loading scene, then the menu it loads, as the engine runs them.
	protected MainMenu StartGame () {
		Scenes.Register ();
		EngineLoop.LoadSceneNow (0);
		EngineLoop.Run (1.6f);
		return Program.Menu ();
	}
}
