using System.Collections.Generic;

/// <summary>
/// Region checks. The country list holds the two-letter regions where GDPR applies: the EU
/// members, the rest of the EEA, the UK and Switzerland.
/// </summary>
public static class SimpleLocalization
{
    private static readonly HashSet<string> _gdprRegions = new HashSet<string>
    {
        "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE",
        "IT", "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE",
        "IS", "LI", "NO",
        "GB", "CH"
    };

    public static bool IsInCountryList(string region)
    {
        return region != null && _gdprRegions.Contains(region.Trim().ToUpperInvariant());
    }
}
