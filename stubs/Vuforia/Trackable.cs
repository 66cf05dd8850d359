// Stand-in for Vuforia's Trackable and Marker: the tracker's records of what it follows.
public interface Trackable
{
}

public interface Marker : Trackable
{
    int MarkerID { get; }
}
