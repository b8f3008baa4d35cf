/*
 * Drives the game end to end. Each test loads a scene with Game.Load, sends text commands through
 * Program.Do and checks the returned screen text against state read from WorldGenerator.data,
 * World.data and Scenes. Most tests start in scene 1, the globe, and four start in scene 0.
 * Commands stand in for player input: clicks, drags, sliders, speed changes, scene loads and waits
 * that let time pass. Tests that need a still world send "speed 0" first, and one test runs
 * Program.Main on redirected console input instead.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, through the player's scenes and commands.
/// </summary>
public class JobTests
{
    [Fact]
    public void GenerateWorld_GivesEachCellATileWithBiomeCreaturesAndNeighboursWrappingAtTheSeam()
    {
        Game.Load(1);
        WorldGenerator generator = WorldGenerator.data;
        string[] map = Program.Map().Split('\n');
        // 512 tiles with x wrapping from 15 back to -16 make 32 columns, so 16 rows.
        Assert.Equal(512, generator.placedTiles.Count);
        foreach (TileInfo tile in generator.placedTiles)
        {
            int x = tile.tileMapPos.x;
            int y = tile.tileMapPos.y;
            bool land = tile.specificTile != generator.waterTile;
            Assert.Equal(land ? 10 : 0, tile.animals.Count);
            if (land)
            {
                // The expected biome is the first entry of worldTiles whose humidityThreshold
                // exceeds the tile's moisture, so the order of worldTiles decides each land tile's
                // biome.
                Assert.Same(generator.worldTiles.First(biome => biome.humidityThreshold > tile.currentMoisture), tile.specificTile);
            }
            // The printed map has one character per tile, the first letter of the tile's name. x +
            // 16 turns -16..15 into columns 0..31, and 8 - y puts y = 8 on the first line.
            Assert.Equal(tile.specificTile.name[0], map[8 - y][x + 16]);
            // Expected neighbours run east, west, north, south. Only east and west wrap at the
            // seam, so the top and bottom rows get null, which the filter drops along with water.
            // Assert.Equal compares sequences, so the order must match.
            TileInfo[] beside = { At(x == 15 ? -16 : x + 1, y), At(x == -16 ? 15 : x - 1, y), At(x, y + 1), At(x, y - 1) };
            Assert.Equal(beside.Where(other => other != null && other.specificTile != generator.waterTile), tile.neighborTileInfo);
        }
        Assert.Contains(generator.placedTiles, tile => tile.specificTile == generator.waterTile);
    }

    private static TileInfo At(int x, int y)
    {
        return WorldGenerator.data.placedTiles.SingleOrDefault(tile => tile.tileMapPos.x == x && tile.tileMapPos.y == y);
    }

    [Fact]
    public void RunWorld_TicksTheCreaturesAndShowsThePopulationThatTheAchievementsRead()
    {
        Game.Load(1);
        Animal[] creatures = WorldGenerator.data.placedTiles.SelectMany(tile => tile.animals).ToArray();
        string screen = Program.Do("wait 3");
        PopulationCounter counter = World.data.populationCounter;
        Assert.Equal(WorldGenerator.data.GetPopulation(), counter.population);
        Assert.Contains("population " + counter.population, screen);
        // Only creatures still listed on their current tile are checked; each must have aged at
        // least 2 in three seconds.
        Assert.All(creatures.Where(creature => creature.currentTileInfo.animals.Contains(creature)), creature => Assert.True(creature.age >= 2));
    }

    [Fact]
    public void ChangeSpeed_SetsTheTimeScaleAndTickInterval_AndTheWorldWaitsAtZero()
    {
        Game.Load(1);
        // A creature that never dies or breeds, on water where nothing eats it: its age counts ticks.
        TileInfo water = WorldGenerator.data.placedTiles.First(tile => tile.specificTile == WorldGenerator.data.waterTile);
        Animal probe = Game.Creature(AnimalType.PLANT, water);
        probe.lifespan = probe.hunger = probe.tempThreshold = float.MaxValue;

        Program.Do("speed 0");
        // Speed 0 gives a scale of 0.01 and speed 1 gives 1.01. Even at 0.01, no tick comes within
        // 20 seconds.
        Assert.Equal(0.01f, Time.timeScale, 4);
        Program.Do("wait 20");
        Assert.Equal(0, probe.age);

        Program.Do("speed 1");
        Assert.Equal(1.01f, Time.timeScale, 4);
        Program.Do("wait 10");
        float fastTicks = probe.age;
        Program.Do("speed 0.25");
        Program.Do("wait 1");
        // Counting starts one second after the change to 0.25, so that second's ticks are left
        // out.
        float before = probe.age;
        Program.Do("wait 10");
        // At speed 1, ten seconds give 15 to 20 ticks; at 0.25, they give only 1 or 2.
        Assert.InRange(fastTicks, 15, 20);
        Assert.InRange(probe.age - before, 1, 2);
    }

    [Fact]
    public void ReadTile_AClickOnTheGlobeOpensTheTileUnderIt_AndAMissOpensNothing()
    {
        Game.Load(1);
        // (10, 10) lies far from the centre point (320, 240) used below and misses the globe.
        Program.Do("click 10 10");
        Assert.False(Scenes.popout.tilePopoutGameObj.activeSelf);
        Assert.False(Scenes.indicator.activeSelf);

        string screen = Program.Do("click 320 240");
        TileInfo tile = Game.Clicked();
        // The front of the unturned globe shows the middle of the map.
        Assert.Equal(-1, tile.tileMapPos.x);
        Assert.Equal(-1, tile.tileMapPos.y);
        Assert.Contains($"tile {tile.specificTile.name} ", screen);
        Assert.Contains("carnivores x " + tile.GetAnimalTypeCount(AnimalType.CARNIVORE), screen);
        // Temperature is compared unclamped, but the Slider stub clamps every value, so this holds
        // only while temperature stays within 0..maxTemp.
        Assert.Equal(tile.currentTemperature / WorldGenerator.data.maxTemp, Scenes.temperatureSlider.value, 4);
        Assert.Equal(Mathf.Clamp(tile.currentMoisture / WorldGenerator.data.maxHumidity, 0, 1), Scenes.humiditySlider.value, 4);
        Assert.Same(tile.specificTile.biomeClip, Scenes.popout.biomeAudio.clip);
        Assert.True(Scenes.popout.biomeAudio.isPlaying);
    }

    [Fact]
    public void TurnGlobe_ADragRotatesTheGlobeSoTheSameClickReadsAnotherTile()
    {
        Game.Load(1);
        Program.Do("click 320 240");
        TileInfo before = Game.Clicked();
        Program.Do("close");
        Program.Do("drag 60 -40");
        Program.Do("click 320 240");
        Assert.NotSame(before, Game.Clicked());
    }

    [Fact]
    public void ChangeTile_SpendsEnergyInProportion_RefusesWhatItCannotPay_AndTheBarEasesDown()
    {
        Game.Load(1);
        Program.Do("speed 0");
        Program.Do("click 320 240");
        TileInfo tile = Game.Clicked();
        EnergyBar bar = World.data.energyBar;
        // Cost is the change times temperatureEnergyUsePerUnit. A tile at 150 with 0.2 per unit
        // costs (200 - 150) * 0.2 = 10, leaving 40 of the starting 50.
        float cost = (200 - tile.currentTemperature) * bar.temperatureEnergyUsePerUnit;

        Assert.Contains("Fading", Program.Do("temp 1"));
        Assert.Equal(200, tile.currentTemperature);
        Assert.Equal(50 - cost, bar.energy, 3);

        float left = bar.energy;
        // A refused change is all or nothing: neither a partial move nor a partial charge is made.
        Program.Do("temp 0");
        Assert.Equal(200, tile.currentTemperature);
        Assert.Equal(left, bar.energy);

        World.data.energy = bar.maxEnergy;
        float moisture = tile.currentMoisture;
        // "humid 0.1" sets moisture 10, and the charge is the distance moved in either direction.
        // A tile at 40 pays for 30 units.
        Program.Do("humid 0.1");
        Assert.Equal(10, tile.currentMoisture, 3);
        Assert.Equal(bar.maxEnergy - Math.Abs(moisture - 10) * bar.moistureEnergyUsePerUnit, bar.energy, 3);

        string screen = Program.Do("wait 3");
        // After three seconds the bar's y scale has eased to the energy fraction; 30 of 100 gives
        // 0.3.
        Assert.Equal(bar.energy / bar.maxEnergy, bar.rect.localScale.y, 3);
        Assert.DoesNotContain("Fading", screen);
    }

    [Theory]
    [InlineData("plants", AnimalType.PLANT)]
    [InlineData("herbivores", AnimalType.HERBIVORE)]
    [InlineData("omnivores", AnimalType.OMNIVORE)]
    [InlineData("carnivores", AnimalType.CARNIVORE)]
    public void SeeDesire_ShowsTheSpeciesMeanDesiredTemperatureOverMaxTemp(string species, AnimalType type)
    {
        Game.Load(1);
        Program.Do("speed 0");
        Program.Do("click 320 240");
        TileInfo tile = Game.Clicked();
        Game.Creature(type, tile).desiredTemp = 20;
        // The mean is taken while the added creature guarantees one of the species, since Average
        // throws on an empty sequence.
        float mean = tile.animals.Where(animal => animal.animalType == type).Average(animal => animal.desiredTemp);

        Assert.Contains("desired temperature", Program.Do("desire " + species));
        Assert.Equal(mean / 200, Scenes.desireSlider.value, 4);
        Assert.DoesNotContain("desired temperature", Program.Do("close desire"));

        tile.animals.RemoveAll(animal => animal.animalType == type);
        Program.Do("desire " + species);
        Assert.Equal(0, Scenes.desireSlider.value);
    }

    [Fact]
    public void ClosePopout_HidesIt_AndTheNextClickOpensItAgain()
    {
        Game.Load(1);
        Program.Do("click 320 240");
        Program.Do("close");
        Assert.False(Scenes.popout.popoutOpen);
        Assert.False(Scenes.popout.tilePopoutGameObj.activeSelf);
        Program.Do("click 320 240");
        Assert.True(Scenes.popout.tilePopoutGameObj.activeSelf);
    }

    [Fact]
    public void HomeSteaderAndWrecker_UnlockOnlyWhenThePopulationCrossesTheirGoals()
    {
        Game.Load(1);
        AchievementHomeSteader steader = Game.Achievement<AchievementHomeSteader>();
        AchievementHomeWrecker wrecker = Game.Achievement<AchievementHomeWrecker>();
        steader.populationGoal = int.MaxValue;
        // Unreachable goals keep both locked while the first two seconds produce the shown
        // population.
        wrecker.lessThanPopGoal = -1;
        Program.Do("wait 2");
        int shown = int.Parse(World.data.populationCounter.populationLabel.text);

        // With 300 shown, the steader needs 600 and the wrecker below 150, so neither may unlock.
        steader.populationGoal = shown * 2;
        wrecker.lessThanPopGoal = shown / 2;
        Program.Do("wait 2");
        Assert.False(steader.entry.achieved);
        Assert.False(wrecker.entry.achieved);

        // Swapped, 150 lies below and 600 above, so both unlock while the population stays between
        // half and double.
        steader.populationGoal = shown / 2;
        wrecker.lessThanPopGoal = shown * 2;
        Program.Do("wait 2");
        Assert.True(steader.entry.achieved);
        Assert.True(wrecker.entry.achieved);
    }

    [Fact]
    public void HomeGardener_UnlocksOnTheFirstTickWithNoDesertLeft()
    {
        Game.Load(1);
        TileInfo[] land = WorldGenerator.data.placedTiles.Where(tile => tile.specificTile != WorldGenerator.data.waterTile).ToArray();
        AchievementHomeGardener gardener = Game.Achievement<AchievementHomeGardener>();
        // Moisture 0 on one land tile keeps the gardener locked; moisture 90 on every land tile
        // unlocks it.
        land[0].currentMoisture = 0;
        Program.Do("wait 2");
        Assert.False(gardener.entry.achieved);

        Array.ForEach(land, tile => tile.currentMoisture = 90);
        Program.Do("wait 2");
        Assert.True(gardener.entry.achieved);
    }

    [Fact]
    public void GoodbyeWorld_UnlocksOnlyWhenTheWorldIsLeftBeforeGoodbyeTime_AndTheMenuShowsIt()
    {
        Game.Load(1);
        // Leaving after 31 seconds is too late, while leaving a freshly loaded world at once is
        // early enough.
        Program.Do("wait 31");
        Assert.Contains("Goodbye World Locked", Program.Do("load 0"));
        Program.Do("load 1");
        Assert.Contains("Goodbye World Unlocked", Program.Do("load 0"));
    }

    [Fact]
    public void ResetAchievements_ClearsTheKeysAndRedrawsTheLockedSprites()
    {
        Game.Load(0);
        Array.ForEach(Scenes.AchievementTitles, key => PlayerPrefs.SetInt(key, 1));
        Assert.Contains("Home Gardener Unlocked, Home Steader Unlocked", Program.Do("load 0"));
        string screen = Program.Do("reset");
        Assert.Contains("Home Gardener Locked, Home Steader Locked, Home Wrecker Locked, Goodbye World Locked", screen);
        // The default of 1 tells a key stored as 0 apart from a missing key.
        Assert.Equal(0, PlayerPrefs.GetInt("Goodbye World", 1));
    }

    [Fact]
    public void ReadHelp_AdvancesThroughTheScreensWrappingAtBothEnds()
    {
        Game.Load(0);
        // Three screens starting at 1: +1 gives 2, then 3, then wraps to 1; -1 from 1 wraps to 3.
        Assert.Contains("help screen 2 of 3", Program.Do("help 1"));
        Program.Do("help 1");
        Assert.Contains("help screen 1 of 3", Program.Do("help 1"));
        Assert.Contains("help screen 3 of 3", Program.Do("help -1"));
    }

    [Fact]
    public void ChangeScene_FiresTheExitTriggersAndLoadsTheBuildIndexAfterTheDelay()
    {
        Game.Load(0);
        Animator menuPanel = Scenes.loadScene.animators[0];
        Scenes.loadScene.Load(1);
        // Half the delay sets Exit but keeps scene 0. A further full delay, 1.5 in all, reaches
        // scene 1.
        Program.Run(Scenes.LoadDelay / 2);
        Assert.True(menuPanel.GetBool("Exit"));
        Assert.Equal(0, Scenes.current);
        Program.Run(Scenes.LoadDelay);
        Assert.Equal(1, Scenes.current);
    }

    [Fact]
    public void Quit_ClosesThePlayerAndNoLaterActionRuns()
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        // The third line follows quit, so the output must end with the closing message.
        Console.SetIn(new StringReader("help 1\nquit\nhelp 1\n"));
        Console.SetOut(output);
        try
        {
            Program.Main();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.True(PlayerLoop.quit);
        Assert.Contains("help screen 2 of 3", output.ToString());
        Assert.EndsWith("the player has closed" + Environment.NewLine, output.ToString());
    }

    [Fact]
    public void HoverButton_SwapsThePlaySpriteOnEnterAndDown_AndBackOnExitAndUp()
    {
        Game.Load(0);
        Assert.Contains("play button: Play Pressed", Program.Do("hover enter"));
        // EndsWith is used because Contains("play button: Play") would also match "Play Pressed".
        Assert.EndsWith("play button: Play", Program.Do("hover exit"));
        Assert.Contains("play button: Play Pressed", Program.Do("hover down"));
        Assert.EndsWith("play button: Play", Program.Do("hover up"));
    }
}
