/*
 * Loads a scene by build index after firing "Exit" on every listed animator and waiting the delay,
 * so exit animations can play first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    public float delay;
    public Animator[] animators;

    public void Load(int sceneToLoad)
    {
        StartCoroutine(DelayedLoad(sceneToLoad));
    }

    private IEnumerator DelayedLoad(int sceneToLoad)
    {
        foreach(Animator anim in animators)
        {
            anim.SetTrigger("Exit");
        }

        yield return new WaitForSeconds(delay);

        SceneManager.LoadScene(sceneToLoad);
    }
}
