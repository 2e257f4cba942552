using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

// Reads what "show" printed; where a screen holds several shows, the last one counts unless said otherwise.
public static class Screen
{
    // The rest of the last line that starts with "name: ", or null.
    public static string Line(string screen, string name)
    {
        var line = screen.Split('\n').Select(x => x.TrimEnd('\r')).LastOrDefault(x => x.StartsWith(name + ": "));
        return line == null ? null : line.Substring(name.Length + 2);
    }

    // What follows the last "name:" anywhere in a line (e.g. "timeText" in "text timeText: 01:59"), trimmed.
    public static string Last(string screen, string name)
    {
        return Regex.Matches(screen, name + @": ?(.*)").Last().Groups[1].Value.Trim();
    }

    // The number Last starts with, its thousands commas dropped.
    public static double Number(string screen, string name)
    {
        return double.Parse(Regex.Match(Last(screen, name), @"^-?[\d,.]+").Value.Replace(",", ""), System.Globalization.CultureInfo.InvariantCulture);
    }

    public static int Capsules(string screen)
    {
        return int.Parse(Line(screen, "capsules"));
    }

    // Creature counts by kind, as "show" lists them.
    public static Dictionary<int, int> Kinds(string screen)
    {
        return Regex.Matches(Line(screen, "creatures"), @"kind (\d+) x(\d+)")
            .ToDictionary(x => int.Parse(x.Groups[1].Value), x => int.Parse(x.Groups[2].Value));
    }

    // The kinds of the creatures in their order for "tap Cat N" and "drag Cat N Cat M".
    public static List<int> Cats(string screen)
    {
        return Regex.Matches(Line(screen, "creature order (Cat N)"), @"=kind (\d+)").Select(x => int.Parse(x.Groups[1].Value)).ToList();
    }

    // The numbers of the creatures of a kind, for "tap Cat N" and "drag Cat N Cat M".
    public static int[] Numbers(string screen, int kind)
    {
        return Cats(screen).Select((x, i) => x == kind ? i + 1 : 0).Where(x => x > 0).ToArray();
    }

    public static int Kind(string screen, int kind)
    {
        return Cats(screen).Count(x => x == kind);
    }

    public static string[] Popups(string screen)
    {
        return Last(screen, "popups").Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
    }

    // The text of each shown Text of that name.
    public static string[] Texts(string screen, string name)
    {
        return Regex.Matches(screen, "text " + name + ": (.*)").Select(x => x.Groups[1].Value).ToArray();
    }
}
