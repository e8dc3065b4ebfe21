// Plays the engine's and the scene's part for the launcher: lays out the scene, runs the frames,
// prints the screen and presses the buttons named on standard input.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args) => Run(args, Console.In);

    public static void Run(string[] args, TextReader input)
    {
        // Both scripts share one object, which is also each Target, so either script can find both
        // components on it.
        var holder = new GameObject();
        var player = holder.AddComponent<Player>();
        var launcher = holder.AddComponent<Launcher>();
        player.Target = launcher.Target = holder;
        launcher.Progress_Bar = new GameObject().AddComponent<Slider>();
        launcher.Kb = new GameObject().AddComponent<Text>();
        launcher.Launcher_Version = new GameObject().AddComponent<Text>();
        launcher.New_Version = new GameObject();
        launcher.Button_Games = new GameObject();
        launcher.Loading = new GameObject().transform;
        foreach (var hidden in new[] { launcher.New_Version, launcher.Button_Games, launcher.Loading.gameObject }) hidden.SetActive(false);
        foreach (string arg in args)
        {
            // Each Name=value argument sets that public field of Launcher, and later ones
            // overwrite earlier ones; Split keeps any further '=' in the value, so "Web_Site=a=b"
            // sets "a=b". An argument with no '=' or an unknown name throws.
            string[] pair = arg.Split('=', 2);
            typeof(Launcher).GetField(pair[0]).SetValue(launcher, pair[1]);
        }
        var buttons = new Dictionary<string, UnityAction>
        {
            ["StartDownload"] = launcher.StartDownload, ["WebSite"] = launcher.WebSite, ["News1"] = launcher.News1,
            ["News2"] = launcher.News2, ["Facebook"] = launcher.Facebook, ["Discord"] = launcher.Discord, ["Youtube"] = launcher.Youtube,
        };

        bool quit = false;
        Application.quitting += () => quit = true;
        while (!quit)
        {
            Thread.Sleep(16);
            // Frames tick about every 16 ms while a coroutine waits; the screen shows only when
            // none is left and no quit has been raised.
            if (MonoBehaviour.Frame(player, launcher) || quit) continue;
            // The last coroutine step ran after Update, so this extra frame lets Update see its
            // result before the screen is printed.
            MonoBehaviour.Frame(player, launcher);
            Console.WriteLine($"Kb: {launcher.Kb.text} | Launcher_Version: {launcher.Launcher_Version.text} | New_Version: {launcher.New_Version.activeSelf}"
                + $" | Button_Games: {launcher.Button_Games.activeSelf} | Loading: {launcher.Loading.gameObject.activeSelf} {launcher.Loading.rotation}");
            // Each input line presses one button; end of input ends the run, so empty input shows
            // one screen.
            string name = input.ReadLine();
            if (name == null) break;
            if (buttons.TryGetValue(name.Trim(), out UnityAction button)) button();
            else Console.WriteLine("No button " + name);
        }
    }
}
