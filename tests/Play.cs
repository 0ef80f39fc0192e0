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

    public Play(bool start = true, bool online = false)
    {
        Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        UnityEngine.Random.queued.Clear();
        Application.quitRequested = false;
        Application.openedUrls.Clear();
        PlayerPrefs.path = prefs;
        Console.SetOut(log);
        Console.SetError(log);
        if (start) Start();
    }

    public void Start()
    {
        Engine.Quit();
        Scene.Build();
        Engine.Step(0.02f);
    }

    public string Log { get { return log.ToString(); } }
    public void Wait(float seconds) { Engine.Run(seconds); }

    /// <summary>Runs frames, giving the network real time, until the condition holds (or fails after ten seconds).</summary>
    public void Until(System.Func<bool> condition, string what)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > 10) throw new System.TimeoutException("never: " + what + "\n" + Show());
            Engine.Step(0.02f);
            System.Threading.Thread.Sleep(5);
        }
    }
    public void Call(string target, params string[] args) { Engine.Execute(() => Program.Call(target, args)); }
    public void Run(string command) { Engine.Execute(() => Program.Run(command)); }
    public string Show() { return Program.Show(); }
    /// <summary>The next dice rolls (and any other Random.Range(int, int)) come in this order.</summary>
    public void Dice(params int[] values) { foreach (int v in values) UnityEngine.Random.queued.Enqueue(v); }

    public void Dispose()
    {
        Engine.Quit();
        Console.SetOut(console);
        Console.SetError(errors);
        File.Delete(prefs);
    }
}
