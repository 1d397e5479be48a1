using ElviLor.Abstractions.Types;

namespace ElviLor.Components.Constants;

/// <summary>The components the engine's own records use, by the Guid of their registration.</summary>
public static class CarbonComponents
{
    public static readonly GuidString TabularReportComponentGuid = GuidString.Parse("5b0c9e1e-8a43-4d5e-9a39-2f1a7a6d0c01");
}
