using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example as a player does: typed commands after Program.Start.</summary>
static class Game
{
    public static string Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Command(command);
        }
        return Program.Screen();
    }

    /// <summary>Runs the commands and returns what Debug.Log printed meanwhile.</summary>
    public static string Log(params string[] commands)
    {
        return Log(() => Do(commands));
    }

    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    public static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
