/// <summary>
/// Unit used for distances.
/// </summary>
public enum DistanceType
{
    /// <summary>
    /// Numeric values are fixed explicitly so that stored values keep their meaning.
    /// </summary>
    Miles = 0,
    Kilometers = 1
}
