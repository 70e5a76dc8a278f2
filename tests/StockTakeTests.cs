/*
 * These tests drive the stock-taking and bin-check calls of the PDA service end to end: each one
 * writes its own rows through SQL, calls the service by name with name/value argument pairs, and
 * compares the returned JSON with what the seeded rows imply. The static helpers build the
 * fixtures. Part rebuilds a part and its stock row in department Q5, Task and BinCheck add count
 * and bin-check lines and return their serial, and Palm clears a palm's lines so every test starts
 * empty. Lines and BinChecks read the lines back through the service itself. Each test uses its
 * own palm, part and bin keys, so tests do not see each other's rows.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PDAWcf.Tests
{
    // Stock-taking (盘点) and bin checks. Keys of this class: palmno "SK…", parts "SKF…", department
    // "Q5", bins "SKW…", login "SKU…".
    public class StockTakeTests
    {
        /// <summary>
        /// Every part and stock row is created in this department; Q6 serves as a department that
        /// holds nothing.
        /// </summary>
        const string Dep = "Q5";

        /// <summary>
        /// Deletes before inserting, so a rerun starts from the same state. The expected texts in
        /// the tests follow from the code: factoryclass and factoryclassscan become code + "C", and
        /// oemcode becomes "OE" + code. The fixed lastchangetime is the one whose year the listing
        /// test checks.
        /// </summary>
        static void Part(string code, string bin, int amount, int agent = 0, int commission = 0, string carmodel = null)
        {
            Db.Exec("DELETE FROM fit_fittingsinfo WHERE fittingscoding = @p0", code);
            Db.Exec("DELETE FROM fit_fitdepware WHERE fittingscoding = @p0", code);
            Db.Exec("INSERT INTO fit_fittingsinfo (fittingscoding, fittingsname, factoryclass, factoryclassscan, oemcode, numfit, carmodel, Specification) VALUES (@p0, @p1, @p2, @p2, @p3, @p4, @p5, @p6)",
                code, "name " + code, code + "C", "OE" + code, "N" + code, carmodel ?? "car " + code, "spec " + code);
            Db.Exec("INSERT INTO fit_fitdepware (fittingscoding, depid, warehouse, wareamount, wareagentcounts, warecommission, lastchangetime) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                code, Dep, bin, amount, agent, commission, new DateTime(2024, 5, 6, 7, 8, 9));
        }

        /// <summary>
        /// Returns the newest serial of the palm, which is taken to be the row just inserted. In
        /// the tests, status 1 is a line handed out, 2 is received and 3 is finished. pdtype is the
        /// task type, and movewarehouse is the bin a counted part moves to on SaveAllTask.
        /// </summary>
        static int Task(string palm, string code, string bin, int status, int pdtype, int fitcount = 5, string movewarehouse = null)
        {
            Db.Exec("INSERT INTO sub_palmpdtask (warehouse, fittingscoding, fittingsname, palmno, fitcount, status, pdtype, movewarehouse) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                bin, code, "name " + code, palm, fitcount, status, pdtype, movewarehouse);
            return Convert.ToInt32(Db.Scalar("SELECT MAX(serial) FROM sub_palmpdtask WHERE palmno = @p0", palm));
        }

        /// <summary>
        /// Clears both the count lines and the bin-check lines of the palm. Part and stock rows are
        /// left alone, since Part resets those.
        /// </summary>
        static void Palm(string palm)
        {
            Db.Exec("DELETE FROM sub_palmpdtask WHERE palmno = @p0", palm);
            Db.Exec("DELETE FROM sub_palmcheckwarehouse WHERE palmno = @p0", palm);
        }

        /// <summary>
        /// Reading the lines is not side-free: the first test shows that lines handed out with
        /// status 1 come back as received (status 2) on the next call.
        /// </summary>
        static JArray Lines(string palm, int pdtype = 1)
        {
            return (JArray)Api.Get("GetSTakeStockData", "palmno", palm, "pdtype", pdtype, "depid", Dep, "IsCheckType", 0);
        }

        /// <summary>
        /// Always signs as SKU1, which the second test reads back as loginid. The default checktype
        /// "1" is what SaveTask and SaveAllTask treat as a checked line.
        /// </summary>
        static string Check(int serial, string palm, int pdcount, string checktype = "1", string remarktype = "", string remark = "")
        {
            return (string)Api.Get("UpPdTaskCheck", "checktype", checktype, "serial", serial, "pdcount", pdcount,
                "remarktype", remarktype, "remark", remark, "palmno", palm, "loginid", "SKU1");
        }

        [Fact]
        public void GetSTakeStockData_lists_the_palms_open_lines_of_the_type_with_part_data_and_marks_new_ones_received()
        {
            Palm("SK1"); Palm("SK1X");
            Part("SKF11", "SKW1-02", 4); Part("SKF12", "SKW1-01", 2);
            // Two picture rows for SKF11 give the imgCount of 2 asserted below. SKF12 has none, so
            // its count is 0.
            Db.Exec("DELETE FROM fit_fittingspicindex WHERE fittingscoding = 'SKF11'");
            Db.Exec("INSERT INTO fit_fittingspicindex (picid, fittingscoding) VALUES (9511, 'SKF11'), (9512, 'SKF11')");
            int fresh = Task("SK1", "SKF11", "SKW1-02", 1, 1, 4);
            int received = Task("SK1", "SKF12", "SKW1-01", 2, 1, 2);
            Task("SK1", "SKF12", "SKW1-03", 3, 1);      // finished
            Task("SK1", "SKF12", "SKW1-04", 1, 3);      // other task type
            Task("SK1X", "SKF12", "SKW1-05", 1, 1);     // other palm

            var lines = Lines("SK1");
            // The order follows the bin, not the serial: SKW1-01 (received) comes before SKW1-02
            // (fresh) even though fresh was inserted first. The finished line, the pdtype 3 line
            // and palm SK1X are left out.
            Assert.Equal(new[] { received, fresh }, lines.Select(l => (int)l["serial"]));
            var line = lines[1];
            Assert.Equal("1", (string)line["status"]);
            Assert.Equal("4", (string)line["fitcount"]);
            Assert.Equal("car SKF11", (string)line["carmodel"]);
            Assert.Equal("OESKF11", (string)line["oemcode"]);
            Assert.Equal("SKF11C", (string)line["factoryclass"]);
            Assert.Equal("spec SKF11", (string)line["specification"]);
            Assert.Equal("NSKF11", (string)line["numfit"]);
            Assert.Equal(2024, DateTime.Parse((string)line["lastchangetime"]).Year);
            Assert.Equal(2, (int)line["imgCount"]);
            Assert.Equal(0, (int)lines[0]["imgCount"]);

            // the lines handed out with status 1 are now received (status 2)
            Assert.Equal(new[] { "2", "2" }, Lines("SK1").Select(l => (string)l["status"]));
        }

        [Fact]
        public void UpPdTaskCheck_records_the_count_on_the_palms_open_line()
        {
            Palm("SK2");
            int serial = Task("SK2", "SKF21", "SKW2-01", 2, 1, 5);
            Task("SK2", "SKF22", "SKW2-02", 2, 1, 3);

            // The checktype "6" comes back as fitstatus "6", so the call stores the value it is
            // given rather than a fixed one.
            Assert.Equal("1", Check(serial, "SK2", 4, "6", "R1", "one short"));
            var line = Lines("SK2").First(l => (int)l["serial"] == serial);
            Assert.Equal("4", (string)line["pdcount"]);
            Assert.Equal("6", (string)line["fitstatus"]);
            Assert.Equal("R1", (string)line["remarktype"]);
            Assert.Equal("one short", (string)line["remark"]);
            Assert.Equal("SKU1", (string)line["loginid"]);
            Assert.NotEqual("", (string)line["pdtime"]);
            // Only the line named by serial is counted; the palm's other line keeps pdcount "0".
            Assert.Equal("0", (string)Lines("SK2").First(l => (int)l["serial"] != serial)["pdcount"]);

            // another palm's line: not done
            Assert.Equal("0", Check(serial, "SK2X", 4));
        }

        [Fact]
        public void SaveTask_finishes_one_checked_line_and_stamps_its_bin()
        {
            Palm("SK3");
            Part("SKF31", "SKW3-01", 5);
            int serial = Task("SK3", "SKF31", "SKW3-01", 2, 1);
            int unchecked_ = Task("SK3", "SKF31", "SKW3-02", 2, 1);
            // Clearing checktime first makes the later NotNull check prove that SaveTask stamped
            // the bin itself.
            Db.Exec("UPDATE fit_fitdepware SET checktime = NULL WHERE fittingscoding = 'SKF31'");

            // A line not yet counted through UpPdTaskCheck cannot be finished, so this returns
            // "0".
            Assert.Equal("0", (string)Api.Get("SaveTask", "serial", unchecked_, "LoginId", "SKU1", "depid", Dep));
            Check(serial, "SK3", 5);
            Assert.Equal("1", (string)Api.Get("SaveTask", "serial", serial, "LoginId", "SKU1", "depid", Dep));

            // The finished line drops out of the open lines, and the unchecked one in the other
            // bin stays.
            Assert.Equal(new[] { unchecked_ }, Lines("SK3").Select(l => (int)l["serial"]));
            Assert.NotNull(Db.Scalar("SELECT checktime FROM fit_fitdepware WHERE fittingscoding = 'SKF31'"));
            // A line that is already finished cannot be saved again.
            Assert.Equal("0", (string)Api.Get("SaveTask", "serial", serial, "LoginId", "SKU1", "depid", Dep));
        }

        [Fact]
        public void SaveAllTask_finishes_the_checked_lines_of_the_palm_and_type_and_moves_parts_found()
        {
            Palm("SK4");
            Part("SKF41", "SKW4-01", 2); Part("SKF42", "SKW4-02", 1);
            int moved = Task("SK4", "SKF41", "SKW4-01", 2, 1, 2, "SKW4-09");
            int stays = Task("SK4", "SKF42", "SKW4-02", 2, 1, 1, "SKW4-08");
            int open = Task("SK4", "SKF42", "SKW4-03", 2, 1);
            int otherType = Task("SK4", "SKF42", "SKW4-04", 2, 2);
            // moved is counted 2 and stays is counted 0; both are pdtype 1. otherType is checked
            // too but belongs to pdtype 2, and open is never checked.
            Check(moved, "SK4", 2); Check(stays, "SK4", 0); Check(otherType, "SK4", 1);

            // "2" is the number of lines finished: moved and stays. otherType is outside pdtype 1,
            // and open has no count.
            Assert.Equal("2", (string)Api.Get("SaveAllTask", "LoginId", "SKU1", "palmno", "SK4", "pdtype", 1));
            Assert.Equal(new[] { open }, Lines("SK4").Select(l => (int)l["serial"]));
            Assert.Single(Lines("SK4", 2));
            // the part counted in its bin went to the line's movewarehouse; the one not found stayed
            var bins = Api.Get("SearchByWareCode", "WarehouseCode", "SKW4-", "depid", Dep, "Isinventory", false);
            // SKF41 was counted 2 in SKW4-01, so it now sits in its movewarehouse SKW4-09. SKF42
            // was counted 0, so it stays in SKW4-02 although its line named SKW4-08. The keys come
            // back sorted.
            Assert.Equal(new[] { "SKW4-02_SKF42", "SKW4-09_SKF41" }, bins.Select(b => (string)b["warekey"]));
            // No checked pdtype 1 lines are left, so a second call finishes nothing.
            Assert.Equal("0", (string)Api.Get("SaveAllTask", "LoginId", "SKU1", "palmno", "SK4", "pdtype", 1));
        }

        [Fact]
        public void GetRemarktype_lists_the_remark_types()
        {
            Db.Exec("DELETE FROM pub_datacontent WHERE datavalue IN ('SK1', 'SK2')");
            Db.Exec("INSERT INTO pub_datacontent (datacode, datavalue, dataname) VALUES ('remarktype', 'SK2', 'broken'), ('remarktype', 'SK1', 'missing'), ('brandclass', 'SK1', 'brand')");
            // Other remark types may already exist, so only the rows seeded here, all prefixed
            // "SK", are compared.
            var types = Api.Get("GetRemarktype").Where(t => ((string)t["datavalue"]).StartsWith("SK")).ToList();
            // Only datacode remarktype rows are listed, so the brandclass row with the same value
            // is excluded. They come ordered by datavalue: SK1 before SK2, although SK2 was
            // inserted first.
            Assert.Equal(new[] { "SK1:missing", "SK2:broken" }, types.Select(t => t["datavalue"] + ":" + t["dataname"]));
        }

        [Fact]
        public void GetCheckTaskDataByPalm_sums_up_the_palms_open_task()
        {
            Palm("SK6");
            Db.Exec("DELETE FROM sub_palmdefine WHERE palmno = 'SK6'");
            Db.Exec("DELETE FROM hr_loginuser WHERE loginid = 'SKU6'");
            // The palm-to-login row and the login's name are what give the summary its loginname.
            Db.Exec("INSERT INTO sub_palmdefine (palmno, loginid, regtime) VALUES ('SK6', 'SKU6', GETDATE())");
            Db.Exec("INSERT INTO hr_loginuser (loginid, loginname) VALUES ('SKU6', 'Stock Taker')");
            int same = Task("SK6", "SKF61", "SKW6-01", 2, 1, 4);
            int differs = Task("SK6", "SKF62", "SKW6-02", 2, 1, 3);
            Task("SK6", "SKF63", "SKW6-04", 1, 1, 2);
            Task("SK6", "SKF64", "SKW6-03", 2, 1, 1);
            Task("SK6", "SKF65", "SKW6-00", 3, 1, 9);   // finished
            Check(same, "SK6", 4); Check(differs, "SK6", 1);

            var row = Api.Get("GetCheckTaskDataByPalm", "PalmNo", "SK6").Single();
            Assert.Equal("Stock Taker", (string)row["loginname"]);
            Assert.Equal("4", (string)row["fitcount"]);
            // Worked from the open lines only (status 1 or 2): fitcount is 4 lines, and fitamount
            // is 4+3+2+1 = 10, with the finished line's 9 left out. overcount 2 is the two counted
            // lines. execptioncount 1 is differs, counted 1 against an expected 3.
            Assert.Equal("10", (string)row["fitamount"]);
            Assert.Equal("2", (string)row["overcount"]);
            Assert.Equal("1", (string)row["execptioncount"]);
            // Of the uncounted lines in SKW6-04 and SKW6-03, the lower bin is reported, not the
            // one inserted first.
            Assert.Equal("SKW6-03", (string)row["wareposition"]);
            // A palm with no palmdefine row and no lines gives an empty array.
            Assert.Empty(Api.Get("GetCheckTaskDataByPalm", "PalmNo", "SK6X"));
        }

        [Fact]
        public void SearchByWareCode_lists_the_bins_under_the_code_with_or_without_stock()
        {
            // SKF71 has amount 1, agent 2 and commission 3, and its Countunite below is 1+2+3 = 6.
            // SKF72 has no stock at all. SKF73 lies outside the SKW7-A prefix.
            Part("SKF71", "SKW7-A2", 1, 2, 3); Part("SKF72", "SKW7-A1", 0); Part("SKF73", "SKW7-B1", 4);
            var all = Api.Get("SearchByWareCode", "WarehouseCode", "SKW7-A", "depid", Dep, "Isinventory", false);
            Assert.Equal(new[] { "SKW7-A1_SKF72:0", "SKW7-A2_SKF71:6" }, all.Select(b => b["warekey"] + ":" + b["Countunite"]));
            var stocked = Api.Get("SearchByWareCode", "WarehouseCode", "SKW7-A", "depid", Dep, "Isinventory", true);
            // With Isinventory true, SKF72 is dropped because it has zero stock.
            Assert.Equal(new[] { "SKF71" }, stocked.Select(b => (string)b["fittingscoding"]));
            Assert.Empty(Api.Get("SearchByWareCode", "WarehouseCode", "SKW7-A", "depid", "Q6", "Isinventory", false));
        }

        [Fact]
        public void GetFitByWarehouse_lists_the_bins_parts_with_the_car_text_the_config_asks_for()
        {
            Part("SKF81", "SKW8-01", 1, 1, 1, "Golf"); Part("SKF82", "SKW8-02", 3);
            Db.Exec("UPDATE fit_fittingsinfo SET brandclass = 'SKB', producingarea = 'DE' WHERE fittingscoding = 'SKF81'");
            Db.Exec("DELETE FROM pub_datacontent WHERE datacode = 'brandclass' AND datavalue = 'SKB'");
            Db.Exec("INSERT INTO pub_datacontent (datacode, datavalue, dataname) VALUES ('brandclass', 'SKB', 'VW')");
            Func<string, JToken> fits = show =>
            {
                // The same department query is rerun after changing the global sellprintshow
                // setting. "3" gives brand name, producing area and car model. "1" gives brand
                // name and car model. "0" gives the car model alone. The brand name VW is looked
                // up from the brandclass row seeded above. The setting is left at "0" afterwards.
                Db.Exec("UPDATE pub_sysconfig SET paravalue = @p0 WHERE paracode = 'sellprintshow'", show);
                return Api.Get("GetFitByWarehouse", "warehouse", "SKW8-01", "depid", Dep);
            };

            var fit = fits("3").Single();
            Assert.Equal("SKF81", (string)fit["fittingscoding"]);
            // wareamount "3" is 1+1+1 for SKF81 (amount, agent, commission), matching how
            // Countunite adds up in the bin search.
            Assert.Equal("3", (string)fit["wareamount"]);
            Assert.Equal("OESKF81", (string)fit["oemcode"]);
            Assert.Equal("VW DE Golf", (string)fit["carmodel"]);
            Assert.Equal("VW Golf", (string)fits("1").Single()["carmodel"]);
            Assert.Equal("Golf", (string)fits("0").Single()["carmodel"]);
        }

        [Fact]
        public void upSub_PalmAddPDdataResult_enters_the_count_of_a_part_without_a_line()
        {
            Palm("SK9");
            Part("SKF91", "SKW9-01", 4, 1);
            // The stock row holds 4 plus agent 1, that is 5. The count entered is 2.
            Assert.Equal("1", (string)Api.Get("upSub_PalmAddPDdataResult", "depid", Dep, "palmno", "SK9", "fittingscoding", "SKF91", "checker", "SKU9", "pdcount", 2));

            // The lookup is by factoryclass, which Part set to the code plus "C".
            var fit = Api.Get("SerchbyFittingCoding", "fittingscoding", "SKF91C", "depid", Dep).Single();
            Assert.Equal("0", (string)fit["increase"]);
            // Worked: expected 5, counted 2, so decrease is 5 − 2 = 3 and increase stays 0. The
            // query below confirms a new count line with fitcount 5, pdcount 2 and addnew 1.
            Assert.Equal("3", (string)fit["decrease"]);
            Assert.NotEqual("", (string)fit["checktime"]);
            Assert.Equal(1L, Convert.ToInt64(Db.Scalar("SELECT COUNT(*) FROM sub_palmpdtask WHERE palmno = 'SK9' AND fittingscoding = 'SKF91' AND warehouse = 'SKW9-01' AND fitcount = 5 AND pdcount = 2 AND addnew = 1 AND loginid = 'SKU9'")));

            // a part the department does not hold: the reply is the error's text
            var error = (string)Api.Get("upSub_PalmAddPDdataResult", "depid", Dep, "palmno", "SK9", "fittingscoding", "SKF9X", "checker", "SKU9", "pdcount", 2);
            Assert.NotEqual("1", error);
            // The reply is not "1" but the failure text, which contains the characters checked
            // here.
            Assert.Contains("配件", error);
        }

        [Fact]
        public void upSub_PalmAddPDdataResultAll_enters_every_part_of_the_list_and_answers_1_even_when_one_fails()
        {
            Palm("SKA");
            Part("SKFA1", "SKWA-01", 2); Part("SKFA2", "SKWA-02", 2);
            // Each entry is four fields joined by "TX", with the count third. The entries are
            // SKFA1 counted 5, SKFAX (unknown) counted 1, and SKFA2 counted 0.
            string list = "SKFA1TX9696TX5TX2323TXSKFAXTX9696TX1TX2323TXSKFA2TX9696TX0TX2323TX";
            Assert.Equal("1", (string)Api.Get("upSub_PalmAddPDdataResultAll", "depid", Dep, "palmno", "SKA", "fitidNumStr", list, "checker", "SKU1"));
            // SKFA1 holds 2 and is counted 5, so increase is 5 − 2 = 3. SKFA2 holds 2 and is
            // counted 0, so decrease is 2.
            Assert.Equal("3", (string)Api.Get("SerchbyFittingCoding", "fittingscoding", "SKFA1C", "depid", Dep).Single()["increase"]);
            Assert.Equal("2", (string)Api.Get("SerchbyFittingCoding", "fittingscoding", "SKFA2C", "depid", Dep).Single()["decrease"]);
            // Only the two known parts get a line; SKFAX fails, yet the whole call still answered
            // "1".
            Assert.Equal(2L, Convert.ToInt64(Db.Scalar("SELECT COUNT(*) FROM sub_palmpdtask WHERE palmno = 'SKA'")));
        }

        static int BinCheck(string palm, string bin, int checktype, string status = "1")
        {
            // newwarehouse starts equal to the bin. Part SKFB1 and amount 3 are fixed for every
            // bin-check line.
            Db.Exec("INSERT INTO sub_palmcheckwarehouse (warehouse, newwarehouse, fittingscoding, fittingsname, amount, checktype, status, palmno) VALUES (@p0, @p0, 'SKFB1', 'name', 3, @p1, @p2, @p3)",
                bin, checktype, status, palm);
            return Convert.ToInt32(Db.Scalar("SELECT MAX(serial) FROM sub_palmcheckwarehouse WHERE palmno = @p0", palm));
        }

        static JToken BinChecks(string palm, string sift = "0")
        {
            return Api.Get("GetCheckWareHouse", "palmno", palm, "SiftType", sift);
        }

        [Fact]
        public void GetCheckWareHouse_lists_the_palms_open_bin_checks_of_the_chosen_type()
        {
            Palm("SKB");
            int first = BinCheck("SKB", "SKWB-01", 0);
            int second = BinCheck("SKB", "SKWB-02", 1);
            BinCheck("SKB", "SKWB-03", 0, "2");
            BinCheck("SKBX", "SKWB-04", 0);

            // SiftType "0" lists both types; the order is not asserted, hence the sort. The status
            // "2" line and palm SKBX are excluded.
            Assert.Equal(new[] { first, second }, BinChecks("SKB").Select(c => (int)c["serial"]).OrderBy(s => s));
            // The filter is shifted by one: SiftType "1" selects checktype 0 and "2" selects
            // checktype 1.
            Assert.Equal(new[] { first }, BinChecks("SKB", "1").Select(c => (int)c["serial"]));
            Assert.Equal(new[] { second }, BinChecks("SKB", "2").Select(c => (int)c["serial"]));
            // An unchecked line carries this cfitstatus text.
            Assert.Equal("未", (string)BinChecks("SKB", "1").Single()["cfitstatus"]);
        }

        [Fact]
        public void UpdateCheckStatus_records_the_bin_result_on_the_palms_open_line()
        {
            Palm("SKC");
            int serial = BinCheck("SKC", "SKWC-01", 0);
            Func<string, string, string> update = (palm, fitstatus) => (string)Api.Get("UpdateCheckStatus", "serial", serial, "fitstatus", fitstatus,
                "palmno", palm, "loginid", "SKU1", "remark", "top shelf", "maxcount", 12);

            Assert.Equal("1", update("SKC", "2"));
            var line = BinChecks("SKC").Single();
            Assert.Equal("2", (string)line["fitstatus"]);
            // fitstatus "2" maps to this cfitstatus text. The remark and maxcount arguments are
            // stored as wareremark and waremaxcount.
            Assert.Equal("无", (string)line["cfitstatus"]);
            Assert.Equal("top shelf", (string)line["wareremark"]);
            Assert.Equal("12", (string)line["waremaxcount"]);

            // an empty result leaves the line unchecked (next bin); another palm's line is not touched
            Assert.Equal("1", update("SKC", ""));
            // Passing an empty fitstatus puts the line back to the unchecked text.
            Assert.Equal("未", (string)BinChecks("SKC").Single()["cfitstatus"]);
            // The serial exists but belongs to SKC, so the call for SKCX changes nothing and
            // returns "0".
            Assert.Equal("0", update("SKCX", "1"));
        }

        [Fact]
        public void SaveTaskCheckWareHouse_closes_the_listed_bin_checks()
        {
            Palm("SKD");
            int a = BinCheck("SKD", "SKWD-01", 0), b = BinCheck("SKD", "SKWD-02", 0), c = BinCheck("SKD", "SKWD-03", 0);
            // The serials go as one slash-terminated list, "a/b/". The call answers a bool instead
            // of "1" or "0".
            Assert.True((bool)Api.Get("SaveTaskCheckWareHouse", "serial", a + "/" + b + "/", "palmno", "SKD", "loginid", "SKU1"));
            Assert.Equal(new[] { c }, BinChecks("SKD").Select(l => (int)l["serial"]));
            // a serial the palm has no open line for fails
            Assert.False((bool)Api.Get("SaveTaskCheckWareHouse", "serial", a.ToString(), "palmno", "SKD", "loginid", "SKU1"));
        }

        [Fact]
        public void CheckNewhouseCode_is_true_only_for_a_bin_of_the_department()
        {
            // The bin is rebuilt for Q5 only; SKWE-02 is never created, and the Q6 check uses a
            // bin that exists in another department.
            Db.Exec("DELETE FROM ware_depwarehouse WHERE warehouse = 'SKWE-01'");
            Db.Exec("INSERT INTO ware_depwarehouse (warehouse, depid) VALUES ('SKWE-01', @p0)", Dep);
            Assert.True((bool)Api.Get("CheckNewhouseCode", "newwarehouse", "SKWE-01", "depid", Dep));
            Assert.False((bool)Api.Get("CheckNewhouseCode", "newwarehouse", "SKWE-02", "depid", Dep));
            Assert.False((bool)Api.Get("CheckNewhouseCode", "newwarehouse", "SKWE-01", "depid", "Q6"));
        }
    }
}
