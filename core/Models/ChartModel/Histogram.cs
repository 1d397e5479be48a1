namespace ElviLor.Models.ChartModel;

/// <summary>Counts by bucket, for a chart.</summary>
public class Histogram : Dictionary<string, long>
{
}
