// The start: plays the host's part from the "Menu" scene, one command a line from standard input, until its end or until
// the game quits. An optional first argument seeds Random, so that a run can be repeated.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

Host.Register();
if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
SceneManager.LoadScene("Menu");
Engine.Frame();
Console.WriteLine(Host.Screen());
string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
    Console.WriteLine(Host.Command(line) ? Host.Screen() : Host.Usage);
