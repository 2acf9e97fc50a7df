// Stand-in for the Unity engine's input, log, application, sound, rendering and animation parts, as the game's scripts call
// them, with the touches that the host sets. There is no screen or sound device here: a sound or an animation writes a line.
using System;
using System.IO;

namespace UnityEngine;

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public record struct Touch(TouchPhase phase, Vector2 position, Vector2 deltaPosition);

public static class Input
{
    // Set by the host for the next frame.
    public static Touch[] touches = new Touch[0];

    public static int touchCount => touches.Length;
    public static Touch GetTouch(int index) => touches[index];
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.Error.WriteLine(message);
}

public static class Application
{
    static string path;
    public static bool quitRequested;

    // A folder of the user's application data named after the game, made when asked, unless the host points it elsewhere.
    public static string persistentDataPath
    {
        get => Directory.CreateDirectory(path ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "Plateformes")).FullName;
        set => path = value;
    }

    public static void Quit() => quitRequested = true;
}

public class AudioClip : Object { }

public class Material : Object { }

public class Sprite : Object { }

public class AudioListener : Behaviour { }

public class Camera : Behaviour { }

public class Renderer : Component
{
    public Material material;
}

public class AudioSource : Behaviour
{
    public AudioClip lastPlayed;

    public void PlayOneShot(AudioClip clip)
    {
        lastPlayed = clip;
        Console.WriteLine("sound: " + clip.name);
    }
}

public class Animation : Behaviour
{
    public bool isPlaying;

    public void Play()
    {
        isPlaying = true;
        Console.WriteLine("animation: " + gameObject.name);
    }
}
