using UnityEngine;
using Xunit;

public class CoinTests : Fresh
{
	[Fact]
	public void CoinsEarnedAndSpentAreKeptAcrossLaunchesAndCapped()
	{
		GameManager manager = NewGameManager();
		manager.AddCoin(500);
		Assert.True(manager.SpendCoin(200));
		Assert.False(manager.SpendCoin(301));

		Relaunch();
		manager = NewGameManager();
		Assert.Equal(300, manager.GetCoin());

		manager.AddCoin(999999990);
		Relaunch();
		Assert.Equal(999999999, NewGameManager().GetCoin());
	}
}
