/*
 * Restarts the game by destroying the ServerObjects object and reloading build scene 0. A helper
 * can also find a scene named DontDestroyOnLoad, or one with build index -1, and destroy its root
 * objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameRestarter : MonoBehaviour 
{
    public static void RestartComplatly()
    {
        
        Debug.Log("Rastart coplatly");

        // Requires a ServerObjects in a loaded scene; Unity defers the Destroy to the end of the
        // frame.
        Destroy(FindObjectOfType<ServerObjects>().gameObject);

        SceneManager.LoadScene(0);
    }
    static void DestroyAllDDOLObjects()
    {
        Scene DDOLScene = GetDontDestroyOnLoadScene();
        if (DDOLScene.isLoaded)
        {
            List<GameObject> rootObjects = new List<GameObject>(DDOLScene.GetRootGameObjects());
            foreach (GameObject obj in rootObjects)
            {
                Destroy(obj);
            }
        }
    }

    /// <summary>
    /// Returns the first loaded scene named DontDestroyOnLoad or with build index -1. If none
    /// matches, it returns a default Scene, whose isLoaded is false, so the caller destroys
    /// nothing.
    /// </summary>
    private static Scene GetDontDestroyOnLoadScene()
    {
        Scene DDOLScene = new Scene();
        for (int i = 0; i < SceneManager.sceneCount; ++i)
        {
            Scene tmpScene = SceneManager.GetSceneAt(i);
            if ( tmpScene.name != "DontDestroyOnLoad" && tmpScene.buildIndex != -1) 
                continue;
            
            DDOLScene = tmpScene;
            break;
        }

        return DDOLScene;
    }
}
