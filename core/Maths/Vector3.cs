namespace ElviLor.Maths;

/// <summary>A point in space.</summary>
public struct Vector3
{
    public double X { get; set; }

    public double Y { get; set; }

    public double Z { get; set; }
}
