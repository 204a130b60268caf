using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartShowsLogoLoadingThenMainMenu()
	{
		Play.Start(false);
		Play.Until<LogoScreen>(1.0f);
		Play.Until<LoadingScreen>();
		Play.Until<StartScreen>();
		Assert.Equal("main_menu", Application.loadedLevelName);
		Play.Frames(1.0f);
		Assert.True(Play.Drew("Play"));
	}
}
