/*
 * Base asset for achievements; subclasses override Check to test and record completion.
 */
using UnityEngine;

public abstract class Achievement : ScriptableObject
{
    public AchievementEntry entry;
    public virtual void Initialize(){}
    public virtual bool Check() {return false; }
}
