using UnityEngine;
using Xunit;

public class SmokeTest : EngineTest
{
    [Fact]
    public void MenuLoads()
    {
        Load("Demo2Scene_UI");
        EngineHost.Run(1);
        Assert.Empty(EngineHost.Exceptions);
    }
}
