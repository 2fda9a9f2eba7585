/*
 * Loads a named scene asynchronously but holds its activation until StartScene is called;
 * IsLoading becomes true once Load has begun, and Progress and StartScene need that to have
 * happened first.
 */
using System.Collections;
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
    private string levelName;
    private AsyncOperation async;

    //-----

    public bool IsLoading { get { return async != null; } }
    public float Progress { get { return async.progress; } }

    //-----

    public void Activate(string name)
    {
        levelName = name;
        StartCoroutine("Load");
    }

    //-----

    public void StartScene()
    {
        async.allowSceneActivation = true;
    }

    //-----

    private IEnumerator Load()
    {
        async = Application.LoadLevelAsync(levelName);
        async.allowSceneActivation = false;
        yield return async;
    }

    //-----
}
