// The helper every test starts from: a fresh scene built by the host's scene code, its own PlayerPrefs
// file, frames stepped on the engine clock, and what the game printed.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play : IDisposable
{
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out, errors = Console.Error;
    public readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    public Play(bool start = true)
    {
        PlayerPrefs.path = prefs;
        Console.SetOut(log);
        Console.SetError(log);
        if (start) Start();
    }

    public void Start()
    {
        Scene.Build();
        Engine.Step(0.02f);
    }

    public string Log { get { return log.ToString(); } }
    public void Wait(float seconds) { Engine.Run(seconds); }
    public object Call(string target, params string[] args) { return Program.Call(target, args); }
    public void Run(string command) { Program.Run(command); }

    public void Dispose()
    {
        Console.SetOut(console);
        Console.SetError(errors);
        File.Delete(prefs);
    }
}
