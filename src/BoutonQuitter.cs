/*
 * Turns the object while pressed, turns it back on release, then quits the application.
 */
using UnityEngine;

public class BoutonQuitter : MonoBehaviour
{
    public float AngleRotation = 10;

    private void OnMouseDown()
    {
        transform.Rotate(Vector3.up * AngleRotation);
    }

    private void OnMouseUp()
    {
        transform.Rotate(Vector3.up * -AngleRotation);
        
        Application.Quit();
    }
}
