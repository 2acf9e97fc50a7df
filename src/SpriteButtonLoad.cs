/*
 * Swaps the Image's sprite on Down and Up calls, and Load opens the scene named NomDeLaScene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SpriteButtonLoad : MonoBehaviour
{
    public Sprite ButtonUp;
    public Sprite ButtonDown;
    public string NomDeLaScene;
    public void Down()
    {
        // Needs an Image component on this same object.
        gameObject.GetComponent<Image>().sprite = ButtonDown;
        Debug.Log("vds");
    }

    public void Up()
    {
        gameObject.GetComponent<Image>().sprite = ButtonUp;
    }

    public void Load()
    {
       SceneManager.LoadScene(NomDeLaScene);
    }
}
