using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    public string NomDeLaScene;

    /// <summary>
    /// NomDeLaScene must name a scene added to the build, or loading fails.
    /// </summary>
    public void Loaded()//simple charger la scene au nom definie par le string
    {
        SceneManager.LoadScene(NomDeLaScene);
    }
}
