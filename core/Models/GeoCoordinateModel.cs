namespace ElviLor.Models;

/// <summary>A place on the earth.</summary>
public class GeoCoordinateModel
{
    public double Latitude { get; set; }

    public double Longitude { get; set; }
}
