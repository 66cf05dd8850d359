/*
 * Custom attribute that attaches a name string to whatever element it marks.
 */
namespace PelviVio.Data
{
    public class DataObjectAttribute : System.Attribute
    {
        public DataObjectAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Set only by the constructor, with the value stored unchecked.
        /// </summary>
        public string Name { get; private set; }
    }
}
