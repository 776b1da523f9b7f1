using System;
using UnityEngine;

/// <summary>
/// Starts the game at its main menu and plays it from commands typed on standard input.
/// </summary>
internal static class Program
{
    private static void Main()
    {
        Host.Paced = true;
        Host.Start();
        Console.WriteLine(Host.Screen());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            Console.WriteLine(Host.Execute(line));
        Host.Stop();
    }
}
