/*
 * Maps a hit on the rendered map texture to the nearest simulated tile: UV coordinates become a
 * world position across the tilemap's local bounds, then every placed tile is scanned for the
 * closest world position.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class TilemapInput : MonoBehaviour
{
    public Tilemap tilemap;

    public TileInfo GetClosestTileToUV(Vector2 uv)
    {
        // set the position of the raycast hit to a new vector3, offset by the localbounds of the tilemap object
        Vector3 uvToWorld = tilemap.transform.position + new Vector3(
            uv.x * tilemap.localBounds.size.x - tilemap.localBounds.extents.x,
            uv.y * tilemap.localBounds.size.y - tilemap.localBounds.extents.y, 0);

        // Y is halved before matching against tile world positions.
        uvToWorld = new Vector3(uvToWorld.x, uvToWorld.y / 2f, 0);

        return GetClosestTileToPosition(uvToWorld);
    }

    public TileInfo GetClosestTileToPosition(Vector3 pos)
    {
        float closestDistance = float.PositiveInfinity;

        TileInfo closestTileInfo = null;

        foreach (TileInfo tileInfo in WorldGenerator.data.placedTiles)
        {
            // Squared distance keeps the ordering without a square root; on ties the first tile
            // found wins.
            float dist = (pos - tileInfo.worldPos).sqrMagnitude;

            if (dist < closestDistance)
            {
                closestDistance = dist;
                closestTileInfo = tileInfo;
            }
        }
        // Draws a red debug line to the chosen tile for one second in the editor.
        Debug.DrawLine(pos, closestTileInfo.worldPos, Color.red, 1);
        return closestTileInfo;
    }
}
