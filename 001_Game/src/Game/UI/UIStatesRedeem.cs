/*
 * Names the redeem UI states as fixed integers, from None = 0 to 6.
 */
namespace Game.UI
{
    public enum UIStatesRedeem
    { 
        None = 0,
        Sure = 1,
        Code = 2,
        InvalidCode = 3,
        Enjoy = 4,
        FacebookShare = 5,
        TwitterShare = 6
    }
}
