using System.Globalization;

public static class GameHelper
{
    private static readonly string[] Suffixes = { "", "K", "M", "B", "T", "Qa", "Qi", "Sx", "Sp", "Oc", "No", "Dc" };

    /// <summary>
    /// Money text: short (1.5K, 2.3M) when isShort, else the whole number with thousands
    /// separators (1,234,567); small values keep one decimal (2.5).
    /// </summary>
    public static string FormatPrice(double value, bool isShort = false)
    {
        if (value < 1000)
            return value.ToString("0.#", CultureInfo.InvariantCulture);
        if (!isShort)
            return value.ToString("#,0", CultureInfo.InvariantCulture);

        int index = 0;
        while (value >= 1000 && index < Suffixes.Length - 1)
        {
            value /= 1000;
            index++;
        }
        return value.ToString("0.#", CultureInfo.InvariantCulture) + Suffixes[index];
    }

    public static string GetTimeStringLikeTimer(int hours, int minutes, int seconds)
    {
        return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
    }
}
