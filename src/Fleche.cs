using UnityEngine;

/// <summary>
/// Faces the arrow toward the object tagged "Player" once, at start; it does not track the player
/// afterwards.
/// </summary>
public class fleche : MonoBehaviour
{
    Quaternion rotation;

    // Start is called before the first frame update
    void Start()
    {
        

        rotation = Quaternion.LookRotation(GameObject.FindGameObjectWithTag("Player").transform.position - transform.position);
        // Mixes the current x and z with the look rotation's y and w, so the result is not a
        // normalized quaternion.
        transform.rotation = new Quaternion(transform.rotation.x, rotation.y, transform.rotation.z, rotation.w);
    }
}
