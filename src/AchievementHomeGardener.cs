/*
 * Achievement won when no placed world tile uses the desert tile; Check scans WorldGenerator's
 * tiles and records the win in PlayerPrefs once.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Home Gardener", menuName = "Achievements/Home Gardener")]
public class AchievementHomeGardener : Achievement
{
    public WorldTile desertTile;
    public override void Initialize ()
    {
    
    }
    public override bool Check()
    {
        bool hasDesert = false;
        foreach (TileInfo tileInfo in WorldGenerator.data.placedTiles)
        {
            // Tiles are compared by asset name, so any tile asset with the same name also counts
            // as desert.
            if(tileInfo.specificTile.name == desertTile.name)
            {
                hasDesert = true;
                break;
            }
        }
        // Returns true only on the call that first records the win; later calls see it achieved
        // and return false.
        if(!hasDesert && !entry.achieved){
            //Register that achievement has been won
            PlayerPrefs.SetInt(entry.achievementKey, 1);
            return true;
        }
        return false;
    }
}
