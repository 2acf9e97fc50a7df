// The host's part, which Unity would play: the two scenes built with the real scripts, wired as the editor would, the
// touches of each command, and what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public const string Usage = "usage: hold S | swipe PX | wait S | press NAME | release NAME  (NAME: play, quit, replay)";
    /// <summary>
    /// Reassigned each time the Jeu builder runs, so they point at the latest run's player and
    /// end-of-run object. After a switch to Menu they still hold the old ones, which Screen reads
    /// only outside Menu.
    /// </summary>
    public static GameObject Joueur, Mort;

    /// <summary>
    /// Must run before any LoadScene: SceneManager.LoadScene accepts only names in scenes, and
    /// Engine.Frame calls the stored builder when the switch takes effect.
    /// </summary>
    public static void Register()
    {
        SceneManager.scenes["Menu"] = Menu;
        SceneManager.scenes["Jeu"] = Jeu;
    }

    public static void Menu()
    {
        var play = Make("play", new Vector3(0, 1, 0));
        var bouton = play.AddComponent<SpriteButtonLoad>();
        // Screen reports the play button by the name of its Image's sprite, so the names given
        // here are what the output shows.
        play.AddComponent<Image>().sprite = bouton.ButtonUp = Named<Sprite>("ButtonUp");
        bouton.ButtonDown = Named<Sprite>("ButtonDown");
        bouton.NomDeLaScene = "Jeu";
        var quit = Make("quit", new Vector3(0, -1, 0));
        // quit has no Image and no SpriteButtonLoad; because it carries BoutonQuitter, Press
        // reaches it through OnMouseDown and OnMouseUp sent by name.
        quit.AddComponent<BoxCollider>();
        quit.AddComponent<BoutonQuitter>();
    }

    public static void Jeu()
    {
        var canvas = Make("Canvas", Vector3.zero);
        var score = Label("UIScoreText", canvas, "0");
        score.gameObject.SetActive(false);
        var indic = Label("Indic", canvas, "hold still to charge a jump, lift to jump, slide sideways to turn").gameObject;
        var nhs = Label("NHS", canvas, "new high score!").gameObject;
        nhs.AddComponent<Animation>();
        // replay sits inside MenuRejouer, which is hidden at the end of this builder, so replay is
        // not activeInHierarchy and Press cannot find it until the menu is shown.
        var menu = Make("MenuRejouer", Vector3.zero, canvas.transform);
        var replay = Make("replay", Vector3.zero, menu.transform);
        replay.AddComponent<Image>();
        replay.AddComponent<LoadScene>().NomDeLaScene = "Jeu";

        Joueur = Make("Joueur", new Vector3(0, 1, 0));
        Joueur.tag = "Player";
        Joueur.AddComponent<Rigidbody>();
        Joueur.AddComponent<BoxCollider>();
        Joueur.AddComponent<AudioSource>();
        var moove = Joueur.AddComponent<Moove>();
        moove.Body = Make("Body", Joueur.transform.position, Joueur.transform);
        moove.Jump = Named<AudioClip>("Jump");
        moove.GroundTouch = Named<AudioClip>("GroundTouch");
        // Make sets world positions, so this camera is at (0, 4, -6) and then follows Joueur as
        // its child. It starts on, while the one under Mort starts off.
        View(Make("Camera", new Vector3(0, 4, -6), Joueur.transform), true);

        Mort = Make("Mort", Vector3.zero);
        var dead = Mort.AddComponent<Dead>();
        dead.Player = Joueur;
        // With Joueur placed at y 1, this is 0.5.
        dead.PosY = Joueur.transform.position.y - 0.5f;
        dead.DeadSond = Named<AudioClip>("DeadSond");
        dead.UIScoreText = score;
        dead.Indic = indic;
        dead.NHS = nhs;
        dead.MenuRejouer = menu;
        dead.ScoreTexte = Label("ScoreTexte", menu, "");
        dead.HighScoreTexte = Label("HighScoreTexte", menu, "");
        menu.SetActive(false);
        View(Make("Camera", Vector3.zero, Mort.transform), false);

        // A template for platforms: KeepOut at the end takes it and its children out of
        // Engine.objects. It then gets no Start, Update or physics and Screen never lists it,
        // while Instantiate can still copy it.
        var prefab = Make("Plateforme", Vector3.zero);
        Kinematic(prefab);
        var plateforme = prefab.AddComponent<platforme>();
        plateforme.Static = Named<Material>("Static");
        plateforme.Moving = Named<Material>("Moving");
        // This program's AnimationCurve is linear between keys and flat outside them: CurveMove
        // gives 25 at 10 and 50 from 20 on, and CurveDirection gives 0.6 at 50 and 0.2 from 100
        // on.
        plateforme.CurveMove = new AnimationCurve(new Keyframe(0, 0), new Keyframe(20, 50));
        plateforme.CurveDirection = new AnimationCurve(new Keyframe(0, 1), new Keyframe(100, 0.2f));
        plateforme.Body = Make("Body", Vector3.zero, prefab.transform);
        // With the default collider size of 1, BoxCollider.half makes this a 2 by 0.5 by 2 box;
        // Screen reads the platform's width from this x scale.
        plateforme.Body.transform.localScale = new Vector3(2, 0.5f, 2);
        plateforme.Body.AddComponent<BoxCollider>();
        plateforme.Body.AddComponent<Renderer>();
        plateforme.fleche = Make("Fleche", new Vector3(0, 1, 0), prefab.transform);
        plateforme.fleche.AddComponent<fleche>();
        Engine.KeepOut(prefab);

        var depart = Make("Depart", Vector3.zero);
        Kinematic(depart);
        // Depart has no platforme, so Screen reports it as static, with its width taken from this
        // size: 2.00.
        depart.AddComponent<BoxCollider>().size = new Vector3(2, 1, 2);
        var spawn = depart.AddComponent<Spawn>();
        spawn.Platform = prefab;
        spawn.ObjetMort = Mort;
    }

    /// <summary>
    /// Position is set before the parent, and the parent setter keeps world position, so the given
    /// position is in the world, not relative to the parent.
    /// </summary>
    static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        var made = new GameObject(name);
        made.transform.position = position;
        made.transform.parent = parent;
        return made;
    }

    /// <summary>
    /// Assets here carry only a name, which is what sounds and Screen print.
    /// </summary>
    static T Named<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    static Text Label(string name, GameObject parent, string text)
    {
        var label = Make(name, Vector3.zero, parent.transform).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static void View(GameObject camera, bool on)
    {
        camera.AddComponent<Camera>().enabled = on;
        camera.AddComponent<AudioListener>().enabled = on;
    }

    /// <summary>
    /// The Platform tag is what Screen lists. Kinematic bodies are not moved by Engine.Physics, and
    /// two boxes whose bodies are both kinematic raise no contacts.
    /// </summary>
    static void Kinematic(GameObject platform)
    {
        platform.tag = "Platform";
        var body = platform.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
    }

    // Runs one command; false when the line cannot be read.
    public static bool Command(string line)
    {
        // Exactly two words are needed. press and release take a button name; the others take a
        // finite number in invariant culture, negative only for swipe. So hold 1.5 runs 90 finger
        // frames, wait -1 and hold NaN give false, and an unknown verb with a good number falls
        // out of the switch as false.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length != 2) return false;
        if (words[0] is "press" or "release") return Press(words[1], words[0] == "press");
        if (!float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var n) || !float.IsFinite(n) || n < 0 && words[0] != "swipe") return false;
        switch (words[0])
        {
            case "hold": Hold(n); return true;
            case "swipe": Swipe(n); return true;
            case "wait": Wait(n); return true;
        }
        return false;
    }

    // A still finger for that long, lifted, then two seconds.
    public static void Hold(float seconds)
    {
        Finger(TouchPhase.Began, 0, 0);
        // Math.Round counts the frames. hold 0.5 gives the Began frame plus 29 Stationary ones, 30
        // in all, then an Ended frame and 120 empty frames. hold 0 still gives Began, then Ended.
        for (int i = 1; i < Math.Round(seconds * 60); i++) Finger(TouchPhase.Stationary, 0, 0);
        Finger(TouchPhase.Ended, 0, 0);
        Wait(2);
    }

    // A finger sliding sideways at 5 pixels a frame, then lifted.
    public static void Swipe(float pixels)
    {
        float x = 0;
        Finger(TouchPhase.Began, x, 0);
        // The last step lands exactly on pixels, so the loop ends. swipe 12 moves to 5, 10, then
        // 12, with deltas 5, 5 and 2; swipe -60 takes 12 steps of -5; swipe 0 has no Moved frame.
        while (x != pixels)
        {
            var next = Math.Abs(pixels - x) <= 5 ? pixels : x + Math.Sign(pixels) * 5;
            Finger(TouchPhase.Moved, next, next - x);
            x = next;
        }
        Finger(TouchPhase.Ended, x, 0);
        Finger(null, 0, 0);
    }

    public static void Wait(float seconds)
    {
        // wait 0.3 runs 18 frames with no touch; Math.Round rounds halves to even.
        for (int i = 0; i < Math.Round(seconds * 60); i++) Finger(null, 0, 0);
    }

    // One frame with that finger, or none.
    public static void Finger(TouchPhase? phase, float x, float dx)
    {
        // Input.touches is replaced for each frame, so a touch lasts one frame only. The touch's y
        // is always 0; only x and its change carry the swipe.
        Input.touches = phase == null ? new Touch[0] : new[] { new Touch(phase.Value, new Vector2(x, 0), new Vector2(dx, 0)) };
        Engine.Frame();
    }

    // The pointer goes down or up on a button of the scene, then a frame runs.
    static bool Press(string name, bool down)
    {
        // The lookup comes before the name check and takes the first active object with that name;
        // any name outside the three buttons then gives false.
        var button = Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
        if (!(name is "play" or "quit" or "replay") || button == null) return false;
        var sprite = button.GetComponent<SpriteButtonLoad>();
        // BoutonQuitter gets the mouse messages by name, and a SpriteButtonLoad gets Down on press
        // and Up then Load on release. Any other button, replay here, acts only on release through
        // LoadScene.Loaded; a press of it just runs a frame.
        if (button.GetComponent<BoutonQuitter>() != null) Engine.Send(button, down ? "OnMouseDown" : "OnMouseUp");
        else if (down) sprite?.Down();
        else if (sprite != null)
        {
            sprite.Up();
            sprite.Load();
        }
        else button.GetComponent<LoadScene>().Loaded();
        // A scene load asked for during the press takes effect at the end of this frame, so the
        // Screen that follows already shows the new scene.
        Engine.Frame();
        return true;
    }

    public static string Screen()
    {
        var lines = new List<string> { "scene " + SceneManager.current };
        if (SceneManager.current == "Menu")
        {
            lines.Add("play button: " + Engine.objects.Find(o => o.name == "play").GetComponent<Image>().sprite.name);
            // The format prints whole degrees and shows a small negative angle as 0 instead of -0.
            lines.Add($"quit button turned {Heading(Engine.objects.Find(o => o.name == "quit")):0;-0;0}°");
            return string.Join("\n", lines);
        }
        var dead = Mort.GetComponent<Dead>();
        // The hint replaces the score line while it is shown; the score shows only when its object
        // is active and the Text is enabled.
        if (dead.Indic.activeSelf) lines.Add(dead.Indic.GetComponent<Text>().text);
        else if (dead.UIScoreText.gameObject.activeSelf && dead.UIScoreText.enabled) lines.Add("score " + dead.UIScoreText.text);
        lines.Add($"player {Joueur.transform.position} heading {Heading(Joueur):0;-0;0}°");
        foreach (var o in Engine.objects.Where(o => o.tag == "Platform"))
        {
            var p = o.GetComponent<platforme>();
            // A platform whose Body has left Engine.objects, as a destroyed one has, reports width
            // 0. Objects without platforme, such as Depart, report their collider's size.
            var width = p == null ? o.GetComponent<BoxCollider>().size.x : Engine.objects.Contains(p.Body) ? p.Body.transform.localScale.x : 0;
            lines.Add($"platform {o.transform.position} {(p == null || p.IsStatic ? "static" : "moving")} width {width:0.00}");
        }
        if (dead.MenuRejouer.activeSelf) lines.Add($"end menu: score {dead.ScoreTexte.text}, best {dead.HighScoreTexte.text}, replay button");
        return string.Join("\n", lines);
    }

    /// <summary>
    /// The yaw of the object's forward direction in degrees, 0 along +z and 90 along +x; forward
    /// (3, 0, 4) gives about 36.87. Tilt shows only through the x and z it leaves.
    /// </summary>
    public static float Heading(GameObject o)
    {
        var forward = o.transform.TransformDirection(Vector3.forward);
        return MathF.Atan2(forward.x, forward.z) * 180 / MathF.PI;
    }
}
