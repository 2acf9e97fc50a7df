using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each platform spawns its successor on its first player landing, which makes the level a chain of
/// clones of this object.
/// </summary>
public class platforme : MonoBehaviour
{
    public Material Static;
    public Material Moving;
    public GameObject ObjetMort;
    public GameObject Body;

    public float DecalageVertical = 1f;
    public float DecalageHorizontal = 3f;
    public float VitesseMove = 2;
    public float Vitesse_reduc = 0.1f;
    public bool IsStatic = true;

    public bool Sens;
    private bool Direction = true;

    public AnimationCurve CurveMove;
    public AnimationCurve CurveDirection;

    private bool Destruction;
    private bool toucher;
    private bool a_ete_touche;
    private int score;

    private Vector3 PosDepart;
    private float TimeStart;
    private Vector3 NormalScale;

    public GameObject fleche;
    
    // Start is called before the first frame update
    void Start()
    {
        // The unshrunk scale, kept so the contraction can be computed from a fixed base.
        NormalScale = Body.transform.localScale; //recupere la taille de base du body en debut de jeu pour faire les effet de contractions

        PosDepart = transform.position; //recupere la position debut du jeu pour definir la duree de deplacement du platform

        // The score is read once, so difficulty is fixed when the platform is created, not while
        // it lives.
        score = ObjetMort.GetComponent<Dead>().Score; //recupere le score
        
        /*
         * definition du type de platform a generer
         * moduler par le score
         * */
        if (Random.Range(0, 100) < (100 - CurveMove.Evaluate(score)))
        {
            Body.GetComponent<Renderer>().material = Static;
            IsStatic = true;
        }
        else
        {
            Body.GetComponent<Renderer>().material = Moving;
            IsStatic = false;
        }

        DefDestruction(); //cf plus bas
    }
    
    // Update is called once per frame
    void Update()
    {
        if (toucher)
        {
            // TimeStart is set on the first landing, so shrinking starts only after the player has
            // touched this platform.
            if (Destruction && Time.time - TimeStart > 0)
            {
                // Shrinks linearly over time; a larger curve value at this score gives a slower
                // shrink. A curve value of 0 divides by zero.
                float scaleXZ = NormalScale.x - ((Time.time - TimeStart) / CurveDirection.Evaluate(score) * Vitesse_reduc);
                Body.transform.localScale = new Vector3(scaleXZ, NormalScale.y, scaleXZ);//la contraction du Body le de la platform se contracte

                // Below 0.05 the body is removed and the player gets a small upward push so it
                // does not rest on a collider that is gone.
                if (Body.transform.localScale.x < 0.05)
                {
                    Destroy(Body);
                                        
                    GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().AddForce(Vector3.up);
                    Destruction = false;
                }
            }
            if (fleche.activeSelf)
            {
                fleche.SetActive(false); // l'objet qui pointe vers ou on va aterrir desactiver un fois la collision declencher
            }
        }

        MoveLoop();//cf plus bas
        
        // This is checked every frame after death, so a new End coroutine starts each frame.
        if (ObjetMort.GetComponent<Dead>().PlayerDead)//en cas de mort la platform tombe
        {
            IsStatic = true;
            StartCoroutine(End());
        }
    }

    IEnumerator End()
    {
        yield return new WaitForSeconds(1.3f);
        GetComponent<Rigidbody>().useGravity = true;
        GetComponent<Rigidbody>().isKinematic = false;
    }

    // code pour la mort des platformes precedante
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            // The first landing alone spawns the next platform and scores; later landings on this
            // platform only reparent the player.
            if (!a_ete_touche)
            {
                TimeStart = Time.time;
                
                // ref a la methode si dessous
                NewPlatform();
                ObjetMort.GetComponent<Dead>().SetNewCheckpoint();

                a_ete_touche = true;
            }

            if (!IsStatic)
            {
                // Parenting to a moving platform carries the player along with it.
                collision.gameObject.transform.parent = transform;    //rend l'objet enfant de la platform(bon pour le moving)
            }

