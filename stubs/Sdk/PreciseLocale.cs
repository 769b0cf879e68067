// Stand-in for the PreciseLocale plugin (device region); not the plugin's code.
using System;
using System.Globalization;
using UnityEngine;

public static class PreciseLocale
{
    // Host side: when set, GetRegion answers this instead of the machine's region.
    public static string Region;

    static PreciseLocale()
    {
        Host.Reset += () => Region = null;
    }

    public static string GetRegion()
    {
        string region = Region;
        if (region == null)
        {
            region = RegionInfo.CurrentRegion.TwoLetterISORegionName;
            // The invariant culture answers "IV", which is no country.
            if (region == "IV")
            {
                region = "US";
            }
        }
        Console.WriteLine("[PreciseLocale] GetRegion " + region);
        return region;
    }
}
