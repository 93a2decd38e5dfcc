using UnityEngine;
using Xunit;

public class SmokeTest : EngineTest {
	[Fact]
	public void LoadingSceneOpensTheMenu () {
		MainMenu menu = StartGame ();
		EngineLoop.Frame ();
		Assert.True (menu.windowLogo.activeSelf);
	}
}
