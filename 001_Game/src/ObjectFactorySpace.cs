/// <summary>
/// Space in which spawn placement values are applied.
/// </summary>
public enum ObjectFactorySpace
{
    /// <summary>
    /// None matches neither branch in Spawn, so that placement value is left unapplied.
    /// </summary>
    None = 0,
    World = 1,
    Local = 2
}
