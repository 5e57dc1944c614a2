using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// The run's state between scenes: saved from the running managers, read back by the next scene's (GameProgressManager,
// SingletonBehaviour).
public class ProgressTests
{
    [Fact]
    public void ASavedRunIsReadBackByTheReloadedScenesManagers()
    {
        Host host = Level();
        // The old instance is kept to prove the manager was replaced, not merely kept.
        Experience before = Experience.Instance;
        Experience.Instance.AddExperience(7);
        string[] moves = UpgradeManager.Instance.movesList.Select(m => m.name).ToArray();

        // Control is held across the Delete press; Ctrl+Delete saves the run and reloads the
        // scene.
        host.Do("hold LeftControl");
        host.Do("press Delete");
        host.Do("release LeftControl");

        Assert.NotSame(before, Experience.Instance);
        // This uses Unity's bool conversion, which is false for a destroyed object.
        Assert.True(Experience.Instance);
        Assert.Equal(7, Experience.Instance.XPPoints);
        Assert.Equal(moves, UpgradeManager.Instance.movesList.Select(m => m.name));
    }
}
