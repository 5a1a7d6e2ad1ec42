/*
 * Loads the scene named in sceneName asynchronously whenever change is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneChange : MonoBehaviour
{
    public string sceneName;
   public void change()
    {
        SceneManager.LoadSceneAsync(sceneName);
    }
}
