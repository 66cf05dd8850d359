namespace LorlaZa.Data.Stackmob.API
{
    /// <summary>
    /// Per-request options. IsHttps is what the request asked for; the address used is
    /// StackMob.BaseUrl, scheme included.
    /// </summary>
    public class StackMobOptions
    {
        public bool IsHttps { get; private set; }

        public static StackMobOptions Https(bool https)
        {
            return new StackMobOptions().WithHttps(https);
        }

        public StackMobOptions WithHttps(bool https)
        {
            IsHttps = https;
            return this;
        }
    }
}
