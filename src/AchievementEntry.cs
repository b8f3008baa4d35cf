/*
 * UI entry that reads an achievement's state from PlayerPrefs under its key and swaps its image
 * between two sprites; resetting stores 0 and reapplies the sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementEntry : MonoBehaviour
{
    public Sprite achievedSprite;
    public Sprite notAchievedSprite;

    public Image image;

    public string achievementKey;

    void Start () 
    {
        image.sprite = (achieved) ? achievedSprite : notAchievedSprite;
    }
	public void ResetAchievement()
    {
        PlayerPrefs.SetInt(achievementKey, 0);
        Start();
    }

    public bool achieved
    {
        get
        {
            // Only a stored 1 counts as achieved; a missing key reads as 0.
            return PlayerPrefs.GetInt(achievementKey, 0) == 1;
        }
    }
}
