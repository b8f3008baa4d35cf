// Stand-in for Unity, written from the calls that src/ makes: tiles and the tilemap that holds
// them. RefreshAllTiles draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject
    {
    }

    public class Tile : TileBase
    {
        public Sprite sprite;
    }

    public class Tilemap : Behaviour
    {
        private readonly Dictionary<(int, int, int), TileBase> tiles = new Dictionary<(int, int, int), TileBase>();

        public Vector3 cellSize = new Vector3(1, 1, 0);

        /// <summary>
        /// Grown by each painted cell.
        /// </summary>
        public BoundsInt cellBounds { get; private set; }

        public Bounds localBounds
        {
            get
            {
                BoundsInt cells = cellBounds;
                return new Bounds(
                    new Vector3((cells.xMin + cells.xMax) / 2f * cellSize.x, (cells.yMin + cells.yMax) / 2f * cellSize.y, 0),
                    new Vector3(cells.size.x * cellSize.x, cells.size.y * cellSize.y, 0));
            }
        }

        public T GetTile<T>(Vector3Int position) where T : TileBase
        {
            tiles.TryGetValue((position.x, position.y, position.z), out TileBase tile);
            return tile as T;
        }

        public void SetTile(Vector3Int position, TileBase tile)
        {
            tiles[(position.x, position.y, position.z)] = tile;
            if (tile == null)
            {
                return;
            }
            BoundsInt cells = cellBounds;
            if (cells.size.x == 0)
            {
                cellBounds = new BoundsInt(position, new Vector3Int(1, 1, 1));
                return;
            }
            Vector3Int min = new Vector3Int(System.Math.Min(cells.xMin, position.x), System.Math.Min(cells.yMin, position.y), System.Math.Min(cells.position.z, position.z));
            Vector3Int max = new Vector3Int(System.Math.Max(cells.xMax, position.x + 1), System.Math.Max(cells.yMax, position.y + 1), System.Math.Max(cells.position.z + cells.size.z, position.z + 1));
            cellBounds = new BoundsInt(min, new Vector3Int(max.x - min.x, max.y - min.y, max.z - min.z));
        }

        /// <summary>
        /// The cell's corner in world space, with the transform's position and scale.
        /// </summary>
        public Vector3 CellToWorld(Vector3Int position)
        {
            Vector3 scale = transform.localScale;
            // Rotation and parents are ignored, unlike Unity, which applies the whole
            // local-to-world transform.
            return transform.position + new Vector3(position.x * cellSize.x * scale.x, position.y * cellSize.y * scale.y, position.z * cellSize.z * scale.z);
        }

        public void RefreshAllTiles()
        {
        }
    }
}
