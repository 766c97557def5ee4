using UnityEngine;
using Xunit;

public class WorldLogicTests : GameTest
{
	[Fact]
	public void J26_SwitchesAndGates()
	{
		Switch a = Make<Switch>("A"), b = Make<Switch>("B");
		SwitchAndGate and = Make<SwitchAndGate>("And");
		and.parentSwitches = new[] { a, b };
		Frames(2);
		a.SwitchState = true;
		Frames(2);
		Assert.False(and.SwitchState);
		b.SwitchState = true;
		Frames(2);
		Assert.True(and.SwitchState);
	}
}
