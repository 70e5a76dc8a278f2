/*
 * Tests picking, packing into boxes, shipping and print data of the sale flow against the service.
 * The constructor runs before every test, deletes every row under the keys this class owns in one
 * batch and reseeds two departments, a transport plan, two users, lookup values and two parts, so
 * each test starts from the same state. Helpers seed a bill in sale_sellbill, its lines in
 * send_palmstockdetail and sale_billdetail, and boxes with their contents; tests then drive the
 * service through Api.Get and read back with GetFHList, GetFHZXInfo, GetFHCK_XiangHao or
 * Db.Scalar. Each line's stockcounts, stockedcounts and payedcount are the quantities moved:
 * packing raises payedcount and unpacking lowers it.
 */
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PDAWcf.Tests
{
    // Paying out, packing, shipping and print data (付货·装箱·发货): departments H9 (and H8), bills SHP...,
    // parts SHP-..., sale lines 9901.., boxes H9B.., customer 9909, transport 9909, users shp1/shp2.
    public class ShippingTests
    {
        const string Dep = "H9";
        const int Acc = 9909;

        public ShippingTests()
        {
            // Each entry is "table|condition", turned into "DELETE FROM table WHERE condition" and
            // joined by semicolons into one batch. sale_selledbill must come first because its
            // condition looks up the send_sendbox rows the next statement deletes. In the
            // pub_datacontent condition AND binds tighter than OR, so it removes SHP values or the
            // two sendway values.
            Db.Exec(string.Join(";", new[] {
                "sale_selledbill|sendboxserial IN (SELECT sendboxserial FROM send_sendbox WHERE depidw IN ('H9', 'H8'))",
                "send_sendbox|depidw IN ('H9', 'H8')",
                "send_packageboxdetail|billno LIKE 'SHP%' OR packboxno LIKE 'H9%'",
                "send_packagebox|depid IN ('H9', 'H8')",
                "send_palmstockdetail|billno LIKE 'SHP%'",
                "sale_billdetail|billno LIKE 'SHP%'",
                "sale_sellbill|billno LIKE 'SHP%'",
                "fit_fittingsinfo|fittingscoding LIKE 'SHP%'",
                "fit_fitdepware|fittingscoding LIKE 'SHP%'",
                "fit_printbarcode|prntbarcode LIKE 'SHP%'",
                "pub_selldep|depid IN ('H9', 'H8')",
                "pub_selldepconfig|depid IN ('H9', 'H8')",
                "pub_sysconfig|paracode IN ('otherdepsend', 'FitBarPrintType')",
                "pub_datacontent|datavalue LIKE 'SHP%' OR datacode = 'sendway' AND datavalue IN ('01', '02')",
                "send_transportplan|transportserial = 9909",
                "send_transportinfo|transerial = 9909",
                "client_info|accid = 9909",
                "client_sale_info|accid = 9909",
                "hr_loginuser|loginid IN ('shp1', 'shp2')" }.Select(d => "DELETE FROM " + d.Replace("|", " WHERE "))));
            // H9's checkdep is H8, which box listings report back as checkdep; H8's billheadname
            // is the one the type 1 print shows as fhgsm.
            Db.Exec("INSERT INTO pub_selldep (depid, depname, billheadname, transphone, checkdep) VALUES ('H9', N'九号库', N'九号公司', '0571-1', 'H8'), ('H8', N'八号库', N'八号总公司', '0571-8', 'H8')");
            Db.Exec("INSERT INTO send_transportplan (transportserial, transplanname, transerial, signareaname) VALUES (9909, N'晚班车', 9909, N'南城')");
            Db.Exec("INSERT INTO send_transportinfo (transerial, sendware) VALUES (9909, N'三号仓')");
            Db.Exec("INSERT INTO hr_loginuser (loginid, loginname) VALUES ('shp1', N'开单员'), ('shp2', N'带班员')");
            // The brandclass value SHPB supplies the name shown as brandclassname; the two sendway
            // values are the ones the constructor's delete removes again.
            Db.Exec("INSERT INTO pub_datacontent (datacode, datavalue, dataname) VALUES ('brandclass', 'SHPB', N'博世'), ('sendway', '01', N'快递'), ('sendway', '02', N'物流')");
            Part("SHP-A", "SHPA"); Part("SHP-B", "SHPB");
        }

        /// <summary>
        /// originalparts is the code without a dash, which the service accepts in place of
        /// fittingscoding when scanned, as Pay("SHPA") and GetFitPrintData("SHPA") show; stock sets
        /// wareamount in H9 and defaults to 0.
        /// </summary>
        static void Part(string code, string orig, int stock = 0)
        {
            Db.Exec("INSERT INTO fit_fittingsinfo (fittingscoding, fittingsname, originalparts, carmodel, producingarea, brandclass, oemcode, unit, fitbar) " +
                    "VALUES (@p0, @p1, @p2, N'途观', N'德国', 'SHPB', 'OE1', N'个', 'SHPBAR')", code, "件" + code, orig);
            Db.Exec("INSERT INTO fit_fitdepware (fittingscoding, depid, warehouse, newwarehouse, wareamount) VALUES (@p0, 'H9', @p1, 'W-B', @p2)", code, "W-" + code, stock);
        }

        /// <summary>
        /// By default this makes a bill of H9 for customer 9909 on transport 9909 with billsum 100;
        /// loc, modality and transport vary per test to exercise the filters and sort orders.
        /// </summary>
        static void Bill(string billno, string time = "2024-03-01 08:00", string loc = "C", string modality = "02", int transport = 9909, string billway = "1", string dep = Dep)
        {
            Db.Exec("INSERT INTO sale_sellbill (billno, accid, accname, depidw, deliverylocation, delivermodality, transportserial, billway, selltype, sendtime, biller, remark, buyer, telephone, billsum) " +
                    "VALUES (@p0, 9909, N'Acme', @p1, @p2, @p3, @p4, @p5, '1', @p6, 'shp1', N'轻放', N'张三', '138', 100)", billno, dep, loc, modality, transport, billway, DateTime.Parse(time));
        }

        /// <summary>
        /// Each line is seeded twice, as its stocking row and its sale row; sells is stockcounts +
        /// 1 and factejectedcount 1, so sells minus the ejected count equals stockcounts.
        /// </summary>
        static void Line(string billno, int billserial, string code, int stockcounts, int stocked, int payed = 0)
        {
            Db.Exec("INSERT INTO send_palmstockdetail (billno, billserial, fittingscoding, stocktype, stockcounts, stockedcounts, payedcount) VALUES (@p0, @p1, @p2, '0', @p3, @p4, @p5)",
                    billno, billserial, code, stockcounts, stocked, payed);
            Db.Exec("INSERT INTO sale_billdetail (billserial, billno, fittingscoding, sells, factejectedcount) VALUES (@p0, @p1, @p2, @p3, 1)", billserial, billno, code, stockcounts + 1);
        }

        /// <summary>
        /// sendbox above 0 marks the box as sent: isfinished becomes true and sendboxserial is set,
        /// otherwise it stays null. sealedBox fills isinform.
        /// </summary>
        static void Box(string box, bool group = false, bool sealedBox = false, int sendbox = 0)
        {
            Db.Exec("INSERT INTO send_packagebox (packboxno, accid, accname, depid, packer, isgroup, isinform, isfinished, sendboxserial, transportserial, billway, isdxbox, transportpayer) " +
                    "VALUES (@p0, 9909, N'Acme', 'H9', 'shp1', @p1, @p2, @p3, @p4, 9909, '2', 1, 1)", box, group, sealedBox, sendbox > 0, sendbox > 0 ? (object)sendbox : null);
        }

        /// <summary>
        /// Inserts only the box content and leaves the line's payedcount as it is, so tests set
        /// payed in Line to match what they pack.
        /// </summary>
        static void Packed(string box, string billno, int billserial, int count)
        {
            Db.Exec("INSERT INTO send_packageboxdetail (packboxno, billno, billserial, packcount, stocktype) VALUES (@p0, @p1, @p2, @p3, '0')", box, billno, billserial, count);
        }

        static int Payed(int billserial) { return Convert.ToInt32(Db.Scalar("SELECT payedcount FROM send_palmstockdetail WHERE billserial = @p0", billserial)); }
        static JArray Boxes() { return (JArray)Api.Get("GetFHCK_XiangHao", "accid", Acc, "depid", Dep); }
        /// <summary>
        /// The department is fixed to H9; loc and billno default to empty strings, which the filter
        /// test shows mean no filter.
        /// </summary>
        static JToken DanJu(int having, int order, string loc = "", string billno = "")
        {
            return Api.Get("GetFHCK_DanJu", "HavingFlag", having, "orderFlag", order, "depid", Dep, "deliverylocation", loc, "billno", billno);
        }
        static string[] Bills(JToken list) { return list.Select(x => (string)x["billno"]).ToArray(); }
        static string[] Fields(JToken d, params string[] names) { return names.Select(n => (string)d[n]).ToArray(); }
        static int[] Ints(JToken d, params string[] names) { return names.Select(n => (int)d[n]).ToArray(); }
        /// <summary>
        /// Sorted by billserial so tests can index the lines of a box.
        /// </summary>
        static JToken[] ZX(string box) { return Api.Get("GetFHZXInfo", "packboxno", box).OrderBy(x => (int)x["billserial"]).ToArray(); }
        /// <summary>
        /// The operation answers a JSON text with the fields result and packagenoall, parsed here;
        /// packagecount 2 and billway "2" are fixed.
        /// </summary>
        static JObject Ship(string billno)
        {
            return JObject.Parse((string)Api.Get("upsend_WareStockUpBySellbill", "billno", billno, "packagecount", 2, "deliveryer", "shp1",
                "accid", Acc, "accname", "Acme", "billway", "2", "selltype", "1", "depid", Dep));
        }
        /// <summary>
        /// Always pays out of bill SHP1 into box H9B1 with stocktype "0"; the answer is "True" once
        /// the bill is fully paid, "False" while parts remain, or an error text.
        /// </summary>
        static string Pay(string fit, int n) { return (string)Api.Get("upware_StockPayFitPDA", "billno", "SHP1", "fittingscoding", fit, "stocktype", "0", "dealcount", n, "loginid", "shp1", "packboxno", "H9B1"); }

        // SHP1: 08:00, C, all stocked; SHP2: 10:00, A, half stocked, part B only; SHP3: 09:00, B, nothing stocked.
        static void ThreeBills()
        {
            // SHP1 has 5 of 5 stocked and its SHP-B already paid; SHP2 and SHP3 use transport 0,
            // which has no plan.
            Bill("SHP1"); Line("SHP1", 990101, "SHP-A", 3, 3); Line("SHP1", 990102, "SHP-B", 2, 2, 2);
            Bill("SHP2", "2024-03-01 10:00", "A", "00", 0); Line("SHP2", 990201, "SHP-B", 2, 1);
            Bill("SHP3", "2024-03-01 09:00", "B", "01", 0); Line("SHP3", 990301, "SHP-A", 2, 0);
        }

        [Fact]
        public void GetFHCK_DanJu_lists_the_warehouse_bills_with_their_stocked_sums()
        {
            ThreeBills();
            // Flags 0 and 0 list all three bills by number; SHP1's stocked and needed sums are
            // both 3 + 2 = 5.
            var list = DanJu(0, 0);
            Assert.Equal(new[] { "SHP1", "SHP2", "SHP3" }, Bills(list));
            // delivermodality comes back as a name, not the code "02", and sendtime is formatted
            // to the minute.
            Assert.Equal(new[] { "货站发货", "晚班车", "2024-03-01 08:00", "Acme" }, Fields(list[0], "delivermodality", "transplanname", "sendtime", "accname"));
            Assert.Equal(new[] { 5, 5, 9909 }, Ints(list[0], "stockedcounts", "stockcounts", "transportserial"));
            // Transport 0 has no plan, giving an empty name rather than null.
            Assert.Equal(new[] { "用户自提", "" }, Fields(list[1], "delivermodality", "transplanname"));
            Assert.Equal("送货上门", (string)list[2]["delivermodality"]);
        }

        [Fact]
        public void GetFHCK_DanJu_filters_and_orders_by_its_flags()
        {
            ThreeBills();
            // Having flag 1 keeps only fully stocked bills (SHP1, 5 of 5); flag 2 adds partly
            // stocked ones (SHP2, 1 of 2); SHP3, with nothing stocked, never appears.
            Assert.Equal(new[] { "SHP1" }, Bills(DanJu(1, 0)));
            Assert.Equal(new[] { "SHP1", "SHP2" }, Bills(DanJu(2, 0)));
            // Order flag 1 follows send time (08:00, 09:00, 10:00) and flag 3 delivery location
            // (A, B, C); flag 2 puts SHP3 first and SHP1 last.
            Assert.Equal(new[] { "SHP1", "SHP3", "SHP2" }, Bills(DanJu(0, 1)));
            Assert.Equal(new[] { "SHP3", "SHP2", "SHP1" }, Bills(DanJu(0, 2)));
            Assert.Equal(new[] { "SHP2", "SHP3", "SHP1" }, Bills(DanJu(0, 3)));
            // A location or a bill number narrows the list to that bill; an unknown bill number
            // gives an empty list.
            Assert.Equal(new[] { "SHP2" }, Bills(DanJu(0, 0, "A")));
            Assert.Equal(new[] { "SHP3" }, Bills(DanJu(0, 0, "", "SHP3")));
            Assert.Empty(DanJu(0, 0, "", "SHP9"));
        }

        [Fact]
        public void GetFHCK_DanJuByFit_finds_the_bills_with_the_scanned_part_stocked()
        {
            ThreeBills();
            // SHP-A is on SHP1 with 3 stocked and on SHP3 with none, so only SHP1 comes back, with
            // SHP-A's 3 rather than the bill's 5.
            var list = Api.Get("GetFHCK_DanJuByFit", "fitid", "SHP-A", "depid", Dep);
            Assert.Equal(new[] { "SHP1" }, Bills(list));
            Assert.Equal(3, (int)list[0]["stockedcounts"]);
            Assert.Empty(Api.Get("GetFHCK_DanJuByFit", "fitid", "SHP-X", "depid", Dep));
        }

        [Fact]
        public void GetFHList_lists_the_lines_of_the_bills_by_flag()
        {
            ThreeBills();
            var list = Api.Get("GetFHList", "billnoStr", "SHP1", "flag", "0");
            Assert.Equal(new[] { "SHP-A", "SHP-B" }, list.Select(x => (string)x["fittingscoding"]));
            Assert.Equal(new[] { "件SHP-A", "W-SHP-A", "博世", "SHPA" }, Fields(list[0], "fittingsname", "warehouse", "brandclassname", "originalparts"));
            Assert.Equal(new[] { 3, 3, 0, 990101 }, Ints(list[0], "stockcounts", "stockedcounts", "payedcount", "billserial"));
            // Flag 1 drops SHP-B, whose 2 stocked are all paid.
            Assert.Equal(new[] { "SHP-A" }, Api.Get("GetFHList", "billnoStr", "SHP1", "flag", "1").Select(x => (string)x["fittingscoding"]));
            // Flag 2 on SHP1 and SHP2 returns only SHP2's line, the one not fully stocked.
            Assert.Equal(new[] { "SHP2" }, Bills(Api.Get("GetFHList", "billnoStr", "SHP1,SHP2,", "flag", "2")));
            // The bill list takes a trailing comma; three bills give 2 + 1 + 1 = 4 lines.
            Assert.Equal(4, Api.Get("GetFHList", "billnoStr", "SHP1,SHP2,SHP3,", "flag", "0").Count());
            Assert.Empty(Api.Get("GetFHList", "billnoStr", "", "flag", "0"));
        }

        [Fact]
        public void GetFHCK_XiangHao_lists_the_open_boxes_of_the_customer()
        {
            // H9B1 is sealed, H9B2 is a group box and H9B3 is already sent; only the sent one is
            // left out, so sealing and grouping do not hide a box.
            Box("H9B1", sealedBox: true); Box("H9B2", group: true); Box("H9B3", sendbox: 1);
            var list = Boxes();
            Assert.Equal(new[] { "H9B1", "H9B2" }, list.Select(x => (string)x["packboxno"]).OrderBy(x => x));
            var b1 = list.First(x => (string)x["packboxno"] == "H9B1");
            // isdxbox and transportpayer come from the fixed 1s in the Box helper.
            Assert.True((bool)b1["isinform"] && (bool)b1["isdxbox"] && (bool)b1["transportpayer"] && !(bool)b1["isgroup"]);
            Assert.Equal("shp1", (string)b1["packer"]);
            // Another customer gets an empty list.
            Assert.Empty(Api.Get("GetFHCK_XiangHao", "accid", "1", "depid", Dep));
        }

        [Fact]
        public void upsend_PackageBoxAddition_opens_numbered_boxes()
        {
            Func<string, int, string, string> add = (packer, isgroup, dep) => (string)Api.Get("upsend_PackageBoxAddition", "accid", Acc, "accname", "Acme",
                "transportserial", "9909", "packer", packer, "billway", "2", "depid", dep, "isgroup", isgroup);
            // The constructor removed all H9 boxes, so the first two boxes opened come back as
            // H9B1 and H9B2.
            Assert.Equal("H9B1", add("shp1", 0, Dep));
            Assert.Equal("H9B2", add("shp2", 1, Dep));
            var list = Boxes().OrderBy(x => (string)x["packboxno"]).ToList();
            Assert.Equal(new[] { "shp1", "shp2" }, list.Select(x => (string)x["packer"]));
            Assert.Equal(new[] { false, true }, list.Select(x => (bool)x["isgroup"]));
            // checkdep is the department's own checkdep from pub_selldep.
            Assert.Equal("H8", (string)list[0]["checkdep"]);
            // An empty department is refused with an error text rather than a fault.
            Assert.StartsWith("error:装箱部门不能为空", add("shp1", 0, ""));
        }

        [Fact]
        public void upware_StockPayFitPDA_packs_parts_and_tells_when_the_bill_is_paid()
        {
            Bill("SHP1"); Line("SHP1", 990101, "SHP-A", 3, 3); Line("SHP1", 990102, "SHP-B", 2, 2);
            Box("H9B1");
            Assert.Equal("False", Pay("SHPA", 3));     // scanned code without '-' is the part's originalparts
            // After SHP-B's 2 the whole bill, 3 and 2, is paid, so the answer turns to "True".
            Assert.Equal("True", Pay("SHP-B", 2));
            Assert.Equal(new[] { 3, 2 }, ZX("H9B1").Select(x => (int)x["packcount"]));
            // The box's packcount is the sum of its lines, 3 + 2 = 5.
            Assert.Equal(5, (int)Boxes()[0]["packcount"]);
            // SHP-A is fully paid, so one more exceeds stocked minus paid, 3 − 3 = 0.
            Assert.StartsWith("error:付货数量超过已备货未付数量", Pay("SHP-A", 1));
            // an unknown part is null from GetErpFitId, which LINQ refuses as a query parameter
            Assert.StartsWith("error:", Pay("SHP-X", 1));
        }

        [Fact]
        public void upware_StockPayFitPDACancel_takes_paid_parts_back_out_of_the_box()
        {
            Bill("SHP1"); Line("SHP1", 990101, "SHP-A", 3, 3, 3); Line("SHP1", 990102, "SHP-B", 2, 2, 2);
            Box("H9B1"); Packed("H9B1", "SHP1", 990101, 3); Packed("H9B1", "SHP1", 990102, 2);
            Func<string, int, string> cancel = (fit, n) => (string)Api.Get("upware_StockPayFitPDACancel", "billno", "SHP1", "fittingscoding", fit, "stocktype", "0", "dealcount", n, "packboxno", "H9B1");
            // Taking 2 of 3 SHP-A out leaves 1 packed; taking both SHP-B out removes its line, so
            // the box keeps only 990101.
            Assert.Equal("1", cancel("SHP-A", 2));
            Assert.Equal("1", cancel("SHP-B", 2));
            // ybhwzxs is stocked minus paid, 3 − 1 = 2.
            Assert.Equal(new[] { 990101, 1, 2 }, Ints(ZX("H9B1").Single(), "billserial", "packcount", "ybhwzxs"));
            Assert.Equal(new[] { 1, 0 }, new[] { Payed(990101), Payed(990102) });
            // Only 1 SHP-A is left in the box, so taking 2 is refused with the message.
            Assert.StartsWith("箱内该零件数量不足", cancel("SHP-A", 2));
        }

        [Fact]
        public void GetFHZXInfo_shows_the_box_lines_with_their_counts()
        {
            Bill("SHP1"); Line("SHP1", 990101, "SHP-A", 5, 4, 3); Line("SHP1", 990102, "SHP-B", 2, 2, 0);
            // A line packed with a count of 0 still shows in the box.
            Box("H9B1"); Packed("H9B1", "SHP1", 990101, 3); Packed("H9B1", "SHP1", 990102, 0);
            var list = ZX("H9B1");
            Assert.Equal(new[] { "SHP1", "件SHP-A" }, Fields(list[0], "billno", "fittingsname"));
            // For 990101, kds is stockcounts 5, ybhwzxs is stocked minus paid 4 − 3 = 1 and yfhlbs
            // is stockcounts minus stocked 5 − 4 = 1.
            Assert.Equal(new[] { 3, 5, 1, 1 }, Ints(list[0], "packcount", "kds", "ybhwzxs", "yfhlbs"));
            // For 990102 the same rules give 2, 2 − 0 = 2 and 2 − 2 = 0.
            Assert.Equal(new[] { 2, 2, 0 }, Ints(list[1], "kds", "ybhwzxs", "yfhlbs"));
            // An unknown box gives an empty list.
            Assert.Empty(ZX("H9B9"));
        }

        [Fact]
        public void upsend_PackageBoxAdditionGroup_packs_sale_lines_into_the_open_group_box()
        {
            Bill("SHP1"); Line("SHP1", 990101, "SHP-A", 3, 3); Line("SHP1", 990102, "SHP-B", 2, 2);
            Func<int, int, string> group = (serial, n) => (string)Api.Get("upsend_PackageBoxAdditionGroup", "accid", Acc, "accname", "Acme", "transportserial", 9909,
                "packer", "shp1", "billway", "2", "depid", Dep, "billserial", serial, "packcount", n);
            // With no open group box the first call opens H9B1 and the next adds to it; each pack
            // raises the line's payedcount by its count.
            Assert.Equal("H9B1", group(990101, 2));
            Assert.Equal("H9B1", group(990102, 2));
            Assert.Equal(new[] { 2, 2 }, ZX("H9B1").Select(x => (int)x["packcount"]));
            Assert.Equal(new[] { 2, 2 }, new[] { Payed(990101), Payed(990102) });
            // 990101 has 3 stocked and 2 paid, so packing 2 more is refused.
            Assert.StartsWith("error:装箱数量超过已备货未付数量", group(990101, 2));
            // Once the box is sealed with isinform 1 it takes no more lines, and the next pack
            // opens H9B2.
            Db.Exec("UPDATE send_packagebox SET isinform = 1 WHERE packboxno = 'H9B1'");
            Assert.Equal("H9B2", group(990101, 1));
        }

        [Fact]
        public void upSend_PackageBoxDelete_takes_a_sale_line_out_of_the_group_box()
        {
            Bill("SHP1"); Line("SHP1", 990101, "SHP-A", 3, 3, 2); Line("SHP1", 990102, "SHP-B", 2, 2, 1);
            Box("H9B1", group: true); Packed("H9B1", "SHP1", 990101, 2); Packed("H9B1", "SHP1", 990102, 1);
            // Set by hand because Packed does not update the box total.
            Db.Exec("UPDATE send_packagebox SET packcount = 3 WHERE packboxno = 'H9B1'");
            // Removing 990101 takes its 2 out of the box and out of the line's payedcount, so the
            // box total goes from 3 to 1.
            Assert.Equal("1", (string)Api.Get("upSend_PackageBoxDelete", "packboxno", "H9B1", "billserial", 990101));
            Assert.Equal(new[] { 990102 }, ZX("H9B1").Select(x => (int)x["billserial"]));
            Assert.Equal(new[] { 0, 1 }, new[] { Payed(990101), Payed(990102) });
            Assert.Equal(1, (int)Boxes()[0]["packcount"]);
            // the DAL lets the procedure's error through: the PDA gets a fault
            Assert.Throws<WebException>(() => Api.Get("upSend_PackageBoxDelete", "packboxno", "H9B1", "billserial", 990101));
        }

        [Fact]
        public void upsend_PackageBoxDelPDA_destroys_the_box_and_unpays_its_parts()
        {
            Bill("SHP1"); Line("SHP1", 990101, "SHP-A", 3, 3, 3);
            Box("H9B1"); Packed("H9B1", "SHP1", 990101, 3); Box("H9B2");
            // Deleting H9B1 leaves H9B2 and puts SHP-A's 3 paid back to 0.
            Assert.Equal("1", (string)Api.Get("upsend_PackageBoxDelPDA", "packboxno", "H9B1"));
            Assert.Equal(new[] { "H9B2" }, Boxes().Select(x => (string)x["packboxno"]));
            Assert.Equal(0, (int)Api.Get("GetFHList", "billnoStr", "SHP1", "flag", "0")[0]["payedcount"]);
            Assert.Empty(ZX("H9B1"));
            // A second delete of the same box answers the not-found message.
            Assert.StartsWith("箱号不存在", (string)Api.Get("upsend_PackageBoxDelPDA", "packboxno", "H9B1"));
        }

        [Fact]
        public void upsend_PackFeeBillUpdatePrintStatus_seals_a_box()
        {
            Box("H9B1");
            // Sealing also records the packer given, so shp1 is replaced by shp2.
            Assert.Equal("1", (string)Api.Get("upsend_PackFeeBillUpdatePrintStatus", "packboxno", "H9B1", "isinform", 1, "packer", "shp2"));
            Assert.True((bool)Boxes()[0]["isinform"]);
            Assert.Equal("shp2", (string)Boxes()[0]["packer"]);
            // An unknown box answers the not-found message.
            Assert.StartsWith("箱号不存在", (string)Api.Get("upsend_PackFeeBillUpdatePrintStatus", "packboxno", "H9B9", "isinform", 1, "packer", "shp1"));
        }

        [Fact]
        public void upsend_WareStockUpByBox_ships_whole_boxes_when_their_parts_are_in_stock()
        {
            // Stock in H9 becomes 4 for SHP-A and 1 for SHP-B.
            Db.Exec("UPDATE fit_fitdepware SET wareamount = CASE fittingscoding WHEN 'SHP-A' THEN 4 ELSE 1 END WHERE depid = 'H9'");
            Bill("SHP1"); Line("SHP1", 990101, "SHP-A", 3, 3, 3); Line("SHP1", 990102, "SHP-B", 2, 2, 2);
            Box("H9B1"); Packed("H9B1", "SHP1", 990101, 2); Box("H9B2"); Packed("H9B2", "SHP1", 990101, 1); Box("H9B3"); Packed("H9B3", "SHP1", 990102, 2);
            Func<string, string> ship = boxes => (string)Api.Get("upsend_WareStockUpByBox", "depidw", Dep, "deliveryer", "shp1", "packagenoall", boxes);
            // H9B3 holds 2 SHP-B against a stock of 1, so the whole batch is refused and H9B1 does
            // not ship either.
            Assert.StartsWith("error:箱内配件库存不足，不能整箱出库", ship("H9B1,H9B3"));
            // H9B1 and H9B2 hold 2 + 1 = 3 SHP-A of the 4 in stock; the answer is "ok:" followed
            // by the new send box serial.
            string res = ship("H9B1,H9B2");
            Assert.Matches("^ok:[1-9][0-9]*$", res);
            Assert.Equal(new[] { "H9B3" }, Boxes().Select(x => (string)x["packboxno"]));
            // Stock of SHP-A drops from 4 to 4 − 3 = 1.
            Assert.Equal(1L, Convert.ToInt64(Db.Scalar("SELECT wareamount FROM fit_fitdepware WHERE fittingscoding = 'SHP-A' AND depid = 'H9'")));
            // Substring(3) cuts the "ok:" prefix; the send record counts two packages, one per
            // box.
            Assert.Equal(2L, Convert.ToInt64(Db.Scalar("SELECT packages FROM send_sendbox WHERE sendboxserial = @p0", int.Parse(res.Substring(3)))));
        }

        [Fact]
        public void upsend_WareStockUpBySellbill_ships_the_bills_open_boxes()
        {
            // Every part in H9 starts with a stock of 5.
            Db.Exec("UPDATE fit_fitdepware SET wareamount = 5 WHERE depid = 'H9'");
            Bill("SHP1"); Line("SHP1", 990101, "SHP-A", 3, 3, 3);
            Bill("SHP2"); Line("SHP2", 990201, "SHP-B", 2, 2, 2);
            Box("H9B1"); Packed("H9B1", "SHP1", 990101, 3); Box("H9B2"); Packed("H9B2", "SHP2", 990201, 2);
            // Both bills ship in one call, the list ending in a comma; result holds the new send
            // box serial as text.
            var res = Ship("SHP1,SHP2,");
            int serial = int.Parse((string)res["result"]);
            // An empty packagenoall means there is no message about other departments.
            Assert.Equal("", (string)res["packagenoall"]);
            Assert.Empty(Boxes());
            // Both boxes point to the same send record, whose billsum is the two bills' 100 each.
            Assert.Equal(2L, Convert.ToInt64(Db.Scalar("SELECT COUNT(*) FROM send_packagebox WHERE sendboxserial = @p0", serial)));
            Assert.Equal(200m, Convert.ToDecimal(Db.Scalar("SELECT billsum FROM send_sendbox WHERE sendboxserial = @p0", serial)));
            // SHP-A drops to 5 − 3 = 2 and SHP-B to 5 − 2 = 3.
            Assert.Equal(new[] { 2L, 3L }, new[] { "SHP-A", "SHP-B" }.Select(f => Convert.ToInt64(Db.Scalar("SELECT wareamount FROM fit_fitdepware WHERE fittingscoding = @p0 AND depid = 'H9'", f))));
            // With its box shipped, SHP1 has nothing left to ship and gets an error text in
            // result.
            Assert.StartsWith("error:单据没有待出库的装箱", (string)Ship("SHP1")["result"]);
        }

        [Fact]
        public void upsend_WareStockUpBySellbill_answers_the_other_department_message_when_configured()
        {
            // With otherdepsend set to 1, the answer's packagenoall reports the customer's bills
            // still open in other departments.
            Db.Exec("INSERT INTO pub_sysconfig (paracode, paravalue) VALUES ('otherdepsend', '1')");
            Bill("SHP1"); Line("SHP1", 990101, "SHP-A", 3, 3, 3); Box("H9B1"); Packed("H9B1", "SHP1", 990101, 3);
            // SHP2 is in H8 with nothing paid, so it is the one other bill the message counts.
            Bill("SHP2", dep: "H8"); Line("SHP2", 990201, "SHP-B", 2, 2, 0);
            Assert.Equal("其他部门还有1张该客户的单据待出库", (string)Ship("SHP1")["packagenoall"]);
        }

        [Fact]
        public void upware_OverStockBackToWare_returns_what_was_stocked_beyond_the_bill()
        {
            // SHP-A has 5 stocked for 2 needed and SHP-B 4 for 2, with 3 of SHP-B already paid.
            Bill("SHP1"); Line("SHP1", 990101, "SHP-A", 2, 5, 1); Line("SHP1", 990102, "SHP-B", 2, 4, 3);
            Assert.Equal("1", (string)Api.Get("upware_OverStockBackToWare", "billno", "SHP1"));
            // SHP-A comes back to the 2 needed, while SHP-B keeps 3 because that many are already
            // paid.
            Assert.Equal(new[] { 2, 3 }, Api.Get("GetFHList", "billnoStr", "SHP1", "flag", "0").Select(x => (int)x["stockedcounts"]));
            // An unknown bill answers the procedure's message.
            Assert.StartsWith("销售单不存在", (string)Api.Get("upware_OverStockBackToWare", "billno", "SHP9"));
        }

        // A box H9B5 in packing (isZX 1) and a shipped send record with box H9B6 (isZX 0) of bill SHP1.
        static int PrintRows(string printNo)
        {
            // The MPackageBoxPrintNo value picks the print layout: it comes back as dyFlag, and
            // "3" makes the answer null.
            Db.Exec("INSERT INTO pub_selldepconfig (depid, paracode, paravalue) VALUES ('H9', 'MPackageBoxPrintNo', @p0), ('H9', 'PackPrintClientTel', '1'), ('H9', 'SendLabelInfo', N'轻拿轻放')", printNo);
            Db.Exec("INSERT INTO client_info (accid, parentaccid, address) VALUES (9909, 0, N'客户地址')");
            Db.Exec("INSERT INTO client_sale_info (accid, printbillname) VALUES (9909, 1)");
            Bill("SHP1"); Line("SHP1", 990101, "SHP-A", 3, 3, 3);
            Box("H9B5"); Packed("H9B5", "SHP1", 990101, 3);
            Db.Exec("INSERT INTO send_sendbox (depidw, accname, transportserial, transerial, billway, snrc, billsum, adjust, packagepayer, packfeesum, handlingpayer, handlingcharge, sendway, amountinsured, ADDRESS) " +
                    "VALUES ('H9', N'Acme', 9909, 9909, '2', 0, 100, -5, 0, 10, 1, 3, '01', 50, N'送货地址')");
            // The send box serial is assigned by the database, so it is read back as the largest
            // in H9, which the constructor left empty.
            int serial = Convert.ToInt32(Db.Scalar("SELECT MAX(sendboxserial) FROM send_sendbox WHERE depidw = 'H9'"));
            Db.Exec("INSERT INTO sale_selledbill (sendboxserial, accname, biller, buyer, telephone, remark) VALUES (@p0, N'Acme', 'shp1', N'李四', '139', N'已发')", serial);
            // H9B6 belongs to this send record, and the print with isZX 0 shows it as erwm.
            Box("H9B6", sendbox: serial);
            return serial;
        }

        static JToken Print(object id, int isZX)
        {
            // id is a box number when isZX is 1 and a send box serial when isZX is 0; jianshuNum 3
            // comes back as shjs on the send record.
            return Api.Get("GetDaYinData", "id", id, "isZX", isZX, "depid", Dep, "loginid", "shp2", "jianshuNum", "3", "accid", Acc);
        }

        [Fact]
        public void GetDaYinData_type1_prints_the_packing_box_and_the_shipped_record()
        {
            int serial = PrintRows("1");
            Assert.Equal(new[] { "1", "H9B5", "Acme", "张三", "138", "南城", "", "晚班车", "钉箱带款", "已付运费", "", "开单员", "九号库", "0571-1", "八号总公司", "带班员", "轻放", "轻拿轻放" },
                Fields(Print("H9B5", 1), "dyFlag", "erwm", "shgsm", "shr", "shTel", "shdz", "shjs", "fhccm", "dsje", "yfffbz", "bjje", "kdr", "ckkf", "fhTel", "fhgsm", "dbr", "kdbz", "tsxx"));
            // bjje shows amountinsured 50 with two decimals, and the buyer and remark come from
            // sale_selledbill, not from the bill.
            Assert.Equal(new[] { "H9B6", "李四", "3", "105", "50.00", "已发" }, Fields(Print(serial, 0), "erwm", "shr", "shjs", "dsje", "bjje", "kdbz"));
            // With billway '1' or '0', dsje becomes a fixed text instead of an amount.
            Db.Exec("UPDATE send_sendbox SET billway = '1' WHERE sendboxserial = @p0", serial);
            Assert.Equal("挂账快递", (string)Print(serial, 0)["dsje"]);
            Db.Exec("UPDATE send_sendbox SET billway = '0' WHERE sendboxserial = @p0", serial);
            Assert.Equal("现销快递", (string)Print(serial, 0)["dsje"]);

            // the send record that upsend_WareStockUpBySellbill makes for a bill on account
            Db.Exec("UPDATE sale_sellbill SET delivermodality = '02' WHERE billno = 'SHP1'");
            // Shipping SHP1 makes a new send record, whose print shows the text for a bill on
            // account.
            Assert.Equal("挂账物流", (string)Print(int.Parse((string)Ship("SHP1")["result"]), 0)["dsje"]);
        }

        [Fact]
        public void GetDaYinData_type2_prints_department_and_addresses_other_types_nothing()
        {
            int serial = PrintRows("2");
            // Layout 2 takes the box's address from client_info and fhcw from the transport's
            // sendware.
            Assert.Equal(new[] { "2", "九号公司", "九号库", "客户地址", "三号仓", "南城", "", "轻拿轻放" },
                Fields(Print("H9B5", 1), "dyFlag", "khm", "bm", "shdz", "fhcw", "fhd", "shjs", "tsxx"));
            // For the send record the address is the send record's own ADDRESS.
            Assert.Equal(new[] { "送货地址", "3", "H9B6" }, Fields(Print(serial, 0), "shdz", "shjs", "erwm"));
            Db.Exec("UPDATE pub_selldepconfig SET paravalue = '3' WHERE depid = 'H9' AND paracode = 'MPackageBoxPrintNo'");
            // Layout 3 makes the whole answer null.
            Assert.Equal(JTokenType.Null, Print("H9B5", 1).Type);
        }

        [Fact]
        public void GetFitPrintData_prints_the_part_label_with_the_other_departments_bin()
        {
            Db.Exec("INSERT INTO fit_printbarcode (prntbarcode, bartype, PrintCarModel, prinyotherwarehouse) VALUES ('SHPBAR', N'货品条码贴', 1, 1)");
            Db.Exec("INSERT INTO pub_selldepconfig (depid, paracode, paravalue) VALUES ('H9', 'PrintOtherWarehouse', 'H8')");
            Db.Exec("INSERT INTO fit_fitdepware (fittingscoding, depid, warehouse) VALUES ('SHP-A', 'H8', 'W-H8')");
            Db.Exec("INSERT INTO pub_sysconfig (paracode, paravalue) VALUES ('FitBarPrintType', '2')");
            // With PrintCarModel 1 the brand name is put before the car model, and with
            // prinyotherwarehouse 1 newwarehouse is the bin in the department named by
            // PrintOtherWarehouse (H8), not H9's own W-B.
            var label = Api.Get("GetFitPrintData", "fitid", "SHPA", "depid", Dep);
            // printTime is compared with today's date from the machine clock.
            Assert.Equal(new[] { "SHP-A", "件SHP-A", "博世途观", "九号库", "W-SHP-A", "W-H8", "2", DateTime.Now.ToString("yyyy-MM-dd") },
                Fields(label, "fittingscoding", "fittingsname", "carmodel", "depname", "warehouse", "newwarehouse", "FitBarPrintType", "printTime"));
            Db.Exec("UPDATE fit_printbarcode SET PrintCarModel = 0, prinyotherwarehouse = 0 WHERE prntbarcode = 'SHPBAR'");
            // With both flags off, carmodel is the plain car model and newwarehouse is H9's own
            // W-B.
            Assert.Equal(new[] { "途观", "W-B" }, Fields(Api.Get("GetFitPrintData", "fitid", "SHP-A", "depid", Dep), "carmodel", "newwarehouse"));
            // An unknown part still answers an object, with a null fittingscoding.
            Assert.Null((string)Api.Get("GetFitPrintData", "fitid", "SHP-X", "depid", Dep)["fittingscoding"]);
        }
    }
}
