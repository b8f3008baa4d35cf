/*
 * Tile asset holding a humidity threshold that WorldGenerator and TileInfo use to pick biomes by
 * moisture, plus sprites and a biome audio clip.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "World Tile", menuName = "Tiles/World Tile")]
public class WorldTile : Tile
{
    public float humidityThreshold;
    public List<Sprite> sprites = new List<Sprite>();
    public AudioClip biomeClip;
}
