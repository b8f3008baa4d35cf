/*
 * Builds and runs the world map. Awake publishes the instance in the static data field, which
 * TileInfo, TilemapInput and an achievement read. Start wraps each WorldTile cell in a TileInfo,
 * assigns land, temperature and moisture from Perlin noise, picks biome tiles from moisture, then
 * seeds animals and links neighbors. The noise arrays are indexed by position in placedTiles, so
 * each Distribute step relies on the order GenerateTileInfos set. Tick advances every tile and
 * keeps one icon per living animal type on it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Tilemaps;
using System.Linq;

public class WorldGenerator : MonoBehaviour
{
    public Tilemap tilemap;
    public WorldTile waterTile;
    /// <summary>
    /// Assigned in Awake; whichever generator runs Awake last is the one every static access sees.
    /// </summary>
    public static WorldGenerator data;
    public GameObject plantIcon;
    public GameObject herbIcon;
    public GameObject omniIcon;
    public GameObject carniIcon;

    /// <summary>
    /// Noise below this becomes water; at or above, land.
    /// </summary>
    public float landThreshold = 0.4f;
    /// <summary>
    /// Step sizes scale cell indices into Perlin coordinates; smaller steps give larger, smoother
    /// regions.
    /// </summary>
    public float landStepX = 0.1f;
    public float landStepY = 0.1f;
    public float moistureStepX = 0.1f;
    public float moistureStepY = 0.1f;
    public float tempStepX = 0.1f;
    public float tempStepY = 0.1f;
    /// <summary>
    /// Temperature is noise times this, so the default gives roughly 0 to 200.
    /// </summary>
    public float maxTemp = 200;
    /// <summary>
    /// Biome candidates; RefreshTile takes the first whose threshold exceeds moisture, so order
    /// matters, and the highest threshold sets maxHumidity.
    /// </summary>
    public List<WorldTile> worldTiles = new List<WorldTile>();
    public List<TileInfo> placedTiles = new List<TileInfo>();

    private void Awake()
    {
        data = this;
    }

    /// <summary>
    /// Order matters: the noise steps need placedTiles filled, biome picking needs moisture, and
    /// seeding and neighbor linking need the final water tiles because both skip water.
    /// </summary>
    public void Start()
    {
        GenerateTileInfos();
        DistributeLand();
        DistributeTemperature();
        DistributeHumidity();
        RegenerateTiles();
        SetTileNeighbors();
    }

    /// <summary>
    /// Walks cellBounds and keeps only cells holding a WorldTile; worldPos is the cell center.
    /// </summary>
    private void GenerateTileInfos()
    {
        foreach (Vector3Int pos in tilemap.cellBounds.allPositionsWithin)
        {
            WorldTile t = tilemap.GetTile<WorldTile>(pos);

            // Uses UnityEngine.Object's bool conversion, so empty cells are skipped.
            if (t != false)
            {
                TileInfo tileInfo = new TileInfo();
                tileInfo.specificTile = t;
                tileInfo.tileMapPos = pos;
                tileInfo.worldPos = (tilemap.CellToWorld(pos) + tilemap.cellSize / 2f);

                placedTiles.Add(tileInfo);
            }
        }
    }

    /// <summary>
    /// Land tiles get null here and receive a biome only in RegenerateTiles.
    /// </summary>
    private void DistributeLand()
    {
        // Generate random land
        float[] noise = GenerateNoise(landStepX, landStepY);

        // Set the tiles according to that noise
        for (int i = 0; i < noise.Length; i++)
        {
            if (noise[i] < landThreshold)
            {
                // set ocean
                placedTiles[i].specificTile = waterTile;
            }
            else
            {
                // land, chosen later by moisture
                placedTiles[i].specificTile = null;
            }
        }
    }

    private void DistributeTemperature()
    {
        // Generate random temperature
        float[] noise = GenerateNoise(tempStepX, tempStepY);

        // Set the tiles according to that noise
        for (int i = 0; i < noise.Length; i++)
        {
            // With maxTemp 200, noise 0.35 gives 70 degrees.
            placedTiles[i].currentTemperature = noise[i] * maxTemp;
        }
    }

    /// <summary>
    /// Seeds each tile's animals and then links its neighbors; Initialize skips water tiles.
    /// </summary>
    private void SetTileNeighbors()
    {
        foreach (TileInfo tileInfo in placedTiles)
        {
            if(tileInfo != null)
            {
                tileInfo.Initialize();
                tileInfo.SetNeighborTileInfo();
            }
        }
    }

    private void DistributeHumidity()
    {
        // Generate random humidity
        float[] noise = GenerateNoise(moistureStepX, moistureStepY);

        // maxHumidity is the highest threshold minus 1, so a noise of 1 stays under it: with a top
        // threshold of 100, moisture tops out at 99.
        float max = maxHumidity;
        print("Moisture max is " + max);
        // Set the tiles according to that noise
        for (int i = 0; i < noise.Length; i++)
        {
            placedTiles[i].currentMoisture = noise[i] * max;
        }
    }

    /// <summary>
    /// Produces one Perlin sample per placed tile by walking a grid row by row, rows maxX wide,
    /// from a random offset between 0 and 1. Samples line up with tile positions only when every
    /// cell in cellBounds holds a tile, because GenerateTileInfos skips empty cells.
    /// </summary>
    private float[] GenerateNoise(float stepX, float stepY)
    {
        // Pick a random offset
        float offsetX = Random.value;
        float offsetY = Random.value;

        // Cache boundaries
        int maxX = tilemap.cellBounds.size.x;
        int maxY = tilemap.cellBounds.size.y;

        // Declare noise array
        float[] noise = new float[placedTiles.Count];

        float x = 0;
        float y = 0;

        for (int i = 0; i < placedTiles.Count; i++)
        {
            // With step 0.1, the cell at x 3, y 2 samples at the offset plus (0.3, 0.2).
            noise[i] = Mathf.PerlinNoise(offsetX + x * stepX, offsetY + y * stepY);

            // Increment position across X and Y
            x++;

            // When X is done, increment Y and reset X
            if (x >= maxX)
            {
                x = 0;
                y++;
            }
        }

        return noise;
    }

    /// <summary>
    /// Wraps x one step past either edge of cellBounds, giving an east-west seam, but returns null
    /// for y outside the map; each call scans all tiles. With xMin -10 and xMax 10, x = -11 becomes
    /// 9 and x = 10 becomes -10.
    /// </summary>
    public TileInfo GetTileAtPos(int x, int y)
    {
        if(x < tilemap.cellBounds.xMin)
        {
            x = tilemap.cellBounds.xMax - 1;
        }
        if(x >= tilemap.cellBounds.xMax)
        {
            x = tilemap.cellBounds.xMin;
        }
        foreach (TileInfo tileInfo in placedTiles)
        {
            if (tileInfo.tileMapPos.x == x && tileInfo.tileMapPos.y == y)
            {
                return tileInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Applies each tile's biome to the tilemap, then forces every tile to redraw.
    /// </summary>
    private void RegenerateTiles()
    {
        foreach (TileInfo tileInfo in placedTiles)
        {
            tileInfo.RefreshTile();
        }
        tilemap.RefreshAllTiles();
    }

    /// <summary>
    /// Each tile updates, then its icons are matched to the types still living there; animals may
    /// migrate into a tile ticked later in the same pass.
    /// </summary>
    public void Tick(float time)
    {
        foreach (TileInfo tileInfo in placedTiles)
        {
            tileInfo.Tick(time);
            AddIconsToTiles(tileInfo);
            RemoveIconsOnTiles(tileInfo);
        }
    }

    /// <summary>
    /// Sums list sizes, including animals marked dead but not yet removed.
    /// </summary>
    public int GetPopulation()
    {
        int count = 0;
        foreach (TileInfo tileInfo in placedTiles)
        {
            count += tileInfo.GetPopulation();
        }
        return count;
    }

    public float maxHumidity
    {
        get
        {
            // Recomputed on every access by scanning worldTiles; Linq Max throws on an empty list.
            return worldTiles.Max(tile => tile.humidityThreshold) - 1;
        }
    }

    /// <summary>
    /// Spawns at most one icon per animal type present, found by a name substring; the icon
    /// prefabs' names must contain those strings, or a new icon is added on every tick.
    /// </summary>
    public void AddIconsToTiles(TileInfo tileInfo)
    {
        if(tileInfo != null)
        {
            // Find returns null when nothing matches, and negating a null GameObject gives true,
            // so an icon is made only if missing.
            if (!tileInfo.icons.Find(x => x.name.Contains("PlantWorldIcon"))
                && tileInfo.GetAnimalTypeCount(AnimalType.PLANT) > 0)
            {
                tileInfo.icons.Add(InstantiateIcons(tileInfo, plantIcon));
            }
            if (!tileInfo.icons.Find(x => x.name.Contains("HerbivoreWorldIcon"))
                && tileInfo.GetAnimalTypeCount(AnimalType.HERBIVORE) > 0)
            {
                tileInfo.icons.Add(InstantiateIcons(tileInfo, herbIcon));
            }
            if (!tileInfo.icons.Find(x => x.name.Contains("OmnivoreWorldIcon"))
                && tileInfo.GetAnimalTypeCount(AnimalType.OMNIVORE) > 0)
            {
                tileInfo.icons.Add(InstantiateIcons(tileInfo, omniIcon));
            }
            if (!tileInfo.icons.Find(x => x.name.Contains("CarnivoreWorldIcon"))
                && tileInfo.GetAnimalTypeCount(AnimalType.CARNIVORE) > 0)
            {
                tileInfo.icons.Add(InstantiateIcons(tileInfo, carniIcon));
            }
        }
    }

    public GameObject InstantiateIcons(TileInfo tileInfo, GameObject icon)
    {
        // Icons land up to 0.4 units from the tile center on each axis so several on one tile do
        // not overlap exactly.
        float rngX = Random.Range(-0.4f, 0.4f);
        float rngY = Random.Range(-0.4f, 0.4f);
        GameObject iconInstance = Instantiate(icon);
        iconInstance.transform.position 
            = new Vector2(tileInfo.worldPos.x + rngX, tileInfo.worldPos.y + rngY);
        // Scales to the tile sprite's size over 16; sprite bounds 16 units wide give scale 1.
        iconInstance.transform.localScale = new Vector2(tileInfo.specificTile.sprite.bounds.size.x / 16, tileInfo.specificTile.sprite.bounds.size.y / 16);
        return iconInstance;
    }

    /// <summary>
    /// Removes one matching icon for each type no longer alive here.
    /// </summary>
    public void RemoveIconsOnTiles(TileInfo tileInfo)
    {
        if(tileInfo != null)
        {
            if(tileInfo.GetAnimalTypeCount(AnimalType.PLANT) <= 0)
            {
                foreach (GameObject icon in tileInfo.icons)
                {
                    if (icon.name.Contains("PlantWorldIcon"))
                    {
                        tileInfo.icons.Remove(icon);
                        // Destroy takes effect at the end of the frame, but the icon has already
                        // left the list.
                        Destroy(icon);
                        // Required: after Remove changes the list, continuing the foreach would
                        // throw.
                        break;
                    }
                }
            }
            if (tileInfo.GetAnimalTypeCount(AnimalType.HERBIVORE) <= 0)
            {
                foreach (GameObject icon in tileInfo.icons)
                {
                    if (icon.name.Contains("HerbivoreWorldIcon"))
                    {
                        tileInfo.icons.Remove(icon);
                        Destroy(icon);
                        break;
                    }
                }
            }
            if (tileInfo.GetAnimalTypeCount(AnimalType.OMNIVORE) <= 0)
            {
                foreach (GameObject icon in tileInfo.icons)
                {
                    if (icon.name.Contains("OmnivoreWorldIcon"))
                    {
                        tileInfo.icons.Remove(icon);
                        Destroy(icon);
                        break;
                    }
                }
            }
            if (tileInfo.GetAnimalTypeCount(AnimalType.CARNIVORE) <= 0)
            {
                foreach (GameObject icon in tileInfo.icons)
                {
                    if (icon.name.Contains("CarnivoreWorldIcon"))
                    {
                        tileInfo.icons.Remove(icon);
                        Destroy(icon);
                        break;
                    }
                }
            }
        }
    }
}
