// The host's part: plays Unity's role for the game. It creates the start scene's object (a
// GameObject with Model.Launcher), runs frames in real time through the engine stand-in, takes the
// player's input as typed commands and prints the screen as text. It ends when the game quits.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    const string Help = "commands: show | click PATH | type PATH = TEXT | toggle PATH | hold PATH | drag PATH -> PATH | focus off|on | wait SECONDS | quit";
    /// <summary>
    /// The reader thread fills this queue and the main loop drains it. CompleteAdding at end of
    /// input lets the loop see that no more commands will come.
    /// </summary>
    static readonly BlockingCollection<string> commands = new BlockingCollection<string>();
    static readonly Stopwatch clock = Stopwatch.StartNew();
    /// <summary>
    /// Clock time of the previous frame. It starts at 0, so the first frame's delta is the time
    /// since the clock started.
    /// </summary>
    static double last;

    static void Main()
    {
        new GameObject("Launcher").AddComponent<Model.Launcher>();
        // A background thread does not keep the process alive, so a ReadLine still blocking after
        // Main returns does not stop the exit.
        new Thread(ReadCommands) { IsBackground = true }.Start();
        Console.WriteLine(Help);
        while (!Application.quitRequested)
        {
            Frame();
            // Waiting at most 30 ms keeps frames running about every 30 ms while idle. Once input
            // has ended and the queue is empty, the loop stops even though the game has not quit.
            if (commands.TryTake(out var line, 30)) Run(line.Trim());
            else if (commands.IsCompleted) break;
        }
    }

    static void ReadCommands()
    {
        string line;
        while ((line = Console.ReadLine()) != null) commands.Add(line);
        commands.CompleteAdding();
    }

    static void Frame()
    {
        double now = clock.Elapsed.TotalSeconds;
        // For example, with the previous frame at 1.20 s and now at 1.23 s, the frame gets a delta
        // of 0.03.
        EngineHost.RunFrame((float)(now - last));
        last = now;
    }

    static void Wait(double seconds)
    {
        // Frames keep running about every 30 ms until the deadline, and stop early if the game
        // requests quit. Zero or negative seconds run no frame.
        double end = clock.Elapsed.TotalSeconds + seconds;
        while (clock.Elapsed.TotalSeconds < end && !Application.quitRequested)
        {
            Thread.Sleep(30);
            Frame();
        }
    }

    static void Run(string line)
    {
        // Blank lines and lines starting with # are skipped without being echoed.
        if (line.Length == 0 || line.StartsWith("#")) return;
        Console.WriteLine("> " + line);
        // The verb is the text before the first space. For example, "type A/B = hi" gives verb
        // "type" and rest "A/B = hi".
        string verb = line.Split(' ')[0], rest = line.Substring(verb.Length).Trim();
        switch (verb)
        {
            case "show":
                Console.Write(EngineHost.Dump(Model.IO.gui.transform));
                return;
            case "click":
                With(rest, EngineHost.Click);
                return;
            case "type":
                int equals = rest.IndexOf(" = ", StringComparison.Ordinal);
                // A break here falls through to the unknown-command message.
                if (equals < 0) break;
                // The text is everything after the first " = ", so "Form/Name = a = b" types "a =
                // b".
                With(rest.Substring(0, equals), go => go.GetComponent<InputField>().text = rest.Substring(equals + 3));
                return;
            case "toggle":
                With(rest, go => go.GetComponent<Toggle>().isOn = !go.GetComponent<Toggle>().isOn);
                return;
            case "hold":
                With(rest, go =>
                {
                    EngineHost.PointerDown(go);
                    // Holding for 1.5 s of frames is longer than LongClickButton's default
                    // holdTime of 1 s.
                    Wait(1.5);
                    EngineHost.PointerUp(go);
                });
                return;
            case "drag":
                var ends = rest.Split(" -> ");
                if (ends.Length != 2) break;
                // Both paths must resolve. The drag ends at the screen point of the target object.
                With(ends[0], from => With(ends[1], to => EngineHost.Drag(from, EngineHost.ScreenPoint(to))));
                return;
            // The when guards send a focus with any other word, or a wait with an unparsable
            // number, to the unknown-command message.
            case "focus" when rest == "off" || rest == "on":
                EngineHost.SendFocus(rest == "on");
                return;
            // The invariant culture makes "0.5" parse the same way under every locale.
            case "wait" when double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds):
                Wait(seconds);
                return;
            case "quit":
                Application.Quit();
                return;
        }
        Console.WriteLine("unknown command: " + line + "\n" + Help);
    }

    /// <summary>Finds an active object by its path as show prints it, e.g. MainPanel/Node1Btn.</summary>
    static void With(string path, Action<GameObject> action)
    {
        Transform t = Model.IO.gui.transform;
        foreach (var name in path.Split('/'))
        {
            // Each path segment takes the first child with that name. When none matches,
            // FirstOrDefault gives a default tuple whose Item2 is null, and the walk stops.
            t = EngineHost.Children(t).FirstOrDefault(c => c.Item1 == name).Item2;
            if (t == null) break;
        }
        if (t == null) Console.WriteLine("no such object: " + path);
        else
        {
            try
            {
                action(t.gameObject);
            }
            catch (NullReferenceException)
            {
                // A missing component, as with toggling a button, gives null, and the resulting
                // NullReferenceException is reported here instead of ending the program.
                Console.WriteLine("not that kind of object: " + path);
            }
        }
    }
}
