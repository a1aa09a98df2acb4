/*
 * On its first Update, starts an asynchronous load of the scene whose build index is set in the
 * inspector, marking a profile timestamp before and after.
 */
using System.Collections;
using NortaTec.Core.ErrorHandling;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    private bool loadScene = false;
    [SerializeField]
    private int scene;

    void Update()
    {
        if (loadScene == false)
        {
            // Set the flag so this is only called once
            loadScene = true;
            ProfileTimer.Mark("SceneLoader.Update - Begin Load New Scene");
            StartCoroutine(LoadNewScene());
        }
    }

    IEnumerator LoadNewScene()
    {
        AsyncOperation loader = SceneManager.LoadSceneAsync(scene);
        // Yields once per frame until the load reports done, so the completion mark comes after
        // the load has finished.
        while (!loader.isDone)
        {
            yield return null;
        }

        ProfileTimer.Mark("SceneLoader.LoadNewScene - Complete");
    }
}
