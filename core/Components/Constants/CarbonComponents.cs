/*
 * Holds the fixed registration Guids of the components the engine's own records use, each parsed
 * once when the class is first touched.
 */
using ElviLor.Abstractions.Types;

namespace ElviLor.Components.Constants;

/// <summary>The components the engine's own records use, by the Guid of their registration.</summary>
public static class CarbonComponents
{
    /// <summary>
    /// GuidString.Parse throws on text that is not a guid, so a mistyped literal in any of these
    /// fields makes the whole class fail to initialise.
    /// </summary>
    public static readonly GuidString DefaultFileComponentGuid = GuidString.Parse("f442e7cb-789b-45a0-bab3-d462f27ac37f");

    public static readonly GuidString DefaultMediaCollectionComponentGuid = GuidString.Parse("4a2ab604-5384-4e38-a778-b79559652030");

    public static readonly GuidString DefaultMessageChannelComponentGuid = GuidString.Parse("6cde4a2e-ffa1-4a81-b637-961e00803f81");

    public static readonly GuidString TabularReportComponentGuid = GuidString.Parse("5b0c9e1e-8a43-4d5e-9a39-2f1a7a6d0c01");
}
