using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the world's jobs rest on, on tiles made beside a loaded world.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts on a freshly loaded world.
    /// </summary>
    public RuleTests()
    {
        Game.Load(1);
    }

    /// <summary>
    /// Each call returns a new tile with the given temperature and moisture, so tests add any
    /// neighbours themselves.
    /// </summary>
    private static TileInfo Tile(float temperature, float moisture)
    {
        return new TileInfo { specificTile = WorldGenerator.data.worldTiles[1], currentTemperature = temperature, currentMoisture = moisture };
    }

    [Fact]
    public void Eating_APredatorKillsLivePreyAndTakesItsHunger_APlantDrinksMoisture()
    {
        TileInfo tile = Tile(75, 50);
        Animal carnivore = Game.Creature(AnimalType.CARNIVORE, tile);
        Animal herbivore = Game.Creature(AnimalType.HERBIVORE, tile);
        Animal plant = Game.Creature(AnimalType.PLANT, tile);
        carnivore.hunger = 1;
        herbivore.hunger = 40;
        plant.hunger = 1;
        // The cap of 50 rounds makes a failing rule end the loop rather than hang it, and the loop
        // stops as soon as the prey dies.
        for (int i = 0; i < 50 && herbivore.isAlive; i++)
        {
            carnivore.Eat();
        }
        for (int i = 0; i < 50 && plant.hunger < 100; i++)
        {
            plant.Eat();
        }

        Assert.False(herbivore.isAlive);
        // Expected 41 is the carnivore's own 1 plus the herbivore's 40 hunger.
        Assert.Equal(41, carnivore.hunger);
        Assert.Equal(0, tile.GetAnimalTypeCount(AnimalType.HERBIVORE));
        Assert.Equal(100, plant.hunger);
        // The plant's feeding is expected to take exactly one point of moisture, from 50 down to
        // 49.
        Assert.Equal(49, tile.currentMoisture);
    }

    [Fact]
    public void Dying_TheDeadLeaveTheirTileAndGiveEnergyBackUpToTheBarsCap()
    {
        EnergyBar bar = World.data.energyBar;
        TileInfo tile = Tile(75, 0);
        // This herbivore sits alone on a separate 106-degree tile, so only heat can kill it.
        Animal scorched = Game.Creature(AnimalType.HERBIVORE, Tile(106, 50));
        scorched.hunger = 50;
        Animal old = Game.Creature(AnimalType.OMNIVORE, tile);
        old.age = old.lifespan;
        Game.Creature(AnimalType.PLANT, tile).isAlive = false;
        Game.Creature(AnimalType.CARNIVORE, tile).hunger = 0;
        Animal living = Game.Creature(AnimalType.HERBIVORE, tile);

        // Starting the bar at 10 leaves room below the cap, so the returned energy shows up.
        bar.energy = 10;
        scorched.Tick(1);
        Assert.Empty(scorched.currentTileInfo.animals);
        // A death is expected to return half the creature's energyValue to the bar, compared to 5
        // decimal places.
        Assert.Equal(10 + scorched.energyValue / 2, bar.energy, 5);
        tile.Tick(1);
        // The old omnivore at its lifespan, the dead plant and the starving carnivore should all
        // leave, and only the survivor ages.
        Assert.Equal(new[] { living }, tile.animals);
        Assert.Equal(1, living.age);

        // With the bar already full, a further return must not push it past maxEnergy.
        bar.energy = bar.maxEnergy;
        scorched.Tick(1);
        Assert.Equal(bar.maxEnergy, bar.energy);
    }

    [Fact]
    public void Migrating_ACreatureMovesToABetterNeighbour()
    {
        TileInfo here = Tile(95, 50);
        TileInfo there = Tile(75, 50);
        here.neighborTileInfo.Add(there);
        Animal herbivore = Game.Creature(AnimalType.HERBIVORE, here);
        // A chance of 100 makes the move certain, and afterwards the chance is expected back at 0.
        herbivore.migrateChance = 100;

        herbivore.Migrate();

        Assert.Same(there, herbivore.currentTileInfo);
        Assert.Equal(new[] { herbivore }, there.animals);
        Assert.Empty(here.animals);
        Assert.Equal(0, herbivore.migrateChance);
    }

    [Fact]
    public void Births_AFertileAdultAddsANewbornOfItsKind_TheYoungDoNot()
    {
        TileInfo tile = Tile(75, 50);
        Animal parent = Game.Creature(AnimalType.CARNIVORE, tile);
        Animal young = Game.Creature(AnimalType.CARNIVORE, tile);
        // Age 50 counts as an adult here, while the second carnivore stays at its starting age and
        // must not give birth despite a full chance.
        parent.age = 50;
        parent.fertilityChance = 100;
        young.fertilityChance = 100;

        parent.GiveBirth();
        young.GiveBirth();

        Assert.Equal(3, tile.animals.Count);
        // The newborn is expected to be appended after the two existing animals, at index 2.
        Animal newborn = tile.animals[2];
        Assert.NotSame(parent, newborn);
        Assert.Equal(AnimalType.CARNIVORE, newborn.animalType);
        Assert.Same(tile, newborn.currentTileInfo);
        Assert.Equal(new[] { AnimalType.HERBIVORE, AnimalType.OMNIVORE }, newborn.prey);
        Assert.Equal(0, newborn.age);
        Assert.Equal(0, parent.fertilityChance);
    }

    [Fact]
    public void Regrowth_APlantReturnsToAWetTileWithoutOne_ForTenMoisture()
    {
        TileInfo wet = Tile(75, 100);
        TileInfo dry = Tile(75, 0);
        // Fifty attempts give the wet tile ample chances, yet it should still end with a single
        // plant costing 10 moisture (100 to 90).
        for (int i = 0; i < 50; i++)
        {
            wet.RegrowPlant();
            dry.RegrowPlant();
        }

        Assert.Single(wet.animals);
        Assert.Equal(AnimalType.PLANT, wet.animals[0].animalType);
        Assert.Equal(90, wet.currentMoisture);
        Assert.Empty(dry.animals);
    }

    [Fact]
    public void Climate_RainFallsOnATileOver20DegreesWarmerThanANeighbour_AndHeatSpreads()
    {
        TileInfo cool = Tile(55, 20);
        TileInfo warm = Tile(80, 20);
        TileInfo mild = Tile(70, 20);
        warm.neighborTileInfo.Add(cool);
        mild.neighborTileInfo.Add(cool);

        // Warm is 25 degrees above its neighbour and mild only 15, so only warm is over the
        // 20-degree threshold.
        warm.CheckIfRaining();
        mild.CheckIfRaining();
        mild.TemperatureDissipation();

        Assert.True(warm.isRaining);
        // Rain is expected to move moisture one deltaTime fraction of the way from 20 toward
        // maxHumidity, and temperature to fall by the same fraction.
        Assert.Equal(20 + (WorldGenerator.data.maxHumidity - 20) * Time.deltaTime, warm.currentMoisture, 3);
        Assert.Equal(80 * (1 - Time.deltaTime), warm.currentTemperature, 3);
        Assert.False(mild.isRaining);
        Assert.Equal(20, mild.currentMoisture);
        // Mild is expected to lose 7.5 × deltaTime degrees, half of its 15-degree gap to the cool
        // neighbour.
        Assert.Equal(70 - 7.5f * Time.deltaTime, mild.currentTemperature, 3);
    }

    [Fact]
    public void Biome_ALandTileTakesTheFirstBiomeWetterThanIt_WaterStaysWater()
    {
        TileInfo tile = Tile(75, 30);
        TileInfo water = Tile(75, 30);
        water.specificTile = WorldGenerator.data.waterTile;

        // At 30 moisture the land tile is expected to become Grassland, and the tilemap cell must
        // hold that same tile.
        tile.RefreshTile();
        water.RefreshTile();
        Assert.Equal("Grassland", tile.specificTile.name);
        Assert.Same(tile.specificTile, Scenes.tilemap.GetTile<WorldTile>(tile.tileMapPos));
        Assert.Same(WorldGenerator.data.waterTile, water.specificTile);

        // Dropping moisture to 10 should move the tile to Desert.
        tile.currentMoisture = 10;
        tile.RefreshTile();
        Assert.Equal("Desert", tile.specificTile.name);
    }
}
