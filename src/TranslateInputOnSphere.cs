/*
 * Handles clicks on a 3D object showing the map. It raycasts from the camera, turns the hit's
 * texture coordinate into a tile through TilemapInput, opens the popout at the hit point and moves
 * a highlight square onto the tile.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TranslateInputOnSphere : MonoBehaviour, IPointerClickHandler
{
    public Camera inputCamera;
    public TilemapInput tilemapInput;
    public TilePopout popout;
    public GameObject squareClickedIndicator;

    public void OnPointerClick(PointerEventData evt)
    {
        // If event was performing only to abort dragging, exit event
        if (evt.dragging) return;

        RaycastHit hit;
        // RaycastHit.textureCoord is only meaningful when the hit collider is a MeshCollider.
        if (Physics.Raycast(inputCamera.ScreenPointToRay(evt.pointerCurrentRaycast.screenPosition), out hit))
        {
            TileInfo tileInfo = tilemapInput.GetClosestTileToUV(hit.textureCoord);
            popout.Popout(hit.point, tileInfo);
            squareClickedIndicator.SetActive(true);
            // Sizes the highlight to the tile sprite's bounds so it covers the cell.
            squareClickedIndicator.GetComponent<SpriteRenderer>().size 
                = new Vector2(tileInfo.specificTile.sprite.bounds.size.x, tileInfo.specificTile.sprite.bounds.size.y);
            squareClickedIndicator.transform.position = tileInfo.worldPos;
        }
    }
}
