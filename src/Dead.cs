using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

/// <summary>
/// Watches for the fall, keeps the score and the high score file, and shows the end menu.
/// </summary>
public class Dead : MonoBehaviour
{

    public GameObject MenuRejouer;
    public GameObject Player;
    
    public Text UIScoreText;
    public Text ScoreTexte;
    public Text HighScoreTexte;

    public GameObject Indic;
    public GameObject NHS;

    public AudioClip DeadSond;
    
    public float PosY;
    public int Score;

    public bool PlayerDead;
    
    // Update is called once per frame


    private void Update()
    {
        // PosY sits half a unit under the last landing height; falling below it ends the run once,
        // guarded by PlayerDead.
        if (Player.transform.position.y < PosY && !PlayerDead)//si le joueur est tombeÃ© en dessous een colorent de la plateforme le plus basse de la map
        {
            // Moves this object, with its own camera and listener, to where the player was, then
            // switches the view over.
            transform.rotation = Player.transform.rotation;
            transform.position = Player.transform.position;
            
            UIScoreText.GetComponent<Text>().enabled = false;
            ScoreTexte.text = Score.ToString();

            Indic.SetActive(false);

            GetComponentInChildren<AudioListener>().enabled = true;
            Player.GetComponentInChildren<AudioListener>().enabled = false;

            GetComponentInChildren<Camera>().enabled = true;
            Player.GetComponentInChildren<Camera>().enabled = false;

            /*
             * c'est pour l"animation
             */
            Player.GetComponent<AudioSource>().PlayOneShot(DeadSond);
            HighScore();
            PlayerDead = true;

            
            StartCoroutine(Menu());
        }
        // Runs every frame while the score is 1, switching from the start hint to the score
        // display.
        if (Score == 1)             //pour changer d'affichage avec le debut du jeu
        {
            UIScoreText.gameObject.SetActive(true);
            Indic.SetActive(false);
        }
    }

    public void HighScore()
    {
        // LoadInt creates the file with 0 when it is missing, so the first run saves any positive
        // score.
        if (Score > LoadInt())
        {
            SaveInt(Score);
        }
        HighScoreTexte.text = LoadInt().ToString();                     //pour recuperer le plus haut score
        
    }
    public void SetNewCheckpoint()
    {
        // The fall threshold follows the height of each new landing.
        PosY = Player.transform.position.y - 0.5f;//plateforme de reference changer
        Score += 1;
        UIScoreText.text = Score.ToString();

        // Plays once, when the score first exceeds the saved best, and only if a best has been
        // saved before.
        if (File.Exists(Application.persistentDataPath + "/HScore.txt") && Score == (LoadInt() + 1))//les score enregistrer donc la taille du script enregistrer
        {
            NHS.GetComponent<Animation>().Play();//animation nouveau meilleur score
        }
    }
    
    IEnumerator Menu()
    {
        yield return new WaitForSeconds(0.7f);
        Pub(Score);//affiche la pub
        MenuRejouer.SetActive(true);//active le menu
    }


    //system de sauvegarder et recuperer le plus haut score
    public static void SaveInt(int number)
    {
        File.WriteAllText(Application.persistentDataPath + "/HScore.txt", number.ToString());
    }
    
    public static int LoadInt()
    {
        string HScoreFile = Application.persistentDataPath + "/HScore.txt";
        if (File.Exists(HScoreFile))
        {
            // Throws if the file does not hold a plain integer.
            return int.Parse(File.ReadAllText(HScoreFile));
        }
        else
        {
            SaveInt(0);
            Debug.LogError("Save file not found in" + HScoreFile);
            return 0;
        }
    }


    private void Pub(int Score_)
    {
        // Ads only from score 10; the chance grows 3.5 per point, so from score 29 the roll always
        // passes.
        if (Random.Range(0, 100) <= Score_ * 3.5f && Score_ >= 10)//chance d'avoir une pub en fonction du score
        {
            if (Advertisement.IsReady())
            {
                Advertisement.Show();//cf Unity ADS
            }
        }
    }
}
