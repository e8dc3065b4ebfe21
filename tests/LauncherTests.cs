/*
 * Runs the example program end to end in a temporary folder, one per test. Each run writes the
 * version file, makes Work current and captures standard output. It passes launcher fields as
 * Name=value arguments and buttons as input lines. Tests then check the printed screens, the save
 * read back through SaveSystem and the files on disk.
 */
using System.IO.Compression;
using Xunit;

// One class, so that no two tests run at once.
public class LauncherTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own temporary root.
    /// </summary>
    readonly string root = Directory.CreateTempSubdirectory().FullName;
    string Work => Path.Combine(root, "work");
    string Temp => Path.Combine(root, "temp");
    string Save => Path.Combine(Work, "C:/Users/Public/RizzMaker/player.rzz");

    string Run(string version, string input, params string[] args)
    {
        File.WriteAllText(Path.Combine(root, "version.txt"), version);
        Directory.CreateDirectory(Work);
        // The current directory and Console output are process-wide, which is why these tests must
        // not run in parallel.
        Environment.CurrentDirectory = Work;
        var output = new StringWriter();
        Console.SetOut(output);
        // Version_Url and Temp_Path come first, so a test's own arguments can replace them. For
        // example, Version_Url=root points the request at a folder, File.ReadAllBytes throws, and
        // the stub reports ConnectionError.
        Program.Run(new[] { "Version_Url=" + new Uri(root + "/version.txt"), "Temp_Path=" + Temp }.Concat(args).ToArray(), new StringReader(input));
        return output.ToString();
    }

    static void Zip(string zip, string entry)
    {
        using var archive = ZipFile.Open(zip, ZipArchiveMode.Create);
        archive.CreateEntry(entry);
    }

    [Fact]
    public void FirstStartUpToDateSavesVersionAndClearsTemp()
    {
        Directory.CreateDirectory(Path.Combine(Temp, "old"));
        string screen = Run("0.0.1\n", "");
        Assert.Contains("Kb: Current Version | Launcher_Version: 0.0.1 | New_Version: False | Button_Games: True", screen);
        Assert.Equal("0.0.1", SaveSystem.LoadPlayer().Version_Launcher);
        Assert.False(Directory.Exists(Temp));
    }

    [Fact]
    public void FailedRequestsNeitherPromptAnUpdateNorLeaveTheSpinner()
    {
        Assert.Contains("New_Version: False | Button_Games: True", Run("", "", "Version_Url=" + root));
        // Download_Url is the root folder as well, so the download fails too, and no screen may
        // still show the spinner.
        Assert.DoesNotContain("Loading: True", Run("0.0.2", "StartDownload", "Download_Url=" + root));
    }

    [Fact]
    public void NewVersionDownloadsUnpacksAndSaves()
    {
        string pack = Path.Combine(root, "pack/RizzMaker-Test");
        Directory.CreateDirectory(Path.Combine(pack, "RizzMakerProgram_Data"));
        Zip(Path.Combine(pack, "UnityDll.zip"), "UnityPlayer.dll");
        Zip(Path.Combine(pack, "RizzMakerProgram_Data/sharedassets0.assets.resS.zip"), "sharedassets0.assets.resS");
        // Zipping the parent puts the package folder, with its two inner zips, under
        // RizzMaker-Test/ inside update.zip.
        ZipFile.CreateFromDirectory(Path.GetDirectoryName(pack), Path.Combine(root, "update.zip"));
        string screen = Run("0.0.2", "StartDownload", "Download_Url=" + new Uri(root + "/update.zip"));
        Assert.Contains("Kb: Download Patch : 0 % | Launcher_Version: 0.0.1 | New_Version: True", screen);
        Assert.Contains("Launcher_Version: 0.0.2 | New_Version: True | Button_Games: False | Loading: True", screen);
        string folder = Path.Combine(Temp, "RizzMaker-Test");
        // The exact list expects the inner zips to be unpacked and gone, leaving only their
        // entries.
        Assert.Equal(new[] { "RizzMakerProgram_Data/sharedassets0.assets.resS", "UnityPlayer.dll" },
            Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(file => Path.GetRelativePath(folder, file)).Order());
        PlayerData saved = SaveSystem.LoadPlayer();
        Assert.Equal(("0.0.2", true, Work), (saved.Version_Launcher, saved.New_Launcher, saved.Initial_Path));
    }

    [Fact]
    public void NewLauncherCopiesItselfIntoInitialPath()
    {
        string install = Path.Combine(root, "install");
        Directory.CreateDirectory(Path.Combine(Work, "sub"));
        File.WriteAllText(Path.Combine(Work, "sub/inner.txt"), "inner");
        Directory.CreateDirectory(Path.GetDirectoryName(Save));
        // Seeds a save asking for a copy into install; the nested file in Work checks that
        // subfolders are copied.
        File.WriteAllText(Save, $"{{\"New_Launcher\":true,\"Initial_Path\":\"{install}\"}}");
        Run("", "");
        Assert.Equal("inner", File.ReadAllText(Path.Combine(install, "sub/inner.txt")));
        Assert.False(SaveSystem.LoadPlayer().New_Launcher);
    }

    [Fact]
    public void LinkButtonsOpenTheirOwnUrls()
    {
        string screen = Run("0.0.1", "WebSite\nNews1\nNews2\nFacebook\nDiscord\nYoutube",
            "Web_Site=w", "News_1=n1", "News_2=n2", "Social_1=s1", "Social_2=s2", "Social_3=s3");
        // Only OpenURL lines count, in order, so each button must open its own field's URL once.
        Assert.Equal(new[] { "w", "n1", "n2", "s1", "s2", "s3" }.Select(url => "OpenURL: " + url),
            screen.Split('\n').Where(line => line.StartsWith("OpenURL: ")));
    }

    [Fact]
    public void MalformedSaveLoadsAsNothingAndTheCheckGoesOn()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Save));
        File.WriteAllText(Save, "{not json");
        Assert.Contains("New_Version: True", Run("0.0.1", ""));
    }
}
