/*
 * Achievement won once the world's population counter strictly exceeds populationGoal; the first
 * passing Check stores 1 under the entry key and returns true.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Home Steader", menuName = "Achievements/Home Steader")]
public class AchievementHomeSteader : Achievement
{
    public int populationGoal;
    public override void Initialize ()
    {
    
    }
    public override bool Check()
    {
        // Strictly greater: with a goal of 50, a population of exactly 50 does not win.
        if(World.data.populationCounter.population > populationGoal && !entry.achieved){
            //Register that achievement has been won
            PlayerPrefs.SetInt(entry.achievementKey, 1);
            return true;
        }
        return false;
    }
}
