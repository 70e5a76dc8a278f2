namespace PrivaLia
{
    /// <summary>
    /// Task counters for the menu badges; new* holds new tasks and the matching plain name holds
    /// the total. All counts are strings, so an empty value is not zero until parsed.
    /// </summary>
    public class TaskCountMod
    {
        public string newddcount { get; set; }
        public string newpdcount { get; set; }
        public string newstockcount { get; set; }
        public string newonsalecount { get; set; }
        public string newchangewarecount { get; set; }
        public string accheckwarehousenew { get; set; }
        public string ddcount { get; set; }
        public string pdcount { get; set; }
        public string stockcount { get; set; }
        public string onsalecount { get; set; }
        public string changewarecount { get; set; }
        public string accheckwarehouseall { get; set; }
        /// <summary>
        /// assistcount is paired with newassitcount; keep that spelling when mapping.
        /// </summary>
        public string assistcount { get; set; }
        public string newassitcount { get; set; }
    }
}
