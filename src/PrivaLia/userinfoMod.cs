/*
 * Holds a login identity as three strings. id and loginid are distinct fields, and both stay null
 * until set.
 */
namespace PrivaLia
{
    public class userinfoMod
    {
        public string id { get; set; }
        public string loginid { get; set; }
        public string loginname { get; set; }
    }
}
