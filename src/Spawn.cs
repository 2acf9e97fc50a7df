using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The first platform; it spawns the initial platforme one step ahead in z.
/// </summary>
public class Spawn : MonoBehaviour
{
    public float DecalageVertical = 1f;
    public float DecalageHorizontal = 3f;
    public GameObject Platform;
    public GameObject ObjetMort;

    private bool toucher;

    private void Update()
    {
        // The coroutine restarts every frame once the player is dead.
        if (ObjetMort.GetComponent<Dead>().PlayerDead)
        {
            StartCoroutine(End());//methode pour la fin du jeu
        }
    }

    IEnumerator End()
    {
        yield return new WaitForSeconds(2);//attend un certain temps puis lance les procedures qui suivent

        GetComponent<Rigidbody>().useGravity = true;
        GetComponent<Rigidbody>().isKinematic = false;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            // Guards against spawning more than one first platform on repeated contact.
            if (!toucher)//une seul fois grace a toucher
            {
                GameObject NewPlat = Instantiate(Platform, transform.position + new Vector3(0, DecalageVertical, DecalageHorizontal), Quaternion.identity);
                // The prefab has no scene references, so the Dead object has to be handed to the
                // clone here.
                NewPlat.GetComponent<platforme>().ObjetMort = ObjetMort;//transmet le script dead a la plateforme
                
                toucher = true;//filter utiliser plus haut
            }
        }
    }
    
}
