namespace LorlaZa.Data.Stackmob.Exception
{
    /// <summary>
    /// A failed StackMob call: an unsent request, or a response the callback treats as failure. Written
    /// with System.Exception, because inside LorlaZa.Data.Stackmob the simple name Exception is this
    /// namespace.
    /// </summary>
    public class StackMobException : System.Exception
    {
        public StackMobException(string message) : base(message)
        {
        }
    }
}
