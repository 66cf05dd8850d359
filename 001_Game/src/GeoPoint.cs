using System;

/// <summary>
/// A position on the earth in degrees, as Haversine measures it and LocationController keeps its
/// hotel and debug points.
/// </summary>
[Serializable]
public class GeoPoint
{
    public double latitude;
    public double longitude;

    public GeoPoint(double latitude, double longitude)
    {
        this.latitude = latitude;
        this.longitude = longitude;
    }
}
