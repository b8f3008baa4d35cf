/*
 * MonoBehaviour whose Start and Update run no code.
 */
using UnityEngine;

public class ResetAchievements : MonoBehaviour
{
    void Start ()
    {
    }
	
	void Update ()
    {
	
	}
}
