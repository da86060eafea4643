// Starts the game on the engine stand-in and plays the commands typed on standard input.
using System;
using UnityEngine;

Host.Start();
string line;
while (!Application.quit && (line = Console.ReadLine()) != null)
{
    try
    {
        Host.Run(line);
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
    }
}
