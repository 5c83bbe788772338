/*
 * Loading-screen controller: on start it begins loading the scene held in GlobalVariableManager's
 * m_nextScene asynchronously and shows a random help text. When it is destroyed, it unloads unused
 * assets and forces a garbage collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChangeSceneController : MonoBehaviour
{
    public Text m_Help;
    public Slider m_LoadingPrograss;

    AsyncOperation _Async;
	void Start ()
	{
	    StartCoroutine(LoadNextScene());
        // The integer Random.Range excludes 13, so the text ids 200001 to 200012 are picked.
        var index = UnityEngine.Random.Range(1, 13);

        m_Help.text = DataManager.GetDocText(200000+index);
	}

    IEnumerator LoadNextScene()
    {
        _Async = SceneManager.LoadSceneAsync(Singleton<GlobalVariableManager>.Instance.m_nextScene);
        yield return _Async;
    }

    void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
