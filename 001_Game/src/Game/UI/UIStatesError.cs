/*
 * Names the UI error kinds as fixed integer values, starting at None = 0.
 */
namespace Game.UI
{
    public enum UIStatesError
    { 
        None = 0,
        Connection = 1,
        GpsRedeem = 2,
        GpsSpin = 3,
        Location = 4,
        InvalidSpin = 5,
        Spin = 6
    }
}
