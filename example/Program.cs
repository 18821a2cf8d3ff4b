using System;
using UnityEngine;

// Opens the menu, clicks Start, then plays the lines typed on standard input and prints the screen
Game.Start();
Console.WriteLine(Game.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (Game.Play(line))
        Console.WriteLine(Game.Screen());
    else
        Console.WriteLine($"can't read \"{line}\": expected <frames> [control[=x,y]] ...");
}
Engine.Quit();
