/*
 * Plays the example's scenes frame by frame through Host and the engine stubs, using scripted
 * touches, commands and edits to script fields. It checks the player's jump and turn, sounds,
 * platforms, score, saved high score, end menu, ads and menu buttons. The constructor runs before
 * each test, giving it a fresh save folder and registering the scenes. Load then seeds Random and
 * runs one frame, since a scene is only built at the end of a frame. All tests share static state,
 * such as Engine.objects, Host.Joueur and Host.Mort, Input.touches, Application.quitRequested and
 * Advertisement.shown, which is why parallel runs are turned off.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scenes through the stand-in, as the example does, with a save folder of its own.
public class GameTests
{
    public GameTests()
    {
        // A new random folder for each test, so a HScore.txt written by one test is not read by
        // another.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Host.Register();
    }

    /// <summary>
    /// The fixed seed makes platform placement repeat. The return reads Dead from Host.Mort, which
    /// after loading Menu is the last Jeu's object, or null if Jeu never ran.
    /// </summary>
    static Dead Load(string scene, int seed = 3)
    {
        UnityEngine.Random.InitState(seed);
        SceneManager.LoadScene(scene);
        Engine.Frame();
        return Host.Mort?.GetComponent<Dead>();
    }

    // A still finger for that many frames, then lifted.
    static void Charge(int frames)
    {
        Host.Finger(TouchPhase.Began, 0, 0);
        for (int i = 1; i < frames; i++) Host.Finger(TouchPhase.Stationary, 0, 0);
        Host.Finger(null, 0, 0);
    }

    static platforme[] Platforms() => Engine.objects.Select(o => o.GetComponent<platforme>()).Where(p => p != null).ToArray();
    static string Played() => Host.Joueur.GetComponent<AudioSource>().lastPlayed.name;
    static Rigidbody Body() => Host.Joueur.GetComponent<Rigidbody>();

    [Fact]
    public void StillFingerSquashesTheBodyAndLiftingJumpsWithTheCharge()
    {
        Load("Jeu");
        // This gives a heading of about 36.87° and forward (0.6, 0, 0.8), which are the x and z
        // factors of the expected velocity below.
        Host.Joueur.transform.rotation = Quaternion.LookRotation(new Vector3(3, 0, 4));
        var body = Host.Joueur.GetComponent<Moove>().Body.transform;
        Host.Finger(TouchPhase.Began, 0, 0);
        for (int i = 1; i < 30; i++) Host.Finger(TouchPhase.Stationary, 0, 0);
        // Began plus 29 Stationary frames makes 30, and 30 × 1/60 × 8 = 4, so the body's y scale
        // should be 1 - 4/20 = 0.8 while held.
        var charge = 30 * Time.deltaTime * 8;
        Assert.Equal(1 - charge / 20, body.localScale.y, 4);
        Host.Finger(null, 0, 0);
        // With a charge of 4 this is (0.48, 1.8, 0.64) × 3.5 = (1.68, 6.30, 2.24); comparing
        // strings checks it to two decimals.
        var velocity = new Vector3(0.6f * 2 * charge / 10, 1.8f, 0.8f * 2 * charge / 10) * 3.5f;
        Assert.Equal(velocity.ToString(), Body().velocity.ToString());
        Assert.Equal(1, body.localScale.y);
        Assert.Equal("Jump", Played());
    }

    [Fact]
    public void SlidePast70PixelsTurnsAndGivesNoJump()
    {
        Load("Jeu");
        Host.Swipe(100);
        Host.Wait(1);
        // A swipe of 100 pixels is expected to turn the player by 30 × 200 / 60 = 100° and leave
        // it at the start. The later swipe of 60 should give a jump and leave the heading at 100.
        Assert.Equal(30 * 200 / 60f, Host.Heading(Host.Joueur), 2);
        Assert.Equal(new Vector3(0, 1, 0).ToString(), Host.Joueur.transform.position.ToString());
        Assert.Equal("GroundTouch", Played());

        Host.Swipe(-60);
        Assert.Equal("Jump", Played());
        Assert.Equal(100, Host.Heading(Host.Joueur), 2);
    }

    [Fact]
    public void LandingOnAPlatformPlaysGroundTouchAndAllowsTheNextJump()
    {
        Load("Jeu");
        Charge(30);
        // This is 18 frames into the fall; a second short charge then must not raise the vertical
        // speed.
        Host.Wait(0.3f);
        var falling = Body().velocity.y;
        Charge(5);
        Assert.True(Body().velocity.y < falling);
        Host.Wait(2);
        Assert.Equal("GroundTouch", Played());
        Charge(5);
        Assert.Equal("Jump", Played());
    }

    [Fact]
    public void FirstContactSpawnsOnePlatformAhead()
    {
        Load("Jeu");
        Host.Wait(0.1f);
        var depart = Engine.objects.Find(o => o.name == "Depart").GetComponent<Spawn>();
        var first = Assert.Single(Platforms());
        // The first platform sits at Depart's position, raised by DecalageVertical and pushed
        // along z by DecalageHorizontal. A further short hold must not add another.
        Assert.Equal(depart.transform.position + new Vector3(0, depart.DecalageVertical, depart.DecalageHorizontal), first.transform.position);
        Assert.Same(Host.Mort, first.ObjetMort);
        Host.Hold(0.1f);
        Assert.Single(Platforms());
    }

    [Fact]
    public void FirstLandingScoresAndSpawnsTheNextPlatform()
    {
        var dead = Load("Jeu");
        Host.Hold(0.5f);
        var platforms = Platforms();
        Assert.Equal(2, platforms.Length);
        // The second platform steps up by DecalageVertical and is moved sideways on x or z.
        var step = platforms[1].transform.position - platforms[0].transform.position;
        Assert.Equal(platforms[0].DecalageVertical, step.y, 4);
        Assert.True(step.x != 0 || step.z != 0);
        Assert.Equal("1", dead.UIScoreText.text);
        Assert.True(dead.UIScoreText.gameObject.activeSelf);
        Assert.False(dead.Indic.activeSelf);
        Assert.Equal(Host.Joueur.transform.position.y - 0.5f, dead.PosY, 2);
        Assert.False(platforms[0].fleche.activeSelf);
        Assert.True(platforms[1].fleche.activeSelf);
    }

    [Fact]
    public void MovingPlatformSwingsAndCarriesThePlayerUntilLeft()
    {
        Load("Jeu");
        // Set on the template before the first platform appears; with one key, Evaluate returns
        // 100 for any input.
        Engine.objects.Find(o => o.name == "Depart").GetComponent<Spawn>().Platform.GetComponent<platforme>().CurveMove = new AnimationCurve(new Keyframe(0, 100));
        Host.Wait(0.1f);
        var moving = Assert.Single(Platforms());
        Assert.False(moving.IsStatic);
        Host.Joueur.transform.position = moving.transform.position + new Vector3(0, 1, 0);
        Host.Wait(0.5f);
        Assert.Same(moving.transform, Host.Joueur.transform.parent);
        var offset = Host.Joueur.transform.position - moving.transform.position;
        // 240 single frames, four seconds: the platform must stay on x 0 and within 3.07 of z 3,
        // and the player's z offset from it must hold.
        for (int i = 0; i < 240; i++)
        {
            Host.Wait(1 / 60f);
            Assert.Equal(0, moving.transform.position.x);
            Assert.InRange(moving.transform.position.z - 3, -3.07f, 3.07f);
        }
        Assert.Equal(offset.z, (Host.Joueur.transform.position - moving.transform.position).z, 3);
        Charge(30);
        Host.Wait(0.1f);
        Assert.Null(Host.Joueur.transform.parent);
    }

    [Fact]
    public void LandedStaticPlatformShrinksAwayFromScore5()
    {
        var dead = Load("Jeu");
        // Set before the first platform appears. Vitesse_reduc is then raised on that platform,
        // which should keep width 2 until landed on and leave Engine.objects within three seconds
        // after.
        dead.Score = 5;
        Host.Wait(0.1f);
        var first = Assert.Single(Platforms());
        first.Vitesse_reduc = 0.5f;
        Host.Wait(1);
        Assert.Equal(2, first.Body.transform.localScale.x);
        Host.Hold(0.5f);
        Assert.True(first.IsStatic);
        Assert.InRange(first.Body.transform.localScale.x, 0.05f, 1.9f);
        Assert.Equal(2, Platforms()[1].Body.transform.localScale.x);
        Host.Wait(3);
        Assert.DoesNotContain(first.Body, Engine.objects);
    }

    [Fact]
    public void FallingUnderPosYEndsTheRun()
    {
        var dead = Load("Jeu");
        Host.Hold(0.5f);
        Charge(120);
        while (!dead.PlayerDead) Host.Wait(1 / 60f);
        Assert.Equal("DeadSond", Played());
        Assert.True(Host.Mort.GetComponentInChildren<Camera>().enabled && Host.Mort.GetComponentInChildren<AudioListener>().enabled);
        Assert.False(Host.Joueur.GetComponentInChildren<Camera>().enabled || Host.Joueur.GetComponentInChildren<AudioListener>().enabled);
        Assert.False(dead.UIScoreText.enabled);
        Assert.Equal("1", dead.ScoreTexte.text);
        Assert.Equal("1", dead.HighScoreTexte.text);
        Assert.Equal("1", File.ReadAllText(Path.Combine(Application.persistentDataPath, "HScore.txt")));
        var heights = Engine.objects.Where(o => o.tag == "Platform").Select(o => o.transform.position.y).ToArray();
        Host.Wait(0.65f);
        Assert.False(dead.MenuRejouer.activeSelf);
        Host.Wait(0.1f);
        Assert.True(dead.MenuRejouer.activeSelf);
        Host.Wait(2);
        // Two seconds later, every platform is expected to be lower than at death.
        Assert.All(Engine.objects.Where(o => o.tag == "Platform").Select(o => o.transform.position.y).Zip(heights), h => Assert.True(h.First < h.Second));
    }

    [Fact]
    public void HighScoreFileKeepsTheBest()
    {
        var file = Path.Combine(Application.persistentDataPath, "HScore.txt");
        // With a saved best of 0, a score of 1 in mid-run leaves the file unchanged but plays the
        // new-high-score animation. With a saved 5, a run ended by PosY 10 keeps 5.
        File.WriteAllText(file, "0");
        var dead = Load("Jeu");
        Host.Hold(0.5f);
        Assert.Equal("0", File.ReadAllText(file));
        Assert.True(dead.NHS.GetComponent<Animation>().isPlaying);

        File.WriteAllText(file, "5");
        dead = Load("Jeu");
        Host.Hold(0.5f);
        dead.PosY = 10;
        Host.Wait(0.1f);
        Assert.Equal("5", File.ReadAllText(file));
        Assert.Equal("5", dead.HighScoreTexte.text);
        Assert.False(dead.NHS.GetComponent<Animation>().isPlaying);
    }

    [Fact]
    public void AdShowsWithTheEndMenuFromScore29()
    {
        // Advertisement.shown is static and may already count ads from other tests, so only the
        // change is checked: none at score 9, and one at score 29, between 39 and 45 frames after
        // the forced end.
        var shown = Advertisement.shown;
        var dead = Load("Jeu");
        dead.Score = 9;
        dead.PosY = 10;
        Host.Wait(1);
        Assert.True(dead.MenuRejouer.activeSelf);
        Assert.Equal(shown, Advertisement.shown);

        dead = Load("Jeu");
        dead.Score = 29;
        dead.PosY = 10;
        Host.Wait(0.65f);
        Assert.Equal(shown, Advertisement.shown);
        Host.Wait(0.1f);
        Assert.Equal(shown + 1, Advertisement.shown);
    }

    [Fact]
    public void ArrowFacesThePlayerAcrossTheGround()
    {
        Load("Jeu");
        Host.Hold(0.5f);
        var arrow = Platforms()[1].fleche.transform;
        // The new platform's arrow should lie flat and point, in the ground plane, at the player.
        var facing = arrow.TransformDirection(Vector3.forward);
        var toPlayer = Host.Joueur.transform.position - arrow.position;
        Assert.Equal(0, facing.y, 4);
        Assert.Equal(Math.Atan2(toPlayer.x, toPlayer.z), Math.Atan2(facing.x, facing.z), 3);
    }

    [Fact]
    public void QuitButtonTiltsWhilePressedAndQuitsOnRelease()
    {
        Load("Menu");
        var quit = Engine.objects.Find(o => o.name == "quit");
        // Reset because an earlier test or command may have set this static flag.
        Application.quitRequested = false;
        Assert.True(Host.Command("press quit"));
        Assert.Equal(quit.GetComponent<BoutonQuitter>().AngleRotation, Host.Heading(quit), 3);
        Assert.False(Application.quitRequested);
        Assert.True(Host.Command("release quit"));
        Assert.Equal(0, Host.Heading(quit), 3);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void SceneButtonsSwapSpritesAndOpenTheirScene()
    {
        Load("Menu");
        var play = Engine.objects.Find(o => o.name == "play").GetComponent<Image>();
        // replay exists only in Jeu, so the command fails in Menu.
        Assert.False(Host.Command("press replay"));
        Host.Command("press play");
        Assert.Equal("ButtonDown", play.sprite.name);
        Host.Command("release play");
        Assert.Equal("ButtonUp", play.sprite.name);
        Assert.Equal("Jeu", SceneManager.current);

        var player = Host.Joueur;
        // Raising PosY to 10 ends the run. A second later the end menu and its replay button are
        // active, and replaying builds a new Joueur.
        Host.Mort.GetComponent<Dead>().PosY = 10;
        Host.Wait(1);
        Host.Command("press replay");
        Host.Command("release replay");
        Assert.Equal("Jeu", SceneManager.current);
        Assert.NotSame(player, Host.Joueur);
    }
}
