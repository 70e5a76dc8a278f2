/*
 * Holds a stock-out header made only of strings. depidO and depidT are separate department fields,
 * and editdate is text, not a DateTime.
 */
namespace PrivaLia
{
    public class stockOutMod
    {
        public string serial { get; set; }
        public string stockname { get; set; }
        public string editer { get; set; }
        public string editdate { get; set; }
        public string stockoutstatus { get; set; }
        public string depidO { get; set; }
        public string depidT { get; set; }
    }
}
