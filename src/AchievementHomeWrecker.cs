/*
 * Achievement won once the world's population counter falls to lessThanPopGoal or below; the first
 * passing Check stores 1 under the entry key and returns true.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Home Wrecker", menuName = "Achievements/Home Wrecker")]
public class AchievementHomeWrecker : Achievement
{
    public int lessThanPopGoal;
    public override void Initialize ()
    {
    
    }
    public override bool Check()
    {
        // Inclusive bound: with a goal of 10, a population of exactly 10 already wins.
        if(World.data.populationCounter.population <= lessThanPopGoal && !entry.achieved){
            //Register that achievement has been won
            PlayerPrefs.SetInt(entry.achievementKey, 1);
            return true;
        }
        return false;
    }
}
