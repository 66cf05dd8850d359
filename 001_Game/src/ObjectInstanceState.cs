/// <summary>
/// Pooling state of an object factory instance.
/// </summary>
public enum ObjectInstanceState
{
    /// <summary>
    /// Pooled is 0 and is the default value, so new instances start out available.
    /// </summary>
    Pooled = 0,
    Spawned = 1
}
