/*
 * Checks GameManager coin rules on a bare manager: negative adds and spends change nothing,
 * overspending fails, and the balance clamps at 999999999.
 */
using UnityEngine;
using Xunit;

public class CoinTests : Fresh
{
	[Fact]
	public void OverspendingAndNonPositiveAmountsAreRefusedAndTheBalanceIsCapped()
	{
		GameManager manager = NewGameManager();
		manager.AddCoin(300);
		manager.AddCoin(-100);
		Assert.False(manager.SpendCoin(301));
		Assert.False(manager.SpendCoin(-50));
		Assert.Equal(300, manager.GetCoin());

		manager.AddCoin(999999990);
		Assert.Equal(999999999, manager.GetCoin());
	}
}
