using UnityEngine;
using System.Collections.Generic;

public class AchievementsChecker : MonoBehaviour
{
    public List<Achievement> achievements;          //List of achievements from ScriptableObject
    public RectTransform achiementNotificationParent;     //Where all the notifications are parented to

    void Start()
    {
        for (int i = 0; i < achievements.Count; i++)
        {
            // Works on copies so the assets' fields are not changed by play.
            achievements[i] = Instantiate(achievements[i]);
            achievements[i].Initialize();
        }
    }

    public void Tick()
    {
        foreach (Achievement achievement in achievements)
        {
            achievement.Check();                                //Check if any achievements are met
        }
    }

    /// <summary>
    /// Destroys the copies made in Start; destroying them also fires the Goodbye World check.
    /// </summary>
    void OnDestroy()
    {
        foreach (Achievement achievement in achievements)
        {
            DestroyImmediate(achievement);                      //If the checker is destroyed, destroy all the child indexes as well
        }
    }
}
