/*
 * Holds one map cell's simulation state: temperature, moisture, rain, the animals living there,
 * their icons and its land neighbors. WorldGenerator creates one per tilemap cell holding a
 * WorldTile, then calls Initialize and SetNeighborTileInfo. Each Tick updates the animals,
 * re-picks the biome tile from moisture, may regrow a plant, pulls temperature toward the
 * neighbors' average and checks for rain. Animals add and remove themselves in this tile's and
 * neighbors' lists, so the animals list changes while Tick walks it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Tilemaps;

public class TileInfo
{
    public Vector3 worldPos;                                                            //World position of the tile from tilemap
    public Vector3Int tileMapPos;                                                       //Position of the tile in the tilemap in int

    public WorldTile specificTile;                                                      //Lower layer world tile of the tilemap

    public float currentTemperature;
    public float currentMoisture;                                                       //Amount of humidity or moisture this tile has
    /// <summary>
    /// Recomputed on each Tick by CheckIfRaining.
    /// </summary>
    public bool isRaining;

    /// <summary>
    /// Orthogonal neighbors that exist and are not water, at most four, filled by
    /// SetNeighborTileInfo.
    /// </summary>
    public List<TileInfo> neighborTileInfo = new List<TileInfo>();
    public List<Animal> animals = new List<Animal>();
    /// <summary>
    /// World icons spawned by WorldGenerator, added and removed by matching prefab names.
    /// </summary>
    public List<GameObject> icons = new List<GameObject>();

    public TileInfo()
    {

    }
    /// <summary>
    /// Land tiles start with ten creatures of random enum values 1 to 4, since the integer
    /// Random.Range excludes its upper bound; water tiles keep an empty list.
    /// </summary>
    public void Initialize()
    {
        if (specificTile != WorldGenerator.data.waterTile)
        {
            animals = new List<Animal>();

            for (int i = 0; i < 10; i++)
            {
                int randomIndex = Random.Range(1, 5);

                Animal animal = new Animal();
                animal.animalType = (AnimalType)randomIndex;
                animal.currentTileInfo = this;
                animal.SetPrey();
                animals.Add(animal);
            }
        }
    }

    public void Tick(float time)
    {
        // Back to front so animals that die or migrate can remove themselves without skipping
        // others.
        for (int i = animals.Count - 1; i >= 0; i--)
        {
            animals[i].Tick(time);
        }
        // Biome refresh runs after the animals so it sees the moisture plants just drew.
        RefreshTile();
        RegrowPlant();
        TemperatureDissipation();
        CheckIfRaining();
    }

    public TileInfo(Vector3 worldPos, WorldTile specificTile)
    {
        this.worldPos = worldPos;
        this.specificTile = specificTile;
    }

    /// <summary>
    /// Adds the right, left, up and down cells when they exist and are not water. GetTileAtPos
    /// wraps x across the map's width but not y, so edge tiles gain neighbors across the east-west
    /// seam only.
    /// </summary>
    public void SetNeighborTileInfo()
    {
        if (WorldGenerator.data.GetTileAtPos(tileMapPos.x + 1, tileMapPos.y) != null
            && WorldGenerator.data.GetTileAtPos(tileMapPos.x + 1, tileMapPos.y).specificTile != WorldGenerator.data.waterTile)
        {
            neighborTileInfo.Add(WorldGenerator.data.GetTileAtPos(tileMapPos.x + 1, tileMapPos.y));
        }
        if (WorldGenerator.data.GetTileAtPos(tileMapPos.x - 1, tileMapPos.y) != null
            && WorldGenerator.data.GetTileAtPos(tileMapPos.x - 1, tileMapPos.y).specificTile != WorldGenerator.data.waterTile)
        {
            neighborTileInfo.Add(WorldGenerator.data.GetTileAtPos(tileMapPos.x - 1, tileMapPos.y));
        }
        if (WorldGenerator.data.GetTileAtPos(tileMapPos.x, tileMapPos.y + 1) != null
            && WorldGenerator.data.GetTileAtPos(tileMapPos.x, tileMapPos.y + 1).specificTile != WorldGenerator.data.waterTile)
        {
            neighborTileInfo.Add(WorldGenerator.data.GetTileAtPos(tileMapPos.x, tileMapPos.y + 1));
        }
        if (WorldGenerator.data.GetTileAtPos(tileMapPos.x, tileMapPos.y - 1) != null
            && WorldGenerator.data.GetTileAtPos(tileMapPos.x, tileMapPos.y - 1).specificTile != WorldGenerator.data.waterTile)
        {
            neighborTileInfo.Add(WorldGenerator.data.GetTileAtPos(tileMapPos.x, tileMapPos.y - 1));
        }
    }

    /// <summary>
    /// Counts only living members; animals marked dead but not yet removed are ignored.
    /// </summary>
    public int GetAnimalTypeCount(AnimalType animalType)
    {
        int count = 0;
        foreach (Animal animal in animals)
        {
            if (animal.animalType == animalType && animal.isAlive)
            {
                count++;
            }
        }
        return count;
    }

    public List<Animal> GetListByAnimalType(AnimalType animalType)
    {
        List<Animal> animalsOfType = new List<Animal>();
        foreach (Animal creature in animals)
        {
            if (creature.animalType == animalType && creature.isAlive)
            {
                animalsOfType.Add(creature);
            }
        }
        return animalsOfType;
    }

    /// <summary>
    /// Picks the first WorldTile in worldTiles whose humidityThreshold exceeds the current
    /// moisture, so list order decides the biome: with thresholds 20, 50, 100 in that order,
    /// moisture 30 picks the second. If none exceeds it, the cell is cleared to null. Water tiles
    /// are left as they are.
    /// </summary>
    public void RefreshTile()
    {
        if (specificTile != WorldGenerator.data.waterTile)
        {
            WorldTile wTile = null;
            for (int i = 0; i < WorldGenerator.data.worldTiles.Count; i++)
            {
                if (WorldGenerator.data.worldTiles[i].humidityThreshold > currentMoisture)
                {
                    wTile = WorldGenerator.data.worldTiles[i];
                    break;
                }
            }
            // Writes both the visible tilemap and specificTile so rendering and simulation agree.
            WorldGenerator.data.tilemap.SetTile(tileMapPos, wTile);
            specificTile = wTile;
        }
    }

    public int GetPopulation()
    {
        // Counts every entry, including animals marked dead but not yet removed.
        return animals.Count;
    }

    public void UpdateTemperature(float newTemp)
    {
        currentTemperature = newTemp;
    }

    public void UpdateMoisture(float newMoisture)
    {
        currentMoisture = newMoisture;
    }

    /// <summary>
    /// Only on a land tile with no living plant: a 75% roll (0 to 99 at least 25), then a second
    /// roll under current moisture, spawns one plant costing 10 moisture, clamped to
    /// 0..maxHumidity. Moisture 60 gives 0.75 × 0.6 = 45% per tick.
    /// </summary>
    public void RegrowPlant()
    {
        if (GetAnimalTypeCount(AnimalType.PLANT) == 0)
        {
            if (specificTile != WorldGenerator.data.waterTile)
            {
                int rng = Random.Range(0, 100);
                if (25 <= rng)
                {
                    int rngNum = Random.Range(0, 100);
                    if (currentMoisture > rngNum)
                    {
                        Animal plant = new Animal();
                        plant.animalType = AnimalType.PLANT;
                        plant.currentTileInfo = this;
                        plant.SetPrey();
                        animals.Add(plant);
                        currentMoisture -= 10;
                        currentMoisture = Mathf.Clamp(currentMoisture, 0, WorldGenerator.data.maxHumidity);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves temperature toward the mean of itself and its neighbors by a Time.deltaTime fraction
    /// per call; with 50 here and neighbors at 70 and 90, the mean is 70. Neighbors ticked earlier
    /// in the same pass contribute their already updated values.
    /// </summary>
    public void TemperatureDissipation()
    {
        //finding average temperature
        float avgTemp = 0;
        avgTemp += currentTemperature;
        foreach (TileInfo info in neighborTileInfo)
        {
            if(info != null)
            {
                avgTemp += info.currentTemperature;
            }
        }
        // The divisor counts this tile plus every neighbor.
        avgTemp /= neighborTileInfo.Count + 1;
        //lerping to the average
        currentTemperature = Mathf.Lerp(currentTemperature, avgTemp, Time.deltaTime);

    }

    /// <summary>
    /// Rain falls when this tile is more than 20 degrees warmer than at least one neighbor.
    /// </summary>
    public void CheckIfRaining()
    {
        isRaining = false;
        foreach(TileInfo info in neighborTileInfo)
        {
            if(info != null)
            {
                if(currentTemperature > info.currentTemperature)
                {
                    if(currentTemperature - info.currentTemperature > 20)
                    {
                        isRaining = true;
                        break;
                    }
                }

            }
        }
        ApplyRain();
    }

    /// <summary>
    /// While raining, moisture eases toward maxHumidity and temperature toward 0, each by a
    /// Time.deltaTime fraction, so rain cools the tile until the gap of more than 20 degrees
    /// closes.
    /// </summary>
    public void ApplyRain()
    {
        if (isRaining)
        {
            currentMoisture = Mathf.Lerp(currentMoisture, WorldGenerator.data.maxHumidity, Time.deltaTime);
            currentTemperature = Mathf.Lerp(currentTemperature, 0, Time.deltaTime);
        }
    }
}
