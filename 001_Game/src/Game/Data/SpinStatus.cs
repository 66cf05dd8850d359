namespace Game.Data
{
    /// <summary>
    /// User's spin status.
    /// </summary>
    public enum SpinStatus
    { 
        /// <summary>
        /// A user who can still spin.
        /// </summary>
        Spinnable = 0,
        /// <summary> Spin remains to redeem. </summary>
        Redeemable = 1,
        /// <summary> Everything is redeemed. </summary>
        Redeemed = 2
    }
}