            toucher = true;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        // Any object leaving the platform is unparented, whatever its tag.
        collision.gameObject.transform.parent = null;   //le detache
        toucher = false;
    }
    
    
    // fonctionne pour la formation des plateformes passer dans "NewPlatformPosition"
    private float RandomPosition()
    {
        int n = Random.Range(0, 8);
        if (n < 3)//le laterale gauche
        {
            return -DecalageHorizontal + Random.Range(-0.5f,0.5f);
        }
        if (n >= 5)//le laterale droite
        {
            return DecalageHorizontal + Random.Range(-0.5f,0.5f);
        }
        return 0;//le centre
    }
        
    private Vector3 NewPlatformPosition()
    {
        Vector3 NewPos = Vector3.zero;
        // Loops until at least one horizontal axis is non-zero, so the new platform never spawns
        // straight above this one.
        while (new Vector3(NewPos.x, 0, NewPos.z) == Vector3.zero)//vas choisir entre les 3 positions possible(la derniere est symbolise par le zero vector)
        {
            NewPos = new Vector3(RandomPosition(), DecalageVertical, RandomPosition());//donne une position vertical et deux laterales
            // donne en 3D donc la position vertical n'est pas impacter
            if (!IsStatic)//si elle est mobile
            {
                // A moving platform rejects any offset that lines up with its own axis of travel.
                if (Sens == true && NewPos.z == 0)//si elle se deplace en x
                {
                    NewPos = Vector3.zero;
                    Debug.Log("Allignement en x");//n'autorise pas le mouvement en x, des lors zero vector
                }
                else if (Sens == false && NewPos.x == 0)//pour l"axe opposse
                {
                    NewPos = Vector3.zero;
                    Debug.Log("Allignement en y");//zero vector
                }
            }
        }
        
        return NewPos;
    }
    
    
    // anime notre plateforme
    private void NewPlatform()
    {
        Vector3 Pos = NewPlatformPosition();//on utilise la valeur de la position
        // Clones this whole object, including its state fields and any player currently parented
        // under it.
        GameObject NewPlat = Instantiate(gameObject, Pos + transform.position, Quaternion.identity);
        
        // A platform offset along only one axis gets the other axis as its travel direction.
        if (Pos.x == 0 && Pos.z != 0)
        {
            NewPlat.GetComponent<platforme>().Sens = true;//informe si elle sera mobile en x
        }
        else if (Pos.z == 0 && Pos.x != 0)
        {
            NewPlat.GetComponent<platforme>().Sens = false;//ou y ou rien si static
        }
        else
        {
            NewPlat.GetComponent<platforme>().Sens = Random.Range(0, 2) == 0; //default le type(mobile/static) seras defini plus tard selon la difficulter
        }

        // When this platform moves, the clone always takes its axis, overriding the choice above.
        if (!IsStatic)
        {
            NewPlat.GetComponent<platforme>().Sens = Sens;
        }

    }
    
    
    // destruction des plateformes
    private void DefDestruction() //defini si elles vont se degenerer en fonction du score
    {
        // Only from score 5, with an 80 percent chance: static platforms may shrink from then on,
        // moving ones only from score 50.
        if (Random.Range(0, 100) < 80 && score >= 5)
        {
            if (IsStatic)
            {
                Destruction = true;
            }
            else if (score >= 50)
            {
                Destruction = true;
            }
        }
    }


    //mouvement des mobles
    private void MoveLoop()
    {
        if (!IsStatic)
        {
            if (Sens)
            {
                // The offset is measured from the spawn position, so the platform swings about a
                // range of plus or minus DecalageHorizontal.
                float posrel = transform.position.x - PosDepart.x; // pour les plateformes en x
                
                if (Direction)
                {
                    // Translate works in local space; platforms are spawned with identity
                    // rotation, so this stays on the world axis.
                    transform.Translate(VitesseMove * Time.deltaTime, 0, 0);//avance en x
                    if (posrel > DecalageHorizontal)
                    {
                        Direction = false;//va changer de direction
                    }
                }
                else
                {
                    transform.Translate(-(VitesseMove * Time.deltaTime), 0, 0);//recule en x
                    if (posrel < -DecalageHorizontal)
                    {
                        Direction = true;//memes choses mais pour lautre points
                    }
                }
                
            }
            else
            {
                float posrel = transform.position.z - PosDepart.z; // pour les plateformes en z
                
                if (Direction)
                {
                    transform.Translate(0,0,VitesseMove * Time.deltaTime);//avance en z
                    if (posrel > DecalageHorizontal)
                    {
                        Direction = false;//memes chses en z
                    }
                }
                else
                {
                    transform.Translate(0,0,-(VitesseMove * Time.deltaTime));//recule en z
                    if (posrel < -DecalageHorizontal)
                    {
                        Direction = true;
                    }
                }
            }
            
        }
    }
}
