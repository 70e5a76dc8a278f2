/*
 * Three plain data holders for shipping goods out: a flat line record that combines bill,
 * customer, packing and part fields; a print header with fees and payer flags; and a print sheet
 * made only of strings. None of them has behavior. Counts and serials in the first two types are
 * ints that start at 0, money fields are decimals that start at 0, and flags are bools that start
 * false. An unset field therefore cannot be told apart from a real zero or false.
 */
using ModBase.Mod;

namespace PrivaLia
{
    #region 出货仓库
    /// <summary>
    /// Bill-level fields such as billno, accid and the transport settings sit beside part-level
    /// fields such as fittingscoding, unit and warehouse in one flat type. Nothing here links them
    /// or checks one against another.
    /// </summary>
    public class FuHuoCKMod
    {
        public string billno { get; set; }
        public int accid { get; set; }
        public string accname { get; set; }
        public string deliverylocation { get; set; }
        public string sendtime { get; set; }
        public string delivermodality { get; set; }
        public string transplanname { get; set; }
        /// <summary>
        /// stockedcounts and stockcounts are ints, unlike the string counts in StockUpMod, so they
        /// compare directly. No rule here keeps stockedcounts at or below stockcounts.
        /// </summary>
        public int stockedcounts { get; set; }
        public int stockcounts { get; set; }
        public int transportserial { get; set; }
        public string billway { get; set; }
        public string selltype { get; set; }
        public string packboxno { get; set; }
        public int packcount { get; set; }
        public bool isdxbox { get; set; }
        public bool isgroup { get; set; }
        public bool isinform { get; set; }
        public string packer { get; set; }
        /// <summary>
        /// packagepayer, transportpayer, citytransportpayer and handlingpayer are independent
        /// bools. Each starts false, and setting one does not affect the others.
        /// </summary>
        public bool packagepayer { get; set; }
        public bool transportpayer { get; set; }
        public bool citytransportpayer { get; set; }
        public bool handlingpayer { get; set; }
        public string checkdep { get; set; }
        public string stocktype { get; set; }
        public string fittingscoding { get; set; }
        public int payedcount { get; set; }
        public string fittingsname { get; set; }
        public string unit { get; set; }
        public int billserial { get; set; }
        public string originalparts { get; set; }
        public string factoryclass { get; set; }
        public string factoryclassscan { get; set; }
        public string oemcode { get; set; }
        public string carmodel { get; set; }
        public string warehouse { get; set; }
        public int kds { get; set; }
        public int ybhwzxs { get; set; }
        public int yfhlbs { get; set; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string brandclassname { get; set; }
    }
    #endregion
    #region 出货仓库打印
    /// <summary>
    /// billsum, adjust, packfeesum, handlingcharge and amountinsured are decimals, so adding or
    /// subtracting them avoids binary floating-point rounding. This type stores them only and never
    /// combines them.
    /// </summary>
    public class FuHuoCKDYMod
    {
        public string billway { get; set; }
        public bool snrc { get; set; }
        public decimal billsum { get; set; }
        public decimal adjust { get; set; }
        public bool packagepayer { get; set; }
        public decimal packfeesum { get; set; }
        public bool handlingpayer { get; set; }
        public decimal handlingcharge { get; set; }
        public string sendway { get; set; }
        public decimal amountinsured { get; set; }
        public int accid { get; set; }
        public string accname { get; set; }
        public string depids { get; set; }
        /// <summary>
        /// Daefat is a bool, while its companion contact and address fields are separate strings
        /// that are not cleared or required when the flag changes.
        /// </summary>
        public bool Daefat { get; set; }
        public string DaefatLinkman { get; set; }
        public string DaefatTelephone { get; set; }
        public string biller { get; set; }
        public string buyer { get; set; }
        public string telephone { get; set; }
        public string remark { get; set; }
        public string ADDRESS { get; set; }
        public string SendPlace { get; set; }
        public string sendware { get; set; }
        public int transportserial { get; set; }
        public int packcount { get; set; }
        public string transplanname { get; set; }
        public bool isdxbox { get; set; }
        public bool transportpayer { get; set; }
        public string DaefatAdress { get; set; }
        public int inceptserial { get; set; }
        public string depname { get; set; }
        public string transphone { get; set; }
    }
    #endregion

    #region 出货单打印
    /// <summary>
    /// Every property is a string, so any number, amount or flag has to be formatted as text before
    /// it is assigned. This type does no conversion.
    /// </summary>
    public class FuHuoDYData
    {
        public string shgsm { set; get; }
        public string shr { set; get; }
        public string shTel { set; get; }
        public string shdz { set; get; }
        public string shjs { set; get; }
        public string fhccm { set; get; }
        public string erwm { set; get; }
        public string dsje { set; get; }
        public string dsjebz { set; get; }
        public string yfffbz { set; get; }
        public string bjje { set; get; }
        public string fhgsm { set; get; }
        public string kdr { set; get; }
        public string fhTel { set; get; }
        public string fhr { set; get; }
        public string ckkf { set; get; }
        public string dbr { set; get; }
        public string kdbz { set; get; }
        public string tsxx { set; get; }
        public string khm { set; get; }
        public string bm { set; get; }
        public string fhcw { set; get; }
        public string fhd { set; get; }
        /// <summary>
        /// dyFlag is a string, not a bool, so code that tests it has to compare text.
        /// </summary>
        public string dyFlag { set; get; }
    }
    #endregion
    
}
