using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// World.data, Time, PlayerPrefs and the scene are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads a scene through the player's builders and the frame call, and finds what a test reads.
/// </summary>
public static class Game
{
    static Game()
    {
        Scenes.Register();
    }

    /// <summary>
    /// A fresh scene with no achievement won: the keys are cleared once the old scene is gone.
    /// </summary>
    public static void Load(int scene)
    {
        Random.InitState(7);
        Time.timeScale = 1;
        SceneManager.LoadScene(scene);
        Program.Run(Program.FrameSeconds);
        foreach (string key in Scenes.AchievementTitles)
        {
            PlayerPrefs.SetInt(key, 0);
        }
        Program.Run(Program.FrameSeconds);
    }

    /// <summary>
    /// The tile under the clicked-square indicator.
    /// </summary>
    public static TileInfo Clicked()
    {
        Vector3 at = Scenes.indicator.transform.position;
        return WorldGenerator.data.placedTiles.Single(tile => (tile.worldPos - at).sqrMagnitude < 1e-6f);
    }

    public static T Achievement<T>() where T : Achievement
    {
        return World.data.achievementsChecker.achievements.OfType<T>().Single();
    }

    public static Animal Creature(AnimalType type, TileInfo tile)
    {
        Animal animal = new Animal { animalType = type, currentTileInfo = tile };
        animal.SetPrey();
        tile.animals.Add(animal);
        return animal;
    }
}
