/*
 * Holds a part with its amount and new slot as string properties. wareamount is text, so it needs
 * parsing before any arithmetic.
 */
namespace PrivaLia
{
    public class warehouseFitMod
    {

        public string fittingscoding { get; set; }
        public string fittingsname { get; set; }
        public string wareamount { get; set; }
        public string carmodel { get; set; }
        public string newwarehouse { get; set; }
        public string oemcode { get; set; }
        public string factoryclass { get; set; }
    }
}
