/*
 * A currency record with name, code and symbol. New instances start enabled, and IsEnabled mirrors
 * EnabledFlag.
 */
using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class Currency : Record, ICurrency, IEnabled
{
    public string Name { get; set; }

    public string Code { get; set; }

    public string Symbol { get; set; }

    public bool EnabledFlag { get; set; } = true;

    public bool IsEnabled => EnabledFlag;
}
