/*
 * Exposes Application.Quit as a method other components can call.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
