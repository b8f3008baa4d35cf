/*
 * Cycles through a list of help screens and keeps one of them active. The current index is not
 * stored: it is read back from whichever screen is active, and stepping past either end wraps
 * around.
 */
using System.Collections.Generic;
using UnityEngine;

public class Help : MonoBehaviour
{
    public List<GameObject> helpScreens;

    public void Advance(int amount)
    {
        currentHelpScreenIndex += amount;
    }

    /// <summary>
    /// With no screen active the getter returns -1, so Advance(1) then shows the first screen.
    /// </summary>
    public int currentHelpScreenIndex
    {
        get
        {
            for (int i = 0; i < helpScreens.Count; i++)
            {
                if (helpScreens[i].activeInHierarchy)
                {
                    return i;
                }
            }

            return -1;
        }
        set
        {
            //Wraparound
            //Check UNDERflow
            if (value < 0)
            {
                value = helpScreens.Count - 1;
            }
            //Check OVERflow
            if (value >= helpScreens.Count)
            {
                value = 0;
            }

            for (int i = 0; i < helpScreens.Count; i++)
            {
                helpScreens[i].SetActive(false);
            }

            helpScreens[value].SetActive(true);
        }
    }
}
