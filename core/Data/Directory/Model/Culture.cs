/*
 * A culture record with name, display name and ISO code. New instances start enabled, and
 * IsEnabled mirrors EnabledFlag.
 */
using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class Culture : Record, ICulture, IEnabled
{
    public string Name { get; set; }

    public string DisplayName { get; set; }

    public string Iso2Code { get; set; }

    public bool EnabledFlag { get; set; } = true;

    public bool IsEnabled => EnabledFlag;
}
