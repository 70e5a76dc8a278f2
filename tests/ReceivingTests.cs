/*
 * Tests the receiving flow of purchase bills against the service: listing suppliers and bills,
 * counting lines not yet arrived and lines checked, recording checked counts (upDianHuo,
 * inventory), finishing a check so goods arrive (upDianYanWC), and recording stock-out checks that
 * answer label data. Bill, Line and Part seed buy_stockbill, buy_stockdetail and the part tables,
 * each deleting its own keys first so reruns start clean; the other helpers wrap service calls
 * with fixed department, checker and palm values. Many tests read their results back through
 * GetCGDH or BillDetial, so a change in those queries shows up across several tests. A line with
 * AllocatedIntelligentQty 0 is a manual line; any other value puts it in the intelligent
 * warehouse, reported as SplitAIWH True.
 */
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PDAWcf.Tests
{
    // Receiving, tallying and stock-out checks (点货·验货). Keys of this class: bills "RCV…", purchase
    // lines 88xxx, suppliers 88x, parts "RCV-…", departments "R1".."R9", checkers "RC…", stock-out
    // lists 880xx.
    public class ReceivingTests
    {
        /// <summary>
        /// Deletes the bill's detail lines together with the bill, so a Line call for the same
        /// buyno must come after Bill. Status "1" and buytype "1" are the defaults that the listing
        /// tests treat as open; status "0" or buytype "7" is left out. indenture is derived as
        /// "IND" + buyno.
        /// </summary>
        static void Bill(string buyno, string depid, int accid, string status = "1", string buytype = "1")
        {
            Db.Exec("DELETE FROM buy_stockdetail WHERE buyno = @p0", buyno);
            Db.Exec("DELETE FROM buy_stockbill WHERE buyno = @p0", buyno);
            Db.Exec("INSERT INTO buy_stockbill (buyno, depid, accid, accname, status, buytype, indenture) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                buyno, depid, accid, "supplier " + accid, status, buytype, "IND" + buyno);
        }

        /// <summary>
        /// Clears the check records and direct-arrival records of this serial, but not an earlier
        /// buy_stockdetail row with the same serial; that row is only removed by Bill for its
        /// buyno. notarrived is passed apart from buycount and arrived, so tests set each count
        /// directly; intelligent fills AllocatedIntelligentQty.
        /// </summary>
        static void Line(int serial, string buyno, string code, int buycount, int arrived, int notarrived, int checkedcount, int intelligent = 0)
        {
            Db.Exec("DELETE FROM buy_stockdetailcheck WHERE buyserial = @p0", serial);
            Db.Exec("DELETE FROM buy_StockDetailArriveDirect WHERE buyserial = @p0", serial);
            Db.Exec("INSERT INTO buy_stockdetail (buyserial, buyno, fittingscoding, buycount, arrivedcount, notarraivedcount, checkedcount, AllocatedIntelligentQty) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                serial, buyno, code, buycount, arrived, notarrived, checkedcount, intelligent);
        }

        /// <summary>
        /// The part's scan class equals its factory class (code + "F"), its bar code is "BAR" +
        /// code, and it gets one bin in the given department.
        /// </summary>
        static void Part(string code, string depid, string bin)
        {
            Db.Exec("DELETE FROM fit_fittingsinfo WHERE fittingscoding = @p0", code);
            Db.Exec("DELETE FROM fit_fitdepware WHERE fittingscoding = @p0", code);
            Db.Exec("INSERT INTO fit_fittingsinfo (fittingscoding, fittingsname, factoryclass, factoryclassscan, oemcode, carmodel, unit, fitbar) VALUES (@p0, @p1, @p2, @p2, @p3, @p4, 'pc', @p5)",
                code, "name " + code, code + "F", "OE" + code, "car " + code, "BAR" + code);
            Db.Exec("INSERT INTO fit_fitdepware (fittingscoding, depid, warehouse) VALUES (@p0, @p1, @p2)", code, depid, bin);
        }

        /// <summary>
        /// Always asks for department R2, so bills of other departments never show up. accidStr is
        /// a list of supplier ids each followed by a comma; mode is the PDACheckDirectUpRack flag,
        /// "0" for ordinary checks and "1" for direct put-away.
        /// </summary>
        static JArray Cgdh(string accidStr, string mode, string checker = "RC1")
        {
            return (JArray)Api.Get("GetCGDH", "depid", "R2", "accidStr", accidStr, "PDACheckDirectUpRack", mode, "checker", checker);
        }

        /// <summary>
        /// Formats one bill row as notarraivedcount/checkedcount. split picks one warehouse's row
        /// when a bill has rows for both SplitAIWH "False" and "True", and Single fails the test if
        /// that row is missing or repeated.
        /// </summary>
        static string Cgdh(JArray rows, string buyno, string split = null)
        {
            var r = rows.Single(x => (string)x["buyno"] == buyno && (split == null || (string)x["SplitAIWH"] == split));
            return r["notarraivedcount"] + "/" + r["checkedcount"];
        }

        /// <summary>
        /// buynoStr lists quoted bill numbers each followed by a comma, as "'RCV301',"; intelligent
        /// 1 adds the intelligent-warehouse lines and orderBy selects the sort.
        /// </summary>
        static JArray DianHuo(string buynoStr, string depid, int intelligent, int orderBy)
        {
            return (JArray)Api.Get("GetDianHuoInfo", "depid", depid, "buynoStr", buynoStr, "UseIntelligentWH", intelligent, "OrderByFlag", orderBy);
        }

        /// <summary>
        /// The serial, count and intelligent lists are parallel comma-separated strings: the n-th
        /// count and flag apply to the n-th serial.
        /// </summary>
        static string UpDianHuo(string buynos, string serials, string counts, string intelligent, string mode)
        {
            return (string)Api.Get("upDianHuo", "buynoStr", buynos, "buyserialStr", serials, "checkcountStr", counts,
                "CheckedIntelligentStr", intelligent, "checker", "RC1", "palmno", "RP1", "PDACheckDirectUpRack", mode);
        }

        /// <summary>
        /// split is the SplitAIWHStr list that picks which warehouse's checks to finish; the tests
        /// pass "0", "1,", "" and null.
        /// </summary>
        static string DianYanWC(string buynos, string mode, string split)
        {
            return (string)Api.Get("upDianYanWC", "buynoStr", buynos, "checker", "RC1", "PDACheckDirectUpRack", mode, "SplitAIWHStr", split);
        }

        [Fact]
        public void GetGYS_lists_each_supplier_of_the_departments_open_bills_once()
        {
            // Supplier 881 has two open bills but must appear once; 883 has status "0", 884 has
            // buytype "7" and 885 is in R9, so all three are excluded.
            Bill("RCV101", "R1", 881); Bill("RCV102", "R1", 881); Bill("RCV103", "R1", 882);
            Bill("RCV104", "R1", 883, status: "0"); Bill("RCV105", "R1", 884, buytype: "7"); Bill("RCV106", "R9", 885);

            var rows = (JArray)Api.Get("GetGYS", "depid", "R1");
            Assert.Equal(new[] { "881 supplier 881", "882 supplier 882" },
                rows.Select(r => r["accid"] + " " + r["accname"]).OrderBy(s => s));
            // An unknown department gives an empty array.
            Assert.Empty((JArray)Api.Get("GetGYS", "depid", "X9"));
        }

        [Fact]
        public void GetCGDH_counts_per_bill_and_warehouse_the_lines_not_arrived_and_those_the_checker_checked()
        {
            Bill("RCV201", "R2", 886); Bill("RCV202", "R2", 887); Bill("RCV203", "R2", 888);
            Line(88201, "RCV201", "RCV-A", 5, 0, 5, 1); Line(88202, "RCV201", "RCV-B", 3, 3, 0, 0);
            Line(88203, "RCV201", "RCV-C", 4, 0, 4, 0, intelligent: 4); Line(88204, "RCV202", "RCV-A", 2, 0, 2, 0);
            Line(88205, "RCV203", "RCV-A", 2, 0, 2, 0);
            Db.Exec("INSERT INTO buy_stockdetailcheck (buyserial, checker) VALUES (88201, 'RC1'), (88201, 'RC1'), (88202, 'RC1'), (88204, 'RC2')");

            // Three rows come back: RCV201 once per warehouse and RCV202 once; RCV203 belongs to
            // supplier 888, which is not in the list.
            var rows = Cgdh("886,887,", "0");
            Assert.Equal(3, rows.Count);
            Assert.Equal("1/2", Cgdh(rows, "RCV201", "False"));
            Assert.Equal("1/0", Cgdh(rows, "RCV201", "True"));
            // RCV202's only line has RC2's check, which is not RC1's, so it counts 0.
            Assert.Equal("1/0", Cgdh(rows, "RCV202"));
            var bill = rows.First(r => (string)r["buyno"] == "RCV201");
            Assert.Equal("supplier 886", (string)bill["accname"]);
            Assert.Equal("INDRCV201", (string)bill["indenture"]);
        }

        [Fact]
        public void GetCGDH_in_direct_put_away_mode_counts_the_lines_put_away_directly()
        {
            Bill("RCV211", "R2", 889);
            Line(88211, "RCV211", "RCV-A", 5, 0, 5, 1); Line(88212, "RCV211", "RCV-B", 3, 0, 3, 0, intelligent: 3);
            Line(88213, "RCV211", "RCV-C", 3, 3, 0, 0);
            Db.Exec("INSERT INTO buy_StockDetailArriveDirect (buyserial) VALUES (88211), (88211)");
            Db.Exec("INSERT INTO buy_stockdetailcheck (buyserial, checker) VALUES (88212, 'RC1')");

            var rows = Cgdh("889,", "1");
            Assert.Equal("2/1", Cgdh(rows, "RCV211"));
            Assert.Null(rows[0]["SplitAIWH"].Value<string>());
        }

        [Fact]
        public void GetDianHuoInfo_lists_the_manual_lines_left_to_check_by_part_code()
        {
            Bill("RCV301", "R3", 890); Bill("RCV302", "R3", 890);
            Part("RCV-P2", "R3", "Z01"); Part("RCV-P1", "R3", "Y02");
            Line(88301, "RCV301", "RCV-P2", 5, 0, 5, 2); Line(88302, "RCV301", "RCV-P1", 3, 0, 3, 0);
            Line(88303, "RCV301", "RCV-P1", 2, 0, 2, 2); Line(88304, "RCV301", "RCV-P1", 4, 0, 4, 0, intelligent: 4);
            Line(88305, "RCV302", "RCV-P1", 4, 0, 4, 0);

            // Order flag 1 sorts by part code, so RCV-P1's 88302 comes before RCV-P2's 88301
            // though P2 was created first. 88303 is left out because its 2 checked cover its 2 not
            // arrived, 88304 because it is intelligent, and 88305 because RCV302 is not in
            // buynoStr.
            var rows = DianHuo("'RCV301',", "R3", 0, 1);
            Assert.Equal(new[] { "88302", "88301" }, rows.Select(r => (string)r["buyserial"]));
            var line = rows[1];
            // The expected text puts checkedcount before notarraivedcount, the reverse of the Cgdh
            // helper's order.
            Assert.Equal("RCV-P2 name RCV-P2 Z01 2/5 False", line["fittingscoding"] + " " + line["fittingsname"] + " " + line["warehouse"] + " "
                + line["checkedcount"] + "/" + line["notarraivedcount"] + " " + line["SplitAIWH"]);
            Assert.Equal("RCV-P2F", (string)line["factoryclass"]);
            Assert.Equal("RCV301", (string)line["buyno"]);
            // A bill number with no lines gives an empty array.
            Assert.Empty(DianHuo("'RCV399',", "R3", 0, 1));
        }

        [Fact]
        public void GetDianHuoInfo_with_the_intelligent_warehouse_adds_its_lines_under_one_order_by_bin()
        {
            Bill("RCV311", "R3", 891);
            Part("RCV-P3", "R3", "C01"); Part("RCV-P4", "R3", "B01"); Part("RCV-P5", "R3", "A01");
            Line(88311, "RCV311", "RCV-P3", 5, 0, 5, 0); Line(88312, "RCV311", "RCV-P4", 2, 0, 2, 0, intelligent: 2);
            Line(88313, "RCV311", "RCV-P5", 1, 0, 1, 0);

            var rows = DianHuo("'RCV311',", "R3", 1, 2);
            Assert.Equal(new[] { "A01 False", "B01 True", "C01 False" }, rows.Select(r => r["warehouse"] + " " + r["SplitAIWH"]));
            Assert.Equal("RCV-P4F", (string)rows[1]["factoryclass"]);
        }

        [Fact]
        public void upDianHuo_adds_each_checked_count_and_answers_the_error_of_an_unknown_line()
        {
            Bill("RCV401", "R2", 892);
            Line(88401, "RCV401", "RCV-P6", 5, 0, 5, 0); Line(88402, "RCV401", "RCV-P7", 4, 0, 4, 0, intelligent: 4);

            Assert.Equal("1", UpDianHuo("RCV401,RCV401", "88401,88402", "2,4", "0,1", "0"));
            Assert.Equal(new[] { "88401 2" }, DianHuo("'RCV401',", "R2", 1, 1).Select(r => r["buyserial"] + " " + r["checkedcount"]));
            var rows = Cgdh("892,", "0");
            // Each warehouse row shows one check although the quantities were 2 and 4, so
            // checkedcount here counts check records, not quantities.
            Assert.Equal("1/1", Cgdh(rows, "RCV401", "False"));
            Assert.Equal("1/1", Cgdh(rows, "RCV401", "True"));

            // A serial not on the bill answers the procedure's message instead of failing the
            // call.
            Assert.StartsWith("采购单没有这个明细", UpDianHuo("RCV401", "88499", "1", "0", "0"));
        }

        [Fact]
        public void upDianHuo_in_direct_put_away_mode_records_the_checks_and_refuses_counts_below_one_or_beyond_the_rest()
        {
            Bill("RCV411", "R2", 893);
            Line(88411, "RCV411", "RCV-P6", 5, 0, 5, 0); Line(88412, "RCV411", "RCV-P7", 3, 0, 3, 1);

            // In direct mode 88411 gets 2 and 88412 gets 1 on top of the 1 it had, so BillDetial
            // then shows 2 and 2 and GetCGDH counts both lines as checked.
            Assert.Equal("1", UpDianHuo("RCV411,RCV411", "88411,88412", "2,1", "0,0", "1"));
            Assert.Equal("2/2", Cgdh(Cgdh("893,", "1"), "RCV411"));
            Assert.Equal(new[] { "2", "2" }, ((JArray)Api.Get("BillDetial", "buyno", "RCV411", "depid", "R2")).Select(r => (string)r["checkedcount"]));

            // A count of 0 is refused with this exact text.
            Assert.Equal("ERROR:数量必须大于0!", UpDianHuo("RCV411", "88411", "0", "0", "1"));
            // 88412 has 3 not arrived and 2 checked, so 2 more would exceed the 1 left.
            Assert.StartsWith("点验数量超出可点验数量", UpDianHuo("RCV411", "88412", "2", "0", "1"));
        }

        [Fact]
        public void upDianYanWC_makes_the_checked_goods_of_the_given_warehouse_arrive()
        {
            Bill("RCV501", "R2", 894);
            Line(88501, "RCV501", "RCV-P6", 5, 0, 5, 2); Line(88502, "RCV501", "RCV-P7", 4, 0, 4, 4, intelligent: 4);
            Db.Exec("INSERT INTO buy_stockdetailcheck (buyserial, checker, CheckedIntelligent) VALUES (88501, 'RC1', 0), (88502, 'RC1', 1)");

            Assert.Equal("1", DianYanWC("RCV501", "0", "0"));
            Assert.Equal("0/3", ((JArray)Api.Get("BillDetial", "buyno", "RCV501", "depid", "R2")).Select(r => r["checkedcount"] + "/" + r["notarraivedcount"]).Single());
            Assert.Equal("1/1", Cgdh(Cgdh("894,", "0"), "RCV501", "True"));

            // A trailing comma on both lists is accepted; finishing warehouse "1" makes all 4 of
            // 88502 arrive, so the intelligent row drops to 0/0.
            Assert.Equal("1", DianYanWC("RCV501,", "0", "1,"));
            Assert.Equal("0/0", Cgdh(Cgdh("894,", "0"), "RCV501", "True"));

            // A bill that does not exist answers a message even with a null SplitAIWHStr.
            Assert.StartsWith("采购单不存在", DianYanWC("RCV599", "0", null));
        }

        [Fact]
        public void upDianYanWC_in_direct_put_away_mode_finishes_the_direct_checks()
        {
            Bill("RCV511", "R2", 895);
            Line(88511, "RCV511", "RCV-P6", 5, 0, 5, 3); Line(88512, "RCV511", "RCV-P7", 3, 0, 3, 0);
            Db.Exec("INSERT INTO buy_StockDetailArriveDirect (buyserial, buyno, checkcount) VALUES (88511, 'RCV511', 3)");

            // Before finishing, both lines are not arrived and one of them has a direct record.
            Assert.Equal("2/1", Cgdh(Cgdh("895,", "1"), "RCV511"));
            // Finishing in direct mode with an empty split moves 88511's 3 checked into arrived,
            // so BillDetial goes from 3/5 to 0/2 and the direct record no longer counts in
            // GetCGDH.
            Assert.Equal("1", DianYanWC("RCV511", "1", ""));
            Assert.Equal("2/0", Cgdh(Cgdh("895,", "1"), "RCV511"));
            Assert.Equal(new[] { "0/2", "0/3" }, ((JArray)Api.Get("BillDetial", "buyno", "RCV511", "depid", "R2"))
                .Select(r => r["checkedcount"] + "/" + r["notarraivedcount"]));
            Assert.StartsWith("采购单不存在", DianYanWC("RCV599", "1", ""));
        }

        [Fact]
        public void CheckStockBill_lists_the_departments_open_bills()
        {
            // Only RCV601 is open; RCV602 has status "0" and RCV603 buytype "7".
            Bill("RCV601", "R6", 896); Bill("RCV602", "R6", 897, status: "0"); Bill("RCV603", "R6", 897, buytype: "7");
            // These columns are set afterwards because Bill does not fill them, so every field of
            // the answer can be checked.
            Db.Exec("UPDATE buy_stockbill SET inserttime = @p0, sendway = 'truck', inceptserial = 7, longcarriage = 12.5, shsm = 'note', includecarriage = 1 WHERE buyno = 'RCV601'",
                new DateTime(2024, 6, 1, 8, 30, 0));

            var bill = ((JArray)Api.Get("CheckStockBill", "depid", "R6")).Single();
            // includecarriage 1 comes back as the text True.
            Assert.Equal("RCV601 896 supplier 896 truck 1 1 7 note True", string.Join(" ", new[] { "buyno", "accid", "accname", "sendway", "buytype", "status",
                "inceptserial", "shsm", "includecarriage" }.Select(k => (string)bill[k])));
            // Parsed with the invariant culture so the comparison does not depend on the machine's
            // decimal separator.
            Assert.Equal(12.5m, decimal.Parse((string)bill["longcarriage"], System.Globalization.CultureInfo.InvariantCulture));
            // inserttime is parsed with the current culture, so only its value is checked, not its
            // text format.
            Assert.Equal(new DateTime(2024, 6, 1, 8, 30, 0), DateTime.Parse((string)bill["inserttime"]));
        }

        [Fact]
        public void BillDetial_lists_the_manual_lines_of_the_bill_by_part_code()
        {
            Bill("RCV701", "R7", 898);
            Part("RCV-P9", "R7", "W09"); Part("RCV-P8", "R7", "W08");
            Line(88701, "RCV701", "RCV-P9", 5, 0, 5, 1); Line(88702, "RCV701", "RCV-P8", 3, 0, 3, 0);
            Line(88703, "RCV701", "RCV-P8", 2, 0, 2, 0, intelligent: 2);

            var rows = (JArray)Api.Get("BillDetial", "buyno", "RCV701", "depid", "R7");
            Assert.Equal(new[] { "88702 RCV-P8 W08 0/3", "88701 RCV-P9 W09 1/5" },
                rows.Select(r => r["buyserial"] + " " + r["fittingscoding"] + " " + r["warehouse"] + " " + r["checkedcount"] + "/" + r["notarraivedcount"]));
            Assert.Equal("name RCV-P9 car RCV-P9 OERCV-P9 RCV701", rows[1]["fittingsname"] + " " + rows[1]["carmodel"] + " " + rows[1]["oemcode"] + " " + rows[1]["buyno"]);
            // Asking with another department gives nothing, so the bill's department must match.
            Assert.Empty((JArray)Api.Get("BillDetial", "buyno", "RCV701", "depid", "R9"));
        }

        [Fact]
        public void BillDetialPro_lists_the_manual_lines_of_the_suppliers_bills()
        {
            Bill("RCV711", "R7", 899); Bill("RCV712", "R7", 899); Bill("RCV713", "R8", 899);
            Part("RCV-P8", "R7", "W08");
            Line(88711, "RCV711", "RCV-P8", 5, 0, 5, 1); Line(88712, "RCV712", "RCV-P8", 3, 0, 3, 0);
            Line(88713, "RCV713", "RCV-P8", 2, 0, 2, 0);

            // Supplier 899 has three bills, but RCV713 is in R8 and is left out; the rows are
            // sorted here because their order is not asserted.
            var rows = (JArray)Api.Get("BillDetialPro", "Accid", "899", "depid", "R7");
            Assert.Equal(new[] { "RCV711 88711 1/5 W08", "RCV712 88712 0/3 W08" }, rows.Select(r => r["buyno"] + " " + r["buyserial"] + " "
                + r["checkedcount"] + "/" + r["notarraivedcount"] + " " + r["warehouse"]).OrderBy(s => s));
            // An empty Accid gives an empty array rather than every bill.
            Assert.Empty((JArray)Api.Get("BillDetialPro", "Accid", "", "depid", "R7"));
        }

        [Fact]
        public void inventory_adds_a_count_within_what_is_left_to_check_and_refuses_more()
        {
            Bill("RCV801", "R8", 870);
            Line(88801, "RCV801", "RCV-P6", 5, 0, 5, 1); Line(88802, "RCV801", "RCV-P7", 2, 0, 2, 0);

            // 88801 has 5 not arrived and 1 checked; adding 3 makes 4.
            Assert.Equal("1", (string)Api.Get("inventory", "buyserial", 88801, "buyno", "RCV801", "checkedcount", 3, "LoginID", "RC8", "CheckedIntelligent", "0"));
            // Adding 2 more would make 6, beyond the 5 not arrived, so it is refused with the
            // procedure's text and nothing is added, as the 4 read back shows.
            Assert.Equal("实际点货数量与应到数量不符！", (string)Api.Get("inventory", "buyserial", 88801, "buyno", "RCV801", "checkedcount", 2, "LoginID", "RC8", "CheckedIntelligent", "0"));
            Assert.Equal(new[] { "RCV-P6 4", "RCV-P7 0" },
                ((JArray)Api.Get("BillDetial", "buyno", "RCV801", "depid", "R8")).Select(r => r["fittingscoding"] + " " + r["checkedcount"]));
        }

        [Fact]
        public void InventoryProving_allows_at_most_what_is_left_to_check()
        {
            Bill("RCV811", "R8", 871);
            Line(88811, "RCV811", "RCV-P6", 5, 0, 5, 2);

            // With 5 not arrived and 2 checked, 3 more reaches exactly 5 and is allowed; 4 would
            // make 6.
            Assert.True((bool)Api.Get("InventoryProving", "BuySerial", "88811", "checkdcount", 3));
            Assert.False((bool)Api.Get("InventoryProving", "BuySerial", "88811", "checkdcount", 4));
        }

        [Fact]
        public void GetBuy_stockOut_lists_the_stock_out_lists_in_hand()
        {
            Db.Exec("DELETE FROM buy_stockOut WHERE serial BETWEEN 88001 AND 88004");
            Db.Exec("INSERT INTO buy_stockOut (serial, stockname, editer, stockoutstatus, depidO, depidT) VALUES (88001, 'list 1', 'RC1', 1, '07', '08'), (88002, 'list 2', 'RC1', 3, '07', '08'), (88003, 'list 3', 'RC1', 0, '07', '08'), (88004, 'list 4', 'RC1', 4, '07', '08')");

            // The serial filter ignores stock-out lists from other data in the same table; of the
            // seeded ones, statuses 1 and 3 are listed while 0 and 4 are not.
            var rows = ((JArray)Api.Get("GetBuy_stockOut")).Where(r => ((string)r["serial"]).StartsWith("8800")).ToList();
            Assert.Equal(new[] { "88001 list 1 1 07 08", "88002 list 2 3 07 08" }, rows.Select(r => r["serial"] + " " + r["stockname"] + " "
                + r["stockoutstatus"] + " " + r["depidO"] + " " + r["depidT"]).OrderBy(s => s));
        }

        /// <summary>
        /// Clears the list's check details with it, so the summed stockchecked starts from zero on
        /// each run.
        /// </summary>
        static void StockOut(int serial, string depidO, string buyno)
        {
            Db.Exec("DELETE FROM buy_stockOut WHERE serial = @p0", serial);
            Db.Exec("DELETE FROM buy_stockoutcheckdetail WHERE stockoutserial = @p0", serial);
            Db.Exec("INSERT INTO buy_stockOut (serial, stockname, stockoutstatus, depidO, depidT, buyno) VALUES (@p0, 'list', 1, @p1, '08', @p2)", serial, depidO, buyno);
        }

        static JToken StockOutCheck(int serial, string code, int count)
        {
            return Api.Get("upbuy_stockoutchecked", "stockoutserial", serial, "fittingscoding", code, "checkedcount", count, "loginid", "RC1");
        }

        [Fact]
        public void upbuy_stockoutchecked_records_the_check_and_answers_the_label_data()
        {
            StockOut(88011, "07", "P2406R0001");
            Part("RCV-S1", "07", "A05-01");
            // The part also gets a bin in the target department 08, which the label reports as
            // warehouseT.
            Db.Exec("INSERT INTO fit_fitdepware (fittingscoding, depid, warehouse) VALUES ('RCV-S1', '08', 'T01')");

            // Two checks of 2 and 3 add up to the 5 shown as stockchecked, both on the label and
            // in GetStockoutcheckdetail.
            StockOutCheck(88011, "RCV-S1", 2);
            var label = StockOutCheck(88011, "RCV-S1", 3).Single();
            Assert.Equal("RCV-S1 name RCV-S1 car RCV-S1 pc BARRCV-S1 07 5", string.Join(" ", new[] { "fittingscoding", "fittingsname", "carmodel",
                "unit", "fitbar", "depid", "stockchecked" }.Select(k => (string)label[k])));
            // buyno is a formatted form of the bill number and buyno1 the bill number as stored.
            Assert.Equal("APX2406*NXPR01 P2406R0001", label["buyno"] + " " + label["buyno1"]);
            // warehouseO is a formatted form of the source bin, warehouseO1 the bin as stored and
            // warehouseT the target department's bin.
            Assert.Equal("GG-5A-05-01 A05-01 T01", label["warehouseO"] + " " + label["warehouseO1"] + " " + label["warehouseT"]);
            Assert.Equal("1", (string)label["printType"]);
            Assert.Equal("RCV-S1 5", ((JArray)Api.Get("GetStockoutcheckdetail", "stockoutserial", 88011)).Select(r => r["fittingscoding"] + " " + r["stockchecked"]).Single());
        }

        [Fact]
        public void upbuy_stockoutchecked_letters_bins_from_10_on_keeps_an_empty_bill_and_fails_on_an_unknown_part()
        {
            StockOut(88012, "03", null);
            Part("RCV-S2", "03", "B12-3");

            var label = StockOutCheck(88012, "RCV-S2", 1).Single();
            Assert.Equal("CC-DB-12-3", (string)label["warehouseO"]);
            // A stock-out list with a null buyno gives an empty string, not null.
            Assert.Equal("", (string)label["buyno"]);
            // An unknown part makes the call fail with an HTTP error, which the test receives as a
            // WebException.
            Assert.Throws<WebException>(() => StockOutCheck(88012, "RCV-S9", 1));
        }

        [Fact]
        public void GetStockoutcheckdetail_sums_the_checks_of_the_list_per_part()
        {
            StockOut(88021, "07", null); StockOut(88022, "07", null);
            Part("RCV-S3", "07", "A01");
            // List 88021 has checks of RCV-S3 adding to 2 + 3 = 5 and one of RCV-S4; 88022's 7
            // belongs to another list and is not added.
            Db.Exec("INSERT INTO buy_stockoutcheckdetail (stockoutserial, fittingscoding, stockchecked) VALUES (88021, 'RCV-S3', 2), (88021, 'RCV-S3', 3), (88021, 'RCV-S4', 1), (88022, 'RCV-S3', 7)");

            var rows = (JArray)Api.Get("GetStockoutcheckdetail", "stockoutserial", 88021);
            // RCV-S4 has no part row, so its name and car model come back empty.
            Assert.Equal(new[] { "RCV-S3 5 name RCV-S3 car RCV-S3", "RCV-S4 1  " }, rows.Select(r => r["fittingscoding"] + " " + r["stockchecked"] + " "
                + r["fittingsname"] + " " + r["carmodel"]).OrderBy(s => s));
        }
    }
}
