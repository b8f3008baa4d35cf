/*
 * Achievement recorded when this asset is destroyed less than goodbyeTime seconds after the level
 * loaded; Check itself always returns false.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Goodbye World", menuName = "Achievements/Goodbye World")]
public class AchievementGoodbyeWorld : Achievement
{
    public float goodbyeTime;
    public override void Initialize()
    {
    }
    public void OnDestroy()
    {
        if (Time.timeSinceLevelLoad < goodbyeTime)
        {
            PlayerPrefs.SetInt(entry.achievementKey, 1);
        }
    }
    public override bool Check()
    {
        return false;
    }
}
