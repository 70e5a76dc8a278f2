/*
 * Tests the handheld service's device, configuration and task-count endpoints. Helpers write palm,
 * task, on-sale and stock rows straight into the database, then each test calls an endpoint
 * through Api and checks the reply or the rows it changed. Palm resets one palm and empties its
 * task tables, so a test sees only the rows it adds itself. Counts is the usual probe: it calls
 * GetTaskCount, and tests compare its numbers before and after another endpoint changes task
 * status. Each test uses its own palm numbers, so tests sharing the database do not see each
 * other's rows.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PDAWcf.Tests
{
    // Device, configuration, task counts and the online list. Keys of this class: palmno "DV..",
    // loginids "dv..", depids "V4"/"V5", bills "DVB..", warehouses "DVW..", fittingscoding "DVF..",
    // carseries "DV1"/"DV2", display codes "DV..".
    public class DeviceTaskTests
    {
        /// <summary>
        /// Deletes and reinserts the palm definition, then clears the palm's rows in all four task
        /// tables. A rerun therefore starts from the same state, and rows of other palms are left
        /// alone.
        /// </summary>
        static void Palm(string palmno, string loginid, DateTime? opentime = null)
        {
            Db.Exec("DELETE FROM sub_palmdefine WHERE palmno = @p0", palmno);
            Db.Exec("INSERT INTO sub_palmdefine (palmno, loginid, opentime) VALUES (@p0, @p1, @p2)", palmno, loginid, opentime);
            // Only these fixed table names are concatenated into the SQL; the palm number is
            // always passed as a parameter.
            foreach (var table in new[] { "sub_palmpdtask", "sub_palmfittingonsale", "sub_palmcheckwarehouse", "sub_palmstockdetailtemp" })
                Db.Exec("DELETE FROM " + table + " WHERE palmno = @p0", palmno);
        }

        /// <summary>
        /// Inserts a count task with warehouse DVW1, part DVF1 and fitcount 5. It returns
        /// MAX(serial) over the palm's tasks, which is taken as the serial of the row just
        /// inserted.
        /// </summary>
        static int PdTask(string palmno, int status, int pdtype)
        {
            Db.Exec("INSERT INTO sub_palmpdtask (warehouse, fittingscoding, palmno, fitcount, status, pdtype) VALUES ('DVW1', 'DVF1', @p0, 5, @p1, @p2)", palmno, status, pdtype);
            return Convert.ToInt32(Db.Scalar("SELECT MAX(serial) FROM sub_palmpdtask WHERE palmno = @p0", palmno));
        }

        /// <summary>
        /// Unlike PdTask, the serial returned is the largest in the warehouse across all palms, not
        /// only this palm's.
        /// </summary>
        static int OnSale(string palmno, string status, string warehouse = "DVW1")
        {
            Db.Exec("INSERT INTO sub_palmfittingonsale (palmno, warehouse, fittingscoding, fitcount, status, inserttime) VALUES (@p0, @p1, 'DVF1', 2, @p2, GETDATE())", palmno, warehouse, status);
            return Convert.ToInt32(Db.Scalar("SELECT MAX(serial) FROM sub_palmfittingonsale WHERE warehouse = @p0", warehouse));
        }

        /// <summary>
        /// An empty palmno gives a line that no palm holds yet, as the rush-take tests use. The
        /// received flag is written to PdaRecvTask.
        /// </summary>
        static void StockLine(string billno, string palmno, string depid, bool finish, string stocktype = "0", bool received = false)
        {
            Db.Exec("INSERT INTO sub_palmstockdetailtemp (billno, stocktype, fittingscoding, depidw, finish, palmno, PdaRecvTask, inserttime) VALUES (@p0, @p1, 'DVF1', @p2, @p3, @p4, @p5, GETDATE())",
                billno, stocktype, depid, finish, palmno, received);
        }

        /// <summary>
        /// Always sends version 1.0.0. Single throws unless the reply holds exactly one element, so
        /// a reply with no count row fails the test here.
        /// </summary>
        static JToken Counts(string palmno, string loginid, string depid)
        {
            return Api.Get("GetTaskCount", "palmno", palmno, "loginid", loginid, "depid", depid, "version", "1.0.0").Single();
        }

        [Fact]
        public void GetTable_answers_the_fifty_test_rows()
        {
            var rows = Api.Get("GetTable");
            // Every one of the 50 rows must carry the same three values, joined here with "|" into
            // one string for comparison.
            Assert.Equal(50, rows.Count());
            Assert.All(rows, r => Assert.Equal("11111111|222222222222222|333333333333333333333333", r["a"] + "|" + r["b"] + "|" + r["c"]));
        }

        [Fact]
        public void TestPost_echoes_name_and_password()
        {
            // Mono's WCF reads one wrapped body member only; its default WebInvoke template also binds query arguments
            var reply = Api.Post("Pelvalio_Android_PDAService.svc/testPost?pwd=dv-b", Encoding.UTF8.GetBytes("{\"name\":\"dv-a\"}"), "application/json");
            // The name comes from the JSON body and the password from the query string; the reply
            // is the two joined with nothing between them.
            Assert.Equal("dv-adv-b", (string)reply["testPostResult"]);
        }

        [Fact]
        public void GetPdaVersion_answers_version_and_download_url_of_WebConfig()
        {
            // The reply is a two-element array: the version first, then the download URL built on
            // Api.BaseUrl.
            var reply = Api.Get("GetPdaVersion").Select(v => (string)v).ToArray();
            Assert.Equal("1.0.0", reply[0]);
            Assert.Equal(Api.BaseUrl + "/PDA.apk", reply[1]);
        }

        [Fact]
        public void SysTaskConnect_marks_the_listed_new_tasks_of_the_palm_started()
        {
            Palm("DVS1", "dv01");
            Palm("DVS2", "dv01");
            // Task a (status 1, pdtype 1) counts as a new count task and b (pdtype 3) as a new
            // warehouse change. Task other belongs to DVS2 and is used to check that another palm
            // is left alone.
            int a = PdTask("DVS1", 1, 1), b = PdTask("DVS1", 1, 3), other = PdTask("DVS2", 1, 1);
            int put = OnSale("DVS1", "1", "DVW2");
            var before = Counts("DVS1", "dv01", "V4");
            // Before the call, each kind of new task is counted once, so each number changing to 0
            // afterwards shows the call reached that kind.
            Assert.Equal("1|1|1", before["newpdcount"] + "|" + before["newchangewarecount"] + "|" + before["newonsalecount"]);

            // The serial list mixes count-task serials, another palm's serial and an on-sale
            // serial, all as one comma-separated string with moditype 0.
            Assert.Equal("1", (string)Api.Get("SysTaskConnect", "moditype", "0", "serial", a + "," + b + "," + other + "," + put, "palmno", "DVS1"));

            var counts = Counts("DVS1", "dv01", "V4");
            Assert.Equal("0", (string)counts["newpdcount"]);
            // Task a now counts as started: pdcount is 1 while newpdcount is 0.
            Assert.Equal("1", (string)counts["pdcount"]);
            Assert.Equal("0", (string)counts["newchangewarecount"]);
            Assert.Equal("0", (string)counts["newonsalecount"]);
            // DVS2's task was listed too, but it still counts as new, because only rows of the
            // named palm change.
            Assert.Equal("1", (string)Counts("DVS2", "dv01", "V4")["newpdcount"]);
        }

        [Fact]
        public void PDAStandard_answers_the_company_standard_or_1()
        {
            // With no company row the endpoint falls back to "1"; once a row exists, its Standard
            // value is returned.
            Db.Exec("DELETE FROM pub_companyinfo");
            Assert.Equal("1", (string)Api.Get("PDAStandard"));
            Db.Exec("INSERT INTO pub_companyinfo (Standard) VALUES ('0')");
            Assert.Equal("0", (string)Api.Get("PDAStandard"));
        }

        [Fact]
        public void PDAScanCheck_answers_FitCodeHasSpace_or_0()
        {
            // A missing FitCodeHasSpace parameter answers "0"; otherwise the stored paravalue is
            // returned as it is.
            Db.Exec("DELETE FROM pub_sysconfig WHERE paracode = 'FitCodeHasSpace'");
            Assert.Equal("0", (string)Api.Get("PDAScanCheck"));
            Db.Exec("INSERT INTO pub_sysconfig (paracode, paravalue) VALUES ('FitCodeHasSpace', '2')");
            Assert.Equal("2", (string)Api.Get("PDAScanCheck"));
        }

        [Fact]
        public void GetSaoMaXiLie_answers_the_prompt_then_each_car_series_with_its_leader()
        {
            Db.Exec("DELETE FROM fit_carseries WHERE carseriescode IN ('DV1', 'DV2')");
            Db.Exec("INSERT INTO fit_carseries (carseriescode, carseriesname, leader) VALUES ('DV1', 'dv series', 'L-')");
            Db.Exec("INSERT INTO fit_carseries (carseriescode, carseriesname, leader) VALUES ('DV2', 'dv other', 'M')");
            var list = Api.Get("GetSaoMaXiLie").Select(s => (string)s).ToList();
            // The first element is always the fixed prompt. Each series follows as name and leader
            // joined with "|", in no order that is checked, hence Contains.
            Assert.Equal("请选择", list[0]);
            Assert.Contains("dv series|L-", list);
            Assert.Contains("dv other|M", list);
        }

        [Fact]
        public void GetWare_PDADisplayInfo_answers_the_stock_up_display_rules_only()
        {
            Db.Exec("DELETE FROM ware_PDADisplayInfo WHERE InfoCode LIKE 'DV%'");
            Db.Exec("INSERT INTO ware_PDADisplayInfo (DisplayType, InfoCode, InfoName, display, special) VALUES ('备货', 'DV1', '货位', '1', 'x')");
            Db.Exec("INSERT INTO ware_PDADisplayInfo (DisplayType, InfoCode, InfoName, display, special) VALUES ('上架', 'DV2', '货位', '1', 'y')");
            // Other rows may exist in the shared table, so only codes with the DV prefix are kept
            // before checking. The row whose DisplayType differs from DV1's must be absent.
            var rows = Api.Get("GetWare_PDADisplayInfo").Where(r => ((string)r["InfoCode"]).StartsWith("DV")).ToList();
            var row = Assert.Single(rows);
            Assert.Equal("DV1", (string)row["InfoCode"]);
            Assert.Equal("备货", (string)row["DisplayType"]);
            Assert.Equal("货位", (string)row["InfoName"]);
            Assert.Equal("1", (string)row["display"]);
            Assert.Equal("x", (string)row["special"]);
        }

        [Fact]
        public void GetFitIdByNumfit_maps_a_numeric_code_to_its_part_and_passes_other_text_through()
        {
            Db.Exec("DELETE FROM fit_fittingsinfo WHERE fittingscoding IN ('DVF-N1', 'DVF-N2')");
            Db.Exec("INSERT INTO fit_fittingsinfo (fittingscoding, fittingsname, numfit) VALUES ('DVF-N1', 'part', '7700123')");
            Db.Exec("INSERT INTO fit_fittingsinfo (fittingscoding, fittingsname, numfit) VALUES ('DVF-N2', 'part', 'DV77X')");
            // A numeric code found in numfit answers its part code. A numeric code with no match
            // is returned unchanged.
            Assert.Equal("DVF-N1", (string)Api.Get("GetFitIdByNumfit", "numfit", "7700123"));
            Assert.Equal("7700999", (string)Api.Get("GetFitIdByNumfit", "numfit", "7700999"));
            // not numeric: taken as a part code as it is, without a lookup
            Assert.Equal("DV77X", (string)Api.Get("GetFitIdByNumfit", "numfit", "DV77X"));
        }

        [Fact]
        public void GetTaskCount_counts_the_palms_tasks_and_puts_the_palm_online()
        {
            // The open time is set to yesterday, so this call is the first of a new day for the
            // palm.
            Palm("DVT1", "dv02", DateTime.Today.AddDays(-1));
            // Only the first task counts as new: the second has status 2, and the third has pdtype
            // 3, which is a warehouse change rather than a count.
            PdTask("DVT1", 1, 1); PdTask("DVT1", 2, 1); PdTask("DVT1", 1, 3);
            // Of the four stock lines, only the first counts for V4. The second is already
            // received, the third is unfinished, and the fourth is in V5. That gives newstockcount
            // 1.
            StockLine("DVB1", "DVT1", "V4", true); StockLine("DVB1", "DVT1", "V4", true, received: true);
            StockLine("DVB1", "DVT1", "V4", false); StockLine("DVB1", "DVT1", "V5", true);

            var c = Counts("DVT1", "dv02", "V4");
            Assert.Equal("1|1", c["newpdcount"] + "|" + c["newstockcount"]);

            // online: the palm's login and time are written, and a new day restarts its open time
            Assert.Equal("dv02", Db.Scalar("SELECT loginid FROM sub_palmdefine WHERE palmno = 'DVT1'"));
            var regtime = (DateTime)Db.Scalar("SELECT regtime FROM sub_palmdefine WHERE palmno = 'DVT1'");
            // A five-minute tolerance allows for clock differences between the service and the
            // test machine.
            Assert.True(Math.Abs((regtime - DateTime.Now).TotalMinutes) < 5);
            Assert.Equal(DateTime.Today, ((DateTime)Db.Scalar("SELECT opentime FROM sub_palmdefine WHERE palmno = 'DVT1'")).Date);
        }

        [Fact]
        public void GetTaskCount_keeps_the_open_time_of_the_day_and_writes_a_new_operator_of_the_palm()
        {
            // Opened one minute after midnight today, so a call on the same day must leave this
            // exact time unchanged.
            var opened = DateTime.Today.AddMinutes(1);
            Palm("DVT2", "dv03", opened);
            Counts("DVT2", "dv03", "V4");
            Assert.Equal(opened, (DateTime)Db.Scalar("SELECT opentime FROM sub_palmdefine WHERE palmno = 'DVT2'"));
            // A second call with another login overwrites the palm's loginid.
            Counts("DVT2", "dv04", "V4");
            Assert.Equal("dv04", Db.Scalar("SELECT loginid FROM sub_palmdefine WHERE palmno = 'DVT2'"));
        }

        [Fact]
        public void Rush_take_refresh_type_2_hands_the_next_waiting_bill_to_the_palm()
        {
            Palm("DVR1", "dv05");
            // Clears every V5 line, not only prefixed ones, so the next waiting bill can only be
            // one added below.
            Db.Exec("DELETE FROM sub_palmstockdetailtemp WHERE depidw = 'V5'");
            // Bill DVB2 has two lines and DVB3 one, none of them held by a palm. The smaller bill
            // number, DVB2, is expected to be handed out.
            StockLine("DVB2", "", "V5", false); StockLine("DVB2", "", "V5", false); StockLine("DVB3", "", "V5", false);
            Assert.Equal("1", (string)Api.Get("upsub_palmRushTakeRefresh", "palmno", "DVR1", "loginid", "dv05", "depid", "V5", "refreshType", 2));
            var c = Counts("DVR1", "dv05", "V5");
            // The count of 2 matches DVB2's two lines. This shows the whole bill was handed out
            // while DVB3 was not.
            Assert.Equal("2", (string)c["newstockcount"]);
            Assert.Equal("DVB2", Db.Scalar("SELECT MIN(billno) FROM sub_palmstockdetailtemp WHERE palmno = 'DVR1'"));
            // Handed-out lines also record the requesting login as dealloginid.
            Assert.Equal("dv05", Db.Scalar("SELECT MIN(dealloginid) FROM sub_palmstockdetailtemp WHERE palmno = 'DVR1'"));
        }

        [Fact]
        public void Rush_take_refresh_answers_the_message_for_an_unknown_palm()
        {
            Palm("DVR3", "dv05");
            // Makes sure DVR9 has no definition, so the endpoint must answer with its message text
            // instead of a count.
            Db.Exec("DELETE FROM sub_palmdefine WHERE palmno = 'DVR9'");
            Assert.StartsWith("手持机未定义", (string)Api.Get("upsub_palmRushTakeRefresh", "palmno", "DVR9", "loginid", "dv05", "depid", "V5", "refreshType", 2));
        }

        [Fact]
        public void StockTask_marks_the_palms_finished_lines_of_the_department_received()
        {
            Palm("DVK1", "dv06");
            // Two finished V4 lines are marked, so the reply is "2". The unfinished line and the
            // V5 line stay as they are.
            StockLine("DVB4", "DVK1", "V4", true); StockLine("DVB4", "DVK1", "V4", true);
            StockLine("DVB4", "DVK1", "V4", false); StockLine("DVB4", "DVK1", "V5", true);
            Assert.Equal("2", (string)Api.Get("StockTask", "palmno", "DVK1", "depid", "V4"));
            Assert.Equal("0", (string)Counts("DVK1", "dv06", "V4")["newstockcount"]);
            // The V5 line was not touched, so it still counts as new for V5.
            Assert.Equal("1", (string)Counts("DVK1", "dv06", "V5")["newstockcount"]);
        }
    }
}
