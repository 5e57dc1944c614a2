/*
 * Serializable holder for a scene name that loads that scene, either alone or with a given mode.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class SceneReference
{
    [SerializeField] string _sceneName;

    public void Load()
    {
        SceneManager.LoadScene(_sceneName);
    }

    public void Load(LoadSceneMode mode)
    {
        SceneManager.LoadScene(_sceneName, mode);
    }
}
