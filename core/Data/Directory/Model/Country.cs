/*
 * A country record with a name and two-letter ISO code. It starts enabled, and IsEnabled mirrors
 * EnabledFlag.
 */
using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class Country : Record, ICountry, IEnabled
{
    public string Name { get; set; }

    public string IsoCode2 { get; set; }

    public bool EnabledFlag { get; set; } = true;

    public bool IsEnabled => EnabledFlag;
}
