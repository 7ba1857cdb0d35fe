using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void NewPlayerReachesTheMainMenu() {
		Play.ToMain();
		Assert.Equal(CustomLevel.MAIN, GameManager.Instance.currentLevel);
		Assert.Equal(LoadingProgress.COMPLETED, GameManager.Instance.loadingProgress);
		Assert.NotNull(MainManager.Instance);
		Assert.Equal(500, GameManager.Instance.playerData.coin);
	}
}
