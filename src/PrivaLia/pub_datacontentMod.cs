/*
 * Holds a name and value pair as two strings. Nothing enforces unique names or non-null values.
 */
namespace PrivaLia
{
    public class pub_datacontentMod
    {
        public string dataname { get; set; }
        public string datavalue { get; set; }
    }
}
