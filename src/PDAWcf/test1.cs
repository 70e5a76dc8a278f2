/*
 * Declares a plain class with three string properties, a, b and c, and no behaviour.
 */
namespace PDAWcf
{
    public class test1
    {
        public string a { get; set; }
        public string b { get; set; }
        public string c { get; set; }
    }
}
