/*
 * Checks that averaging three fixed-point samples built from 1, 2 and 3 gives a value equal to one
 * built from 2.
 */
using SideScrollerGame.Sim.Math;
using Xunit;

namespace SideScrollerGame.Sim.Tests;

public sealed class DeterministicMathSmokeTests
{
    [Fact]
    public void FixPointAverage_UsesSimulationMathTypes()
    {
        var samples = new[]
        {
            new FixPoint16(1),
            new FixPoint16(2),
            new FixPoint16(3)
        };

        var average = FixPoint16Ext.Average(samples);

        // No tolerance is passed, so the average must match exactly.
        Assert.Equal(new FixPoint16(2), average);
    }
}
