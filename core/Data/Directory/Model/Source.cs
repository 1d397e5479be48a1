/*
 * A source record identified by name. New instances start enabled, and IsEnabled mirrors
 * EnabledFlag.
 */
using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class Source : Record, ISource, IEnabled
{
    public string Name { get; set; }

    public bool EnabledFlag { get; set; } = true;

    public bool IsEnabled => EnabledFlag;
}
