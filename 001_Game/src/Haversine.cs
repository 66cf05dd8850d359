using System;

/// <summary>
/// Haver sine formula
/// R = earth’s radius (mean radius = 6,371km)
/// Δlat = lat2− lat1
/// Δlong = long2− long1
/// a = sin²(Δlat/2) + cos(lat1).cos(lat2).sin²(Δlong/2)
/// c = 2.atan2(√a, √(1−a))
/// d = R.c
/// </summary>
class Haversine
{
    public Haversine() {}


    public static double Distance(GeoPoint pos1, GeoPoint pos2, DistanceType type)
    {

        // The radius sets the unit: 3960 gives miles, and any other DistanceType gives kilometres
        // from 6371.
        double radius = (type == DistanceType.Miles) ? 3960 : 6371;
        double dlat = ToRadian(pos2.latitude - pos1.latitude);
        double dlon = ToRadian(pos2.longitude - pos1.longitude);
        double a = (Math.Sin(dlat / 2) * Math.Sin(dlat / 2)) + Math.Cos(ToRadian(pos1.latitude)) * Math.Cos(ToRadian(pos2.latitude)) * (Math.Sin(dlon / 2) * Math.Sin(dlon / 2));
        // Clamping keeps rounding from pushing sqrt(a) past 1, which would make Asin return NaN.
        // For points 1° of latitude apart, c ≈ 0.01745 and d ≈ 111.2 km.
        double c = 2 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        double d = radius * c;

        // KM = 6371 * c
        // Miles = 3960 * c
        return d;
    }

    public static float Distancef(GeoPoint pos1, GeoPoint pos2, DistanceType type)
    {
        return (float)Distance(pos1, pos2, type);
    }



    private static double ToRadian(double val)
    {
        return (Math.PI / 180) * val;
    }
}
