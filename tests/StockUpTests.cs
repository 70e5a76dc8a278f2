/*
 * Integration tests for the PDA stock-up, intelligent-warehouse box and dividing services, run
 * against a live database through Api.Get. The constructor clears and reseeds rows keyed by
 * department S7, the STK prefixes, user stk1 and customer 7707. Helper methods insert sale bills,
 * parts, stock-up lines, stocked details and box rows, and each test then calls service operations
 * and checks the JSON or strings they return. Most tests call several services in order, because
 * one service's effect is read back through another, such as SaveStockUp checked through
 * GetFenHuoZDMX.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PDAWcf.Tests
{
    // Stock-up (备货), intelligent-warehouse boxes and dividing (分货): department S7, palm STK1,
    // bills STK..., parts STK-..., boxes STKBOX..., user stk1, customer 7707.
    public class StockUpTests
    {
        /// <summary>
        /// These values also appear as literals ('S7', 'STK1', 'stk1') inside the SQL below, so
        /// changing a constant means changing those literals too.
        /// </summary>
        const string Dep = "S7", Palm = "STK1", User = "stk1";
        /// <summary>
        /// Fixed base time for inserttime; Line adds minutes to it so the relative age of lines is
        /// set explicitly.
        /// </summary>
        static readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0);

        /// <summary>
        /// xUnit builds a new instance for every test, so this constructor runs before each one and
        /// gives it the same starting rows.
        /// </summary>
        public StockUpTests()
        {
            // Deletes are scoped by the test keys only (depid S7, STK prefixes, stk1, 7707), so
            // other data in the shared database is left alone; pub_sysconfig is not reset here.
            foreach (var sql in new[] {
                "DELETE FROM sub_palmstockdetailtemp WHERE depidw = 'S7'",
                "DELETE FROM send_palmstockdetail WHERE billno LIKE 'STK%'",
                "DELETE FROM sale_sellbill WHERE billno LIKE 'STK%'",
                "DELETE FROM sale_billdetail WHERE billno LIKE 'STK%'",
                "DELETE FROM fit_fittingsinfo WHERE fittingscoding LIKE 'STK%'",
                "DELETE FROM fit_fitdepware WHERE depid = 'S7'",
                "DELETE FROM ware_AIOutBillBox WHERE boxCode LIKE 'STK%'",
                "DELETE FROM send_tempwarehouse WHERE depid = 'S7'",
                "DELETE FROM pub_payplace WHERE depid = 'S7'",
                "DELETE FROM pub_datacontent WHERE datavalue LIKE 'S7%'",
                "DELETE FROM hr_loginuser WHERE loginid = 'stk1'",
                "DELETE FROM sub_palmdefine WHERE palmno = 'STK1'",
                "DELETE FROM send_transportplan WHERE transportserial = 7707" })
                Db.Exec(sql);
            // The user and palm rows link palm STK1 to loginid stk1, which the allocation tests
            // read back as dealloginid.
            Db.Exec("INSERT INTO hr_loginuser (loginid, loginname) VALUES ('stk1', N'备货员')");
            Db.Exec("INSERT INTO sub_palmdefine (palmno, loginid) VALUES ('STK1', 'stk1')");
            // Lookup values: delivery modality S7 is the name bills show as 自提, and brand class
            // S7B is the brand the part rows use; both are removed by the datavalue LIKE 'S7%'
            // delete.
            Db.Exec("INSERT INTO pub_datacontent (datacode, datavalue, dataname) VALUES ('delivermodality', 'S7', N'自提'), ('brandclass', 'S7B', N'博世')");
            // Transport plan 7707 is the plan every bill points to, and it is read back as
            // transplanname.
            Db.Exec("INSERT INTO send_transportplan (transportserial, transplanname) VALUES (7707, N'早班车')");
        }

        /// <summary>
        /// Sale bill for customer 7707 in department S7, payplace P1 and billsum 99.5; accname is
        /// "客户" plus the bill number, for example 客户STK161.
        /// </summary>
        static void Bill(string billno, string deliverylocation = "A1")
        {
            Db.Exec("INSERT INTO sale_sellbill (billno, accid, accname, depidw, deliverylocation, delivermodality, transportserial, biller, payplace, billsum) " +
                    "VALUES (@p0, 7707, @p1, 'S7', @p2, 'S7', 7707, 'stk1', 'P1', 99.5)", billno, "客户" + billno, deliverylocation);
        }

        /// <summary>
        /// Part row; when no factory number is given, the part code serves as one.
        /// </summary>
        static void Part(string code, string originalparts, string factoryclass = null)
        {
            // factoryclassscan is the factory number with dashes removed, so F-77 becomes F77,
            // which the scan lookup matches.
            Db.Exec("INSERT INTO fit_fittingsinfo (fittingscoding, fittingsname, originalparts, factoryclass, factoryclassscan, producingarea, carmodel, brandclass, unit) " +
                    "VALUES (@p0, @p1, @p2, @p3, @p4, N'德国', N'途观', 'S7B', N'个')", code, "件" + code, originalparts, factoryclass ?? code, (factoryclass ?? code).Replace("-", ""));
        }

        /// <summary>A stock-up line (not yet on a PDA when palmno is null); returns its serial.</summary>
        static int Line(string billno, int billserial, string code, int stockcounts, int minutes = 0, bool ai = false, string palmno = null, bool recv = false)
        {
            // @p3 fills both sells and stockcounts; finish is 1 exactly when a palm is given,
            // warehouse is "W-" plus the code, and SplitAIWH marks a line for the intelligent
            // warehouse.
            Db.Exec("INSERT INTO sub_palmstockdetailtemp (billno, billserial, stocktype, fittingscoding, sells, stockcounts, warehouse, depidw, finish, palmno, " +
                    "PdaRecvTask, inserttime, deliverylocation, SplitAIWH, ergentint) VALUES (@p0, @p1, '0', @p2, @p3, @p3, @p9, 'S7', @p4, @p5, @p6, @p7, 'A1', @p8, 0)",
                    billno, billserial, code, stockcounts, palmno != null, palmno, recv, T0.AddMinutes(minutes), ai, "W-" + code);
            // The serial is found by billserial, so each test must use a billserial not used by
            // any other row in the table; the tests use distinct 770xxx numbers.
            return Convert.ToInt32(Db.Scalar("SELECT serial FROM sub_palmstockdetailtemp WHERE billserial = @p0", billserial));
        }

        /// <summary>
        /// Stocked detail row; payedcount is the amount already paid out, and stockedcounts minus
        /// payedcount is what the dividing tests expect to remain.
        /// </summary>
        static void Stocked(string billno, int billserial, string code, int stockcounts, int stockedcounts, int payedcount = 0)
        {
            Db.Exec("INSERT INTO send_palmstockdetail (billno, billserial, fittingscoding, stocktype, stockcounts, stockedcounts, payedcount) VALUES (@p0, @p1, @p2, '0', @p3, @p4, @p5)",
                    billno, billserial, code, stockcounts, stockedcounts, payedcount);
        }

        /// <summary>
        /// Returns null unless the line has finish = 1, so it tells whether a line is still held by
        /// a palm.
        /// </summary>
        static object OnPalm(int serial)
        {
            return Db.Scalar("SELECT palmno FROM sub_palmstockdetailtemp WHERE serial = @p0 AND finish = 1", serial);
        }

        [Fact]
        public void AllocatePDAByWareGroup_hands_the_waiting_bills_to_the_PDA_one_by_one()
        {
            // Line a belongs to STK102 at +5 minutes, and lines b and c belong to STK101 at +1 and
            // +2; STK101 is both earlier and lower in number, so this test does not separate those
            // two orders.
            Bill("STK101"); Bill("STK102");
            int a = Line("STK102", 770101, "STK-A", 2, 5), b = Line("STK101", 770102, "STK-B", 1, 1), c = Line("STK101", 770103, "STK-C", 3, 2);

            // The first call hands over all of STK101's waiting lines at once, b and c, and leaves
            // STK102's line a alone.
            Assert.Equal("STK101", (string)Api.Get("upsend_AllocatePDAByWareGroup", "depid", Dep, "palmno", Palm, "UseIntelligentWH", "0"));
            Assert.Equal(Palm, OnPalm(b)); Assert.Equal(Palm, OnPalm(c)); Assert.Null(OnPalm(a));
            Assert.Equal(User, Db.Scalar("SELECT dealloginid FROM sub_palmstockdetailtemp WHERE serial = @p0", b));
            // The second call takes the next bill, and a third returns an empty string once
            // nothing is waiting.
            Assert.Equal("STK102", (string)Api.Get("upsend_AllocatePDAByWareGroup", "depid", Dep, "palmno", Palm, "UseIntelligentWH", "0"));
            Assert.Equal("", (string)Api.Get("upsend_AllocatePDAByWareGroup", "depid", Dep, "palmno", Palm, "UseIntelligentWH", "0"));
            // An empty palm number is refused with an error string, not an exception.
            Assert.StartsWith("error:手持机号不能为空", (string)Api.Get("upsend_AllocatePDAByWareGroup", "depid", Dep, "palmno", "", "UseIntelligentWH", "0"));
        }

        [Fact]
        public void AllocatePDAByWareGroup_with_the_intelligent_warehouse_leaves_its_lines_to_it()
        {
            // STK111 has only an intelligent-warehouse line, while STK112 has one manual line and
            // one for the robot.
            Bill("STK111"); Bill("STK112");
            Line("STK111", 770111, "STK-A", 2, 1, ai: true);
            int manual = Line("STK112", 770112, "STK-B", 1, 2), robot = Line("STK112", 770113, "STK-C", 1, 3, ai: true);

            // With UseIntelligentWH 1, STK111 is skipped even though its line is older, and only
            // the manual line of STK112 goes to the palm.
            Assert.Equal("STK112", (string)Api.Get("upsend_AllocatePDAByWareGroup", "depid", Dep, "palmno", Palm, "UseIntelligentWH", "1"));
            Assert.Equal(Palm, OnPalm(manual)); Assert.Null(OnPalm(robot));
            Assert.Equal("", (string)Api.Get("upsend_AllocatePDAByWareGroup", "depid", Dep, "palmno", Palm, "UseIntelligentWH", "1"));
            // without the intelligent warehouse every line goes to a PDA
            Assert.Equal("STK111", (string)Api.Get("upsend_AllocatePDAByWareGroup", "depid", Dep, "palmno", Palm, "UseIntelligentWH", "0"));
        }

        [Fact]
        public void PDAAcceptStockTaskByBill_hands_one_bill_to_the_PDA()
        {
            // STK121 has one manual line; STK122 has one manual line and one intelligent-warehouse
            // line.
            Bill("STK121"); Bill("STK122");
            int a = Line("STK121", 770121, "STK-A", 2), b = Line("STK122", 770122, "STK-B", 1), robot = Line("STK122", 770123, "STK-C", 1, ai: true);

            // Accepting STK122 returns "1" and takes only its manual line; STK121's line stays
            // unassigned.
            Assert.Equal("1", (string)Api.Get("upsend_PDAAcceptStockTaskByBill", "depid", Dep, "palmno", Palm, "billno", "STK122", "UseIntelligentWH", "1"));
            Assert.Equal(Palm, OnPalm(b)); Assert.Null(OnPalm(robot)); Assert.Null(OnPalm(a));
            // With the robot line still held back, a second request finds nothing to hand out and
            // returns an error string.
            Assert.StartsWith("error:单据没有待派的备货任务", (string)Api.Get("upsend_PDAAcceptStockTaskByBill", "depid", Dep, "palmno", Palm, "billno", "STK122", "UseIntelligentWH", "1"));
            // Turning the intelligent warehouse off lets the same request take the remaining robot
            // line.
            Assert.Equal("1", (string)Api.Get("upsend_PDAAcceptStockTaskByBill", "depid", Dep, "palmno", Palm, "billno", "STK122", "UseIntelligentWH", "0"));
            Assert.Equal(Palm, OnPalm(robot));
        }

        /// <summary>Bill STK131 on the palm, two lines with their bill details, bins, stock and delivery location.</summary>
        static int[] TwoLinesOnPalm(bool recv = false)
        {
            // STK-B is inserted first but gets the bin W-STK-B, so the bin orders below do not
            // follow insertion order.
            Bill("STK131");
            Part("STK-B", "STKB"); Part("STK-A", "STKA");
            // Both lines start on the palm with finish 1, while recv sets PdaRecvTask, which the
            // bill-number list filters on.
            int a = Line("STK131", 770131, "STK-B", 4, palmno: Palm, recv: recv), b = Line("STK131", 770132, "STK-A", 2, palmno: Palm, recv: recv);
            // arrivedcount 1 on the STK-B detail is what the data list later reports for that
            // line.
            Db.Exec("INSERT INTO sale_billdetail (billserial, billno, fittingscoding, sells, arrivedcount) VALUES (770131, 'STK131', 'STK-B', 4, 1), (770132, 'STK131', 'STK-A', 2, 0)");
            // Only STK-B has a stock row (5, 2, 1); STK-A has none and is reported as 0.
            Db.Exec("INSERT INTO fit_fitdepware (fittingscoding, depid, wareamount, warecommission, wareagentcounts) VALUES ('STK-B', 'S7', 5, 2, 1)");
            // Location A1 gets PDA order 1 and allocation 1; the OrderType test adds B2 with 2 and
            // 0 to compare against it.
            Db.Exec("INSERT INTO send_tempwarehouse (wareheader, depid, curpdaorder, allocation) VALUES ('A1', 'S7', 1, 1)");
            // Payplace P1, the value every bill uses, is named 现金.
            Db.Exec("INSERT INTO pub_payplace (depid, payplace, payplacename) VALUES ('S7', 'P1', N'现金')");
            return new[] { a, b };
        }

        [Fact]
        public void GetTakeBillandStockData_lists_the_PDA_lines_and_marks_them_received()
        {
            // Each call that lists lines also sets PdaRecvTask on them, so the empty call must
            // come first to show that an unmatched filter marks nothing.
            var serials = TwoLinesOnPalm();
            // another delivery location: nothing is listed, and nothing is marked received
            Assert.Empty((JArray)Api.Get("GetTakeBillandStockData", "palmno", Palm, "OrderType", 1, "depid", Dep, "payplacename", "A9"));
            Assert.Equal(0, Convert.ToInt32(Db.Scalar("SELECT count(*) FROM sub_palmstockdetailtemp WHERE billno = 'STK131' AND PdaRecvTask = 1")));
            var list = (JArray)Api.Get("GetTakeBillandStockData", "palmno", Palm, "OrderType", 1, "depid", Dep, "payplacename", "");
            // OrderType 1 sorts by bin, so W-STK-A comes before W-STK-B and list[1] is line
            // serials[0].
            Assert.Equal(new[] { "W-STK-A", "W-STK-B" }, list.Select(r => (string)r["warehouse"]));
            var row = list[1];
            Assert.Equal(serials[0].ToString(), (string)row["serial"]);
            Assert.Equal("途观", (string)row["carmodel"]);             // sellprintshow 0, as db/schema.sql ships it: the model
            Assert.Equal("-", (string)row["accname"]);                 // isShowAccname=1
            // From the stock row 5, 2, 1 the service is expected to report 7.
            Assert.Equal("7", (string)row["wareamount"]);
            Assert.Equal("1", (string)row["arrivedcount"]);
            Assert.Equal("现金", (string)row["payplacename"]);
            Assert.Equal("自提", (string)row["delivermodalityName"]);
            Assert.Equal("0", (string)list[0]["wareamount"]);          // no stock row
            // Both lines of the bill are now marked received.
            Assert.Equal(2, Convert.ToInt32(Db.Scalar("SELECT count(*) FROM sub_palmstockdetailtemp WHERE billno = 'STK131' AND PdaRecvTask = 1")));

            // A palm that holds no lines gets an empty list.
            Assert.Empty((JArray)Api.Get("GetTakeBillandStockData", "palmno", "STK9", "OrderType", 1, "depid", Dep, "payplacename", ""));
        }

        [Fact]
        public void GetTakeBillandStockData_orders_by_OrderType()
        {
            // A second location is added below so that the three orderings give three different
            // results.
            TwoLinesOnPalm();   // location A1: PDA order 1, allocation 1
            Bill("STK135", "B2"); Part("STK-AB", "STKAB");
            Line("STK135", 770135, "STK-AB", 1, palmno: Palm);
            Db.Exec("INSERT INTO sale_billdetail (billserial, billno, fittingscoding, sells) VALUES (770135, 'STK135', 'STK-AB', 1)");
            Db.Exec("INSERT INTO send_tempwarehouse (wareheader, depid, curpdaorder, allocation) VALUES ('B2', 'S7', 2, 0)");

            string[] bins(int orderType) => Api.Get("GetTakeBillandStockData", "palmno", Palm, "OrderType", orderType, "depid", Dep, "payplacename", "")
                .Select(r => (string)r["warehouse"]).ToArray();
            // OrderType 0: A1 (PDA order 1) lines by bin, then B2 (order 2).
            Assert.Equal(new[] { "W-STK-A", "W-STK-B", "W-STK-AB" }, bins(0));   // PDA order first
            // OrderType 1: bin name only, and W-STK-AB sorts between W-STK-A and W-STK-B.
            Assert.Equal(new[] { "W-STK-A", "W-STK-AB", "W-STK-B" }, bins(1));   // bin first
            // OrderType 2: B2 first because its allocation is 0 against 1 for A1.
            Assert.Equal(new[] { "W-STK-AB", "W-STK-A", "W-STK-B" }, bins(2));   // allocation first
        }

        [Fact]
        public void GetTakeBillandStockData_model_label_follows_sellprintshow()
        {
            TwoLinesOnPalm();
            // The finally block puts sellprintshow back to 0, since the constructor does not reset
            // pub_sysconfig and other tests expect the model alone.
            try
            {
                // Setting 3 prefixes brand name and producing area to the model, and the label is
                // trimmed because it may carry padding.
                Db.Exec("UPDATE pub_sysconfig SET paravalue = '3' WHERE paracode = 'sellprintshow'");
                Assert.Equal("博世 德国 途观", ((string)Api.Get("GetTakeBillandStockData", "palmno", Palm, "OrderType", 0, "depid", Dep, "payplacename", "A1")[0]["carmodel"]).Trim());
                Db.Exec("UPDATE pub_sysconfig SET paravalue = '2' WHERE paracode = 'sellprintshow'");
                Assert.Equal("德国 途观", ((string)Api.Get("GetTakeBillandStockData", "palmno", Palm, "OrderType", 0, "depid", Dep, "payplacename", "")[0]["carmodel"]).Trim());
            }
            finally { Db.Exec("UPDATE pub_sysconfig SET paravalue = '0' WHERE paracode = 'sellprintshow'"); }
        }

        [Fact]
        public void GetTakeBillandStockBillno_lists_the_received_bills()
        {
            // Both STK131 lines are received; the bill is given its own billcount of 5.
            TwoLinesOnPalm(recv: true);
            Db.Exec("UPDATE sale_sellbill SET billcount = 5 WHERE billno = 'STK131'");
            // STK132 has a received line at -5 minutes but no sale bill row, so fields taken from
            // the bill are missing for it.
            Line("STK132", 770133, "STK-C", 1, minutes: -5, palmno: Palm, recv: true);   // no sale bill row
            Bill("STK133");
            // This line is on the palm but not received, so STK133 must not be listed.
            Line("STK133", 770134, "STK-C", 1, palmno: Palm);   // not yet received

            var list = (JArray)Api.Get("GetTakeBillandStockBillno", "palmno", Palm, "OrderType", 2);
            // STK132 comes first although its number sorts later; its line is the earlier one.
            Assert.Equal(new[] { "STK132", "STK131" }, list.Select(r => (string)r["billno"]));
            // STK131 shows the bill's count of 5, and STK132, with no bill, shows its 1 line on
            // the palm.
            Assert.Equal(new[] { "1", "5" }, list.Select(r => (string)r["billcount"]));   // the bill's own count, else the lines on the palm
            // With no bill row, accname comes back as an empty string.
            Assert.Equal(new[] { "", "客户STK131" }, list.Select(r => (string)r["accname"]));
            Assert.Equal("库房备货", (string)list[1]["stocktype"]);
            // billsum is parsed with the invariant culture so the check does not depend on the
            // machine's decimal separator.
            Assert.Equal(99.5m, decimal.Parse((string)list[1]["billsum"], System.Globalization.CultureInfo.InvariantCulture));
            Assert.Empty((JArray)Api.Get("GetTakeBillandStockBillno", "palmno", "STK9", "OrderType", 2));
        }

        [Fact]
        public void UpdataStockCount_records_the_picked_count()
        {
            var serials = TwoLinesOnPalm();
            // Line serials[0] waits for 4, so a picked count of 3 is accepted and the call returns
            // "1".
            Assert.Equal("1", (string)Api.Get("UpdataStockCount", "dealcount", 3, "loginid", User, "serial", serials[0], "depid", Dep));
            var row = Api.Get("GetTakeBillandStockData", "palmno", Palm, "OrderType", 1, "depid", Dep, "payplacename", "")
                .First(r => (string)r["serial"] == serials[0].ToString());
            Assert.Equal("3", (string)row["dealcount"]);
            Assert.Equal(User, (string)row["loginid"]);

            // A count of 5 exceeds the 4 waiting and is refused with a message string.
            Assert.StartsWith("备货数量超过待备货数量", (string)Api.Get("UpdataStockCount", "dealcount", 5, "loginid", User, "serial", serials[0], "depid", Dep));
        }

        [Fact]
        public void SaveStockUp_commits_the_picked_count_to_the_bill()
        {
            // The part code contains a plus sign, and the request below sends it in the form
            // shown.
            Bill("STK141"); Part("STK-P+1", "STKP1");
            int s = Line("STK141", 770141, "STK-P+1", 4, palmno: Palm);
            Stocked("STK141", 770141, "STK-P+1", 4, 0);
            // The picked count is set directly so that SaveStockUp has something to commit.
            Db.Exec("UPDATE sub_palmstockdetailtemp SET dealcount = 3 WHERE serial = @p0", s);

            // The call commits dealcount 3 into send_palmstockdetail and takes the line off the
            // palm, which OnPalm then reports as null.
            Assert.Equal("1", (string)Api.Get("SaveStockUp", "billno", "STK141", "stocktype", "0", "fittingscoding", "STK-P2BJH1", "serial", s));
            var line = Api.Get("GetFenHuoZDMX", "flag", "0", "billno", "STK141", "accid", 0, "depidw", Dep).Single();
            Assert.Equal(3, (int)line["stockedcounts"]);
            Assert.Null(OnPalm(s));
            // Saving the same serial again returns "0", so the count is not committed twice.
            Assert.Equal("0", (string)Api.Get("SaveStockUp", "billno", "STK141", "stocktype", "0", "fittingscoding", "STK-P2BJH1", "serial", s));
        }

        [Fact]
        public void SaveStockUpAll_commits_each_item_and_reports_the_failed_ones()
        {
            Bill("STK151");
            int a = Line("STK151", 770151, "STK-A", 2, palmno: Palm), b = Line("STK151", 770152, "STK-B", 2, palmno: Palm);
            Stocked("STK151", 770151, "STK-A", 2, 0); Stocked("STK151", 770152, "STK-B", 2, 0);
            // Both lines get picked count 2, equal to their stockcounts.
            Db.Exec("UPDATE sub_palmstockdetailtemp SET dealcount = 2 WHERE billno = 'STK151'");

            // Each item is billno, stocktype, part code and serial, joined by the literal
            // separator shown and ended with a comma.
            string item(int serial, string code) => "STK151/DAUACA/0/DAUACA/" + code + "/DAUACA/" + serial + ",";
            Assert.Equal("完成全部成功！", (string)Api.Get("SaveStockUpAll", "plstockInfo", item(a, "STK-A") + item(b, "STK-B")));
            Assert.Equal(new[] { 2, 2 }, Api.Get("GetFenHuoZDMX", "flag", "0", "billno", "STK151", "accid", 0, "depidw", Dep).Select(r => (int)r["stockedcounts"]));

            // An item holding only billno and stocktype fails, and the result ends with that item
            // in square brackets.
            string res = (string)Api.Get("SaveStockUpAll", "plstockInfo", "STK151/DAUACA/0,");
            Assert.EndsWith("[STK151/DAUACA/0]", res);
            Assert.NotEqual("完成全部成功！", res);
        }

        static void Box()
        {
            // The bill is placed at location B7 so the box search can show where it goes.
            Bill("STK161", "B7"); Part("STK-A", "STKA"); Part("STK-B", "STKB");
            // Before the box is confirmed, STK-A has 0 of 3 stocked and STK-B has 1 of 2.
            Stocked("STK161", 770161, "STK-A", 3, 0); Stocked("STK161", 770162, "STK-B", 2, 1);
            Db.Exec("INSERT INTO ware_AIOutBillBox (boxCode, billno, stocktype, fittingscoding, Quantity) VALUES " +
                    "('STKBOX1', 'STK161', '0', 'STK-A', 3), ('STKBOX1', 'STK161', '0', 'STK-B', 1)");
        }

        [Fact]
        public void AIboxCodeSearch_lists_the_box_contents()
        {
            Box();
            var list = (JArray)Api.Get("upware_AIboxCodeSearch", "boxCode", "STKBOX1");
            Assert.Equal(new[] { "STK-A", "STK-B" }, list.Select(r => (string)r["fittingscoding"]));
            Assert.Equal(new[] { 3, 1 }, list.Select(r => (int)r["Quantity"]));
            Assert.Equal("客户STK161", (string)list[0]["accname"]);
            Assert.Equal("B7", (string)list[0]["deliverylocation"]);
            Assert.Equal("件STK-B", (string)list[1]["fittingsname"]);
            // The box has not been confirmed yet, so each row reads 待确认.
            Assert.Equal("待确认", (string)list[0]["descript"]);
            // An unknown box code gives an empty list.
            Assert.Empty((JArray)Api.Get("upware_AIboxCodeSearch", "boxCode", "STKBOX9"));
        }

        [Fact]
        public void AIOutBillupBoxAffirm_counts_the_box_as_stocked_once()
        {
            Box();
            // Confirming adds the box quantities: STK-A 0+3=3 and STK-B 1+1=2.
            Assert.Equal("1", (string)Api.Get("upware_AIOutBillupBoxAffirm", "boxCode", "STKBOX1", "loginid", User));
            Assert.All(Api.Get("upware_AIboxCodeSearch", "boxCode", "STKBOX1"), r => Assert.Equal("已确认", (string)r["descript"]));
            Assert.Equal(new[] { 3, 2 }, Api.Get("GetFenHuoZDMX", "flag", "0", "billno", "STK161", "accid", 0, "depidw", Dep).Select(r => (int)r["stockedcounts"]));

            // A second confirmation is refused and the counts stay at 3 and 2, so a box is counted
            // only once.
            Assert.StartsWith("该箱已确认", (string)Api.Get("upware_AIOutBillupBoxAffirm", "boxCode", "STKBOX1", "loginid", User));
            Assert.Equal(new[] { 3, 2 }, Api.Get("GetFenHuoZDMX", "flag", "0", "billno", "STK161", "accid", 0, "depidw", Dep).Select(r => (int)r["stockedcounts"]));
        }

        /// <summary>Part STK-D+1 (original number STKD+1, factory number F-77) stocked on two bills, one fully paid out.</summary>
        static void Divisible()
        {
            // Part STK-D+1 has factory number F-77, stored for scanning as F77.
            Bill("STK171"); Bill("STK172"); Part("STK-D+1", "STKD+1", "F-77");
            // STK171 stocked 4 and paid 1, so 3 can still be divided; STK172 stocked 2 and paid 2,
            // leaving nothing.
            Stocked("STK171", 770171, "STK-D+1", 5, 4, 1);
            Stocked("STK172", 770172, "STK-D+1", 2, 2, 2);
        }

        [Fact]
        public void GetFenHuoListByFitId_lists_the_stocked_unpaid_lines_of_the_scanned_part()
        {
            Divisible();
            // The fitid is sent in the form shown and must still match part STK-D+1; only STK171
            // has unpaid stock.
            var row = ((JArray)Api.Get("GetFenHuoListByFitId", "depid", Dep, "fitid", "STK-DTXJIAHAOTX1")).Single();
            Assert.Equal("STK171", (string)row["billno"]);
            // quantity is stockedcounts minus payedcount: 4 - 1 = 3.
            Assert.Equal(3, (int)row["quantity"]);
            Assert.Equal(7707, (int)row["accid"]);
            Assert.Equal("博世", (string)row["brabdclassname"]);
            Assert.Equal("自提", (string)row["delivermodalityname"]);
            Assert.Equal("早班车", (string)row["transplanname"]);
            // "F 77" with the space dropped gives F77, which matches the scan column.
            Assert.Single((JArray)Api.Get("GetFenHuoListByFitId", "depid", Dep, "fitid", "F 77"));   // factory number, space dropped
            // Department S8 has none of these lines, so even the plain original number finds
            // nothing.
            Assert.Empty((JArray)Api.Get("GetFenHuoListByFitId", "depid", "S8", "fitid", "STKD+1"));
        }

        [Fact]
        public void DividePalmStockDetail_divides_at_most_the_unpaid_stock()
        {
            Divisible();
            // Dividing 2 of the 3 unpaid units is accepted, stores SendToNail and records the
            // login as DivideUper.
            Assert.Equal("1", (string)Api.Get("upware_DividePalmStockDetail", "billno", "STK171", "stocktype", "0", "fitid", "STK-DTXJIAHAOTX1",
                "DivideUpQty", "2", "loginname", User, "SendToNail", 1));
            var row = Api.Get("GetFenHuoListByFitId", "depid", Dep, "fitid", "STKD+1").Single();
            Assert.Equal(2, (int)row["DivideUpQty"]);
            Assert.True((bool)row["SendToNail"]);
            Assert.Equal(User, Db.Scalar("SELECT DivideUper FROM send_palmstockdetail WHERE billno = 'STK171'"));

            // A further 2 is refused, and the stored DivideUpQty stays at 2.
            Assert.StartsWith("分货数量超过可分货数量", (string)Api.Get("upware_DividePalmStockDetail", "billno", "STK171", "stocktype", "0", "fitid", "STK-D+1",
                "DivideUpQty", "2", "loginname", User, "SendToNail", 0));
            Assert.Equal(2, (int)Api.Get("GetFenHuoListByFitId", "depid", Dep, "fitid", "STKD+1").Single()["DivideUpQty"]);
        }

        [Fact]
        public void GetFenHuoZDMX_filters_by_flag()
        {
            // Lines: STK181/STK-B stocked 3 and paid 1, STK181/STK-A not stocked, and STK182/STK-A
            // stocked 1 and paid 1.
            Bill("STK181"); Bill("STK182"); Part("STK-A", "STKA"); Part("STK-B", "STKB");
            Stocked("STK181", 770181, "STK-B", 3, 3, 1);    // stocked, partly paid out
            Stocked("STK181", 770182, "STK-A", 2, 0);       // not yet stocked
            Stocked("STK182", 770183, "STK-A", 1, 1, 1);    // other bill, fully paid out

            string[] codes(string flag, string billno) =>
                Api.Get("GetFenHuoZDMX", "flag", flag, "billno", billno, "accid", 7707, "depidw", Dep).Select(r => (string)r["billno"] + ":" + (string)r["fittingscoding"]).ToArray();
            // Flag 0 lists every line of the bill; flag 1 lists only the stocked one, and flag 2
            // only the unstocked one.
            Assert.Equal(new[] { "STK181:STK-A", "STK181:STK-B" }, codes("0", "STK181"));
            Assert.Equal(new[] { "STK181:STK-B" }, codes("1", "STK181"));
            Assert.Equal(new[] { "STK181:STK-A" }, codes("2", "STK181"));
            // With an empty billno, flag 4 lists all three lines of customer 7707.
            Assert.Equal(3, codes("4", "").Length);
            // Flag 5 lists the two lines that have a payout, with STK182 first.
            Assert.Equal(new[] { "STK182:STK-A", "STK181:STK-B" }, codes("5", ""));
            // An unknown bill gives an empty list.
            Assert.Empty(codes("0", "STK189"));

            // With a bill number given, accid 0 still finds the line.
            var line = Api.Get("GetFenHuoZDMX", "flag", "1", "billno", "STK181", "accid", 0, "depidw", Dep).Single();
            Assert.Equal(new[] { 3, 3, 1, 770181 }, new[] { (int)line["stockcounts"], (int)line["stockedcounts"], (int)line["payedcount"], (int)line["billserial"] });
            // The unit comes from the part row that Part inserts.
            Assert.Equal("个", (string)line["unit"]);
        }
    }
}
