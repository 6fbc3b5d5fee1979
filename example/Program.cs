using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: plays the engine's part. Each line typed is a button's click (a public method of a
// behaviour in the scene, with a whole number after it where it takes one), `back` presses the back
// key, an empty line lets time pass; then 1.5 s of frames run and the screen is printed.
Scenes.Register();
SceneManager.LoadScene("Home");
Step("");
for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
{
    Step(line);
}

static void Step(string line)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) { }
    else if (words[0] == "back") { Engine.PressBack(); }
    else { Click(words); }
    Engine.Run(1.5f);
    if (!Engine.quit) { Show(); }
}

static void Click(string[] words)
{
    foreach (MonoBehaviour b in Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<MonoBehaviour>()))
    {
        MethodInfo m = b.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        if (m == null) { continue; }
        object[] args = words.Skip(1).Select(w => int.TryParse(w, out int n) ? (object)n : null).ToArray();
        if (args.Length == m.GetParameters().Length && !args.Contains(null)) { Engine.Call(b, m, args); }
        else { Console.WriteLine(m.Name + " takes " + m.GetParameters().Length + " whole number(s)"); }
        return;
    }
    Console.WriteLine("no button calls " + words[0]);
}

static void Show()
{
    Console.WriteLine("== " + Engine.scene + " == mixer: " + string.Join(", ", Scenes.mixer.levels.Select(l => l.Key + " " + l.Value.ToString("0.#"))));
    foreach (GameObject o in Engine.objects.Where(o => o.activeSelf))
    {
        string shown = string.Concat(o.GetComponents<Component>().Select(c => c switch
        {
            Text t => " \"" + t.text + "\" " + t.color,
            Image i => " " + i.color,
            Camera cam => " " + cam.backgroundColor,
            Animation a when a.played != null => " " + a.played + (a[a.played].speed < 0 ? " backwards" : ""),
            AudioSource s => s.isPlaying ? " playing" : " stopped",
            _ => ""
        }));
        Console.WriteLine("  " + o.name + shown);
    }
}
