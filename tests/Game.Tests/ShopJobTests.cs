using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Saves made by playing: through the tutorial, merging capsules up to 5 and then 7 opened kinds.
public static class ShopSaves
{
    public const string Tutorial = IsolatedGame.ReadComics + ";wait 1;tap Capsule 1;wait 3;tap Capsule 1;wait 3;drag Cat 2 Cat 1;wait 2;press BasePopup.PressYes;press BasePopup.PressYes";

    static readonly Lazy<string> five = new Lazy<string>(() => PlayTo(null, 5));
    static readonly Lazy<string> seven = new Lazy<string>(() => PlayTo(five.Value, 7));

    public static string Five { get { return Copy(five.Value); } }
    public static string Seven { get { return Copy(seven.Value); } }

    static string Copy(string from)
    {
        var save = GameRun.NewSave();
        foreach (var file in Directory.GetFiles(from))
        {
            File.Copy(file, Path.Combine(save, Path.GetFileName(file)));
        }
        return save;
    }

    static string PlayTo(string from, int kinds)
    {
        var save = from == null ? GameRun.NewSave() : Copy(from);
        var game = new IsolatedGame(save);
        game.Run(from == null ? Tutorial : "wait 3");
        for (var step = 0; game.Static("PlayerData", "PlayerProgressData").GetCountOpenedCats() < kinds; step++)
        {
            var screen = game.Run("show");
            if (step > 1500) throw new Exception(screen);
            var cats = Cats(screen);
            var pair = cats.GroupBy(x => x).OrderBy(x => x.Key).FirstOrDefault(x => x.Count() > 1);
            if (Popups(screen).Length > 0) game.Run("press BasePopup.PressYes");
            else if (Count(screen, "capsules") > 0) game.Run("tap Capsule 1;wait 0.5");
            else if (pair != null) game.Run("drag Cat " + (cats.LastIndexOf(pair.Key) + 1) + " Cat " + (cats.IndexOf(pair.Key) + 1));
            else game.Run("wait 5");
        }
        game.Run("wait 2");
        game.Quit();
        return save;
    }

    public static System.Collections.Generic.List<int> Cats(string screen)
    {
        var line = Regex.Match(screen, @"creature order \(Cat N\):(.*)").Groups[1].Value;
        return Regex.Matches(line, @"=kind (\d+)").Select(x => int.Parse(x.Groups[1].Value)).ToList();
    }

    public static string[] Popups(string screen)
    {
        var line = Regex.Matches(screen, @"popups:(.*)").Last().Groups[1].Value;
        return line.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
    }

    public static double Count(string screen, string name)
    {
        return double.Parse(Regex.Matches(screen, name + @": ([\d.]+)").Last().Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
    }
}

public class ShopJobTests
{
    [Fact]
    public void Probe()
    {
        var game = new IsolatedGame(ShopSaves.Seven);
        var screen = game.Run("wait 3;show");
        game.Quit();
        Assert.Contains("kind", screen);
    }
}
