using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void LoaderRunsToItsEndAndRequestsTheMenu()
	{
		GameStart.Ensure();

		Assert.Null(Loader.instance);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.NotNull(RaceManager.Instance);
		Assert.False(MenuControl.InputSuppressedByLoader);
		Assert.Empty(Engine.Exceptions);
	}
}
