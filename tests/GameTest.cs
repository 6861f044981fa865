using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh, with no saved values, as the example builds it.
/// </summary>
public abstract class GameTest
{
    protected readonly Scene scene;

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        scene = Scene.build();
    }

    protected static int saved(int key)
    {
        return SaveGame.instance.getKey(StaticVar.keySaveGame[key], 0);
    }
}
