/*
 * Checks that the starting scene has a player, that setbits sets and echoes the count, and that
 * unknown commands report not found.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void J01_Start()
	{
		StartingScene();
		Assert.NotNull(Object.FindObjectOfType<PlayerSoul>());
		Assert.Equal("Num Owned Bits: 100", DebugConsole.Execute("setbits 100"));
		Assert.Equal(100, ConstantsManager.NumOwnedBits);
		Assert.Contains("not found", DebugConsole.Execute("nosuchcommand"));
	}
}
