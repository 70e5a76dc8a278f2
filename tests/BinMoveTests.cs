/*
 * Exercises the handheld bin-move, part look-up, put-away and warehouse-assist operations end to
 * end. Each test seeds rows straight into the database through Db, calls an operation through
 * Api.Get (or Api.Svc for the put-away service), and then checks both the JSON answer and the rows
 * the call changed. The static helpers insert parts, stock rows, move or stock-take tasks and
 * put-away tasks, and return the new serial. Tests pass that serial to Row to pick their row out
 * of a list answer. All tests share one database, so each uses its own part codes and palm
 * numbers, and the shared config rows are inserted only when missing.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PDAWcf.Tests
{
    // Bin moves, part look-up, put-away and warehouse assist. Rows of this class: parts "BM…",
    // palms "BM…", login "BM01", stores "BM"/"BN", "01".
    public class BinMoveTests
    {
        /// <summary>
        /// The put-away operations are on a separate service; this name goes to Api.Svc, while
        /// every other operation here goes through Api.Get.
        /// </summary>
        const string PutAway = "Pelvalio_PutAway_PDAService";

        /// <summary>
        /// Derives the name and OEM code from the code (e.g. "BMR1" gives "name BMR1" and
        /// "OEMBMR1") and fixes the car and unit columns; practicality starts as 'P-OLD', which the
        /// warehouse-assist tests read back to see whether it was overwritten; omitted codes stay
        /// NULL.
        /// </summary>
        static void Part(string code, string originalparts = null, string factoryclass = null, string factoryclassscan = null)
        {
            Db.Exec("INSERT INTO fit_fittingsinfo (fittingscoding, fittingsname, originalparts, factoryclass, factoryclassscan, oemcode, carmodel, carseries, unit, practicality) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 'BM car', 'BMS', 'PC', 'P-OLD')",
                code, "name " + code, originalparts, factoryclass, factoryclassscan, "OEM" + code);
        }

        /// <summary>
        /// One stock row per part, store and bin. With the fixed agent count 1 and commission 2, an
        /// amount of 3 is answered as 6 in the search test, so changing these constants changes
        /// that expectation.
        /// </summary>
        static void Stock(string code, string depid, string warehouse, int wareamount = 0, int imperfect = 0)
        {
            Db.Exec("INSERT INTO fit_fitdepware (fittingscoding, depid, warehouse, wareamount, wareagentcounts, warecommission, imperfectcount) VALUES (@p0, @p1, @p2, @p3, 1, 2, @p4)",
                code, depid, warehouse, wareamount, imperfect);
        }

        /// <summary>
        /// The test comments use pdtype 3 for a move task and 1 for a stock-take task; status 1 is
        /// new, 2 is received and 3 is finished. The count is always 5, and movewarehouse is the
        /// target bin, NULL when omitted.
        /// </summary>
        static int PdTask(string palmno, string code, string warehouse, int pdtype, int status, string movewarehouse = null)
        {
            Db.Exec("INSERT INTO sub_palmpdtask (palmno, fittingscoding, fittingsname, warehouse, pdtype, status, fitcount, movewarehouse) VALUES (@p0, @p1, 'n', @p2, @p3, @p4, 5, @p5)",
                palmno, code, warehouse, pdtype, status, movewarehouse);
            // Filters by type as well as code, because one part can have a move task and a
            // stock-take task and each must get its own serial.
            return Serial("sub_palmpdtask", code, pdtype);
        }

        /// <summary>
        /// insertype and status are text columns here, so callers pass "1", "2" or "3"; order fills
        /// pdaSJOrder, which the listing test shows decides the order of the answer; the inserting
        /// login is always BM01.
        /// </summary>
        static int OnSale(string palmno, string code, string warehouse, string insertype, string status, int order, int fitcount = 4)
        {
            Db.Exec("INSERT INTO sub_palmfittingonsale (palmno, fittingscoding, warehouse, insertype, status, pdaSJOrder, fitcount, insertloginid, imperfect) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, 'BM01', 0)",
                palmno, code, warehouse, insertype, status, order, fitcount);
            // A null type leaves the pdtype filter off, since the put-away table is filtered by
            // code alone.
            return Serial("sub_palmfittingonsale", code, null);
        }

        /// <summary>
        /// The table name cannot be a parameter, so it is concatenated. Serial("sub_palmpdtask",
        /// "BMR1", 3) adds " AND pdtype = 3". It relies on serials growing with each insert, so MAX
        /// is the row just written. If no row matches, MAX gives NULL and the int cast throws.
        /// </summary>
        static int Serial(string table, string code, int? pdtype)
        {
            return (int)Db.Scalar("SELECT MAX(serial) FROM " + table + " WHERE fittingscoding = @p0" + (pdtype == null ? "" : " AND pdtype = " + pdtype), code);
        }

        /// <summary>
        /// Compares the serial as text, so it matches whether the answer carries it as a number or
        /// a string; Single fails the test when the row is missing or appears twice.
        /// </summary>
        static JObject Row(JToken list, int serial)
        {
            return list.Cast<JObject>().Single(r => (string)r["serial"] == serial.ToString());
        }

        /// <summary>
        /// Reads the column as the database returns it, so tests compare against an int for count
        /// columns and a string for status.
        /// </summary>
        static object OnSaleValue(string column, int serial)
        {
            return Db.Scalar("SELECT " + column + " FROM sub_palmfittingonsale WHERE serial = @p0", serial);
        }

        static JToken Search(string code, string depid)
        {
            return Api.Get("SerchbyFittingCoding", "fittingscoding", code, "depid", depid);
        }

        /// <summary>
        /// Insert-if-missing, so every put-away test can call it and reruns add no duplicates; the
        /// user name 'BM user' is what the listing test expects as loginname.
        /// </summary>
        static void PutAwayConfig()
        {
            Db.Exec("INSERT INTO pub_sysconfig (paracode, paravalue) SELECT 'sellprintshow', '0' WHERE NOT EXISTS (SELECT 1 FROM pub_sysconfig WHERE paracode = 'sellprintshow')");
            Db.Exec("INSERT INTO hr_loginuser (loginid, loginname) SELECT 'BM01', 'BM user' WHERE NOT EXISTS (SELECT 1 FROM hr_loginuser WHERE loginid = 'BM01')");
        }

        [Fact]
        public void GetRemoveStorage_lists_the_open_move_tasks_of_the_palm_and_marks_them_received()
        {
            Part("BMR1"); Part("BMR2");
            // Status 1 (new) and 2 (received) both count as open, so both of these tasks are
            // listed.
            int b = PdTask("BMP1", "BMR1", "B-01", 3, 1);
            int a = PdTask("BMP1", "BMR2", "A-01", 3, 2);
            PdTask("BMP1", "BMR1", "C-01", 1, 1);   // a stock-take task of the same palm
            PdTask("BMP1", "BMR2", "D-01", 3, 3);   // a finished move task

            var list = Api.Get("GetRemoveStorage", "palmno", "BMP1");

            // a was inserted after b yet comes first, so the list is not in serial order; a's bin
            // A-01 sorts before b's B-01.
            Assert.Equal(new[] { a.ToString(), b.ToString() }, list.Select(r => (string)r["serial"]));
            Assert.Equal("B-01", (string)Row(list, b)["warehouse"]);
            // b was status 1 before the listing, so listing raised it to received.
            Assert.Equal(2, (int)Db.Scalar("SELECT status FROM sub_palmpdtask WHERE serial = @p0", b));
            // An unknown palm answers an empty list, not an error.
            Assert.Empty(Api.Get("GetRemoveStorage", "palmno", "BMP-none"));
        }

        [Fact]
        public void SaveRemoveCount_records_moved_or_not_moved()
        {
            Part("BMA1"); Part("BMA2");
            // Both tasks start already received (status 2) and carry a target bin, as
            // SaveRemoveCount expects of an open task.
            int moved = PdTask("BMP2", "BMA1", "OLD-1", 3, 2, "NEW-1");
            int kept = PdTask("BMP2", "BMA2", "OLD-2", 3, 2, "NEW-2");

            Assert.Equal("1", (string)Api.Get("SaveRemoveCount", "serial", moved, "Ismove", "true", "palmno", "BMP2", "loginid", "BM01"));
            Assert.Equal("1", (string)Api.Get("SaveRemoveCount", "serial", kept, "Ismove", "false", "palmno", "BMP2", "loginid", "BM01"));

            var list = Api.Get("GetRemoveStorage", "palmno", "BMP2");
            // Moved gives pdcount 1 and fitstatus 3, not moved gives 0 and 1, and both tasks stay
            // in the open list until SaveAllRemoveTask closes them.
            Assert.Equal(new[] { "1", "3" }, new[] { (string)Row(list, moved)["pdcount"], (string)Row(list, moved)["fitstatus"] });
            Assert.Equal(new[] { "0", "1" }, new[] { (string)Row(list, kept)["pdcount"], (string)Row(list, kept)["fitstatus"] });
            // a serial that is not an open task of this palm
            Assert.Equal("0", (string)Api.Get("SaveRemoveCount", "serial", moved, "Ismove", "true", "palmno", "BMP-other", "loginid", "BM01"));
        }

        [Fact]
        public void SaveAllRemoveTask_closes_the_checked_tasks_and_moves_the_moved_parts()
        {
            Part("BMA3"); Part("BMA4");
            // Stock sits at the old bins, so the test can see which stock row gets rewritten.
            Stock("BMA3", "BM", "OLD-3"); Stock("BMA4", "BM", "OLD-4");
            int moved = PdTask("BMP3", "BMA3", "OLD-3", 3, 2, "NEW-3");
            int kept = PdTask("BMP3", "BMA4", "OLD-4", 3, 2, "NEW-4");
            Api.Get("SaveRemoveCount", "serial", moved, "Ismove", "true", "palmno", "BMP3", "loginid", "BM01");
            Api.Get("SaveRemoveCount", "serial", kept, "Ismove", "false", "palmno", "BMP3", "loginid", "BM01");

            // The answer is the number of tasks closed: both the moved and the not-moved one
            // count.
            Assert.Equal("2", (string)Api.Get("SaveAllRemoveTask", "LoginId", "BM01", "PalmNo", "BMP3"));

            Assert.Empty(Api.Get("GetRemoveStorage", "palmno", "BMP3"));
            // Only the task marked as moved carries its target bin into the stock row; BMA4 keeps
            // OLD-4.
            Assert.Equal("NEW-3", Db.Scalar("SELECT warehouse FROM fit_fitdepware WHERE fittingscoding = 'BMA3'"));
            Assert.Equal("OLD-4", Db.Scalar("SELECT warehouse FROM fit_fitdepware WHERE fittingscoding = 'BMA4'"));
            // Nothing is left to close, so the count is "0".
            Assert.Equal("0", (string)Api.Get("SaveAllRemoveTask", "LoginId", "BM01", "PalmNo", "BMP3"));
        }

        [Fact]
        public void SerchbyFittingCoding_finds_the_stores_row_by_original_or_factory_code()
        {
            // Original code with a "+", factory class with a dash and a blank, and its scan form
            // without them.
            Part("BMS1", "BMOE1+2", "BM-FC 1", "BMFC1");
            // Two stores with amounts 3 and 7; the store argument decides which row answers.
            Stock("BMS1", "BM", "A-01", 3); Stock("BMS1", "BN", "Z-99", 7);

            // the handheld sends "+" as TXJIAHAOTX; dashes and blanks of the scan are dropped
            var found = (JObject)Search("BM-OE1TXJIAHAOTX2", "BM").Single();
            // The scan "BM-OE1TXJIAHAOTX2" becomes "BMOE1+2" once the dash is dropped and the
            // marker turned back, which matches the original code.
            Assert.Equal("BMS1", (string)found["fittingscoding"]);
            Assert.Equal("A-01", (string)found["warehouse"]);
            Assert.Equal("6", (string)found["wareamount"]);
            // Same value as the Web.config setting checked in ConfigTests.
            Assert.Equal("0", (string)found["isMovePointShowNum"]);

            // "BM FC1" loses its blank and matches the factory scan form; store BN answers its own
            // bin, Z-99.
            Assert.Equal("Z-99", (string)Search("BM FC1", "BN").Single()["warehouse"]);
            Assert.Empty(Search("BMOE-none", "BM"));
        }

        [Fact]
        public void upCjm_sets_the_factory_code_and_its_scan_form()
        {
            // The part's own code contains "+", so upCjm must turn the marker back before it finds
            // the part.
            Part("BMC+1"); Stock("BMC+1", "BM", "A-02");

            Assert.Equal("1", (string)Api.Get("upCjm", "fittingscoding", "BMCTXJIAHAOTX1", "factoryclass", "BM-NEW 7"));

            // Searching "BMNEW7" finds the part, so upCjm also wrote the scan form without dash
            // and blank, while factoryclass keeps the text as sent.
            var found = Search("BMNEW7", "BM").Single();
            Assert.Equal("BMC+1", (string)found["fittingscoding"]);
            Assert.Equal("BM-NEW 7", (string)found["factoryclass"]);
        }

        [Fact]
        public void MoveWare_moves_the_part_found_by_its_original_code_to_the_new_bin()
        {
            // The same bin in two stores, so the test can show that only the named store's row
            // moves.
            Part("BMM1", "BMMOE1"); Stock("BMM1", "BM", "A-03"); Stock("BMM1", "BN", "A-03");

            // "BM-MOE1" matches the original code "BMMOE1" once the dash is dropped; depid BM
            // limits the move to that store.
            Assert.Equal("1", (string)Api.Get("MoveWare", "fittingscoding", "BM-MOE1", "newwarehouse", "B-03", "loginid", "BM01", "palmno", "BMP4", "depid", "BM"));

            var found = Search("BMMOE1", "BM").Single();
            Assert.Equal("B-03", (string)found["warehouse"]);
            // The login of the call is recorded as the changer of the stock row.
            Assert.Equal("BM01", (string)found["warechanger"]);
            Assert.Equal("A-03", (string)Search("BMMOE1", "BN").Single()["warehouse"]);
            // an unknown code reaches the procedure empty; its error comes back as the answer
            string error = (string)Api.Get("MoveWare", "fittingscoding", "BMMOE-none", "newwarehouse", "B-03", "loginid", "BM01", "palmno", "BMP4", "depid", "BM");
            Assert.NotEqual("1", error);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void upBYCW_sets_the_reserve_bin_of_the_part_found_by_its_original_code()
        {
            Part("BMB1", "BMBOE1"); Stock("BMB1", "BM", "A-04");

            // The call has no store argument; it is answered with "1" on success.
            Assert.Equal("1", (string)Api.Get("upBYCW", "fittingscoding", "BMBOE1", "newwarehouse", "R-04"));

            var found = Search("BMBOE1", "BM").Single();
            // The reserve bin is answered as newwarehouse, while the bin itself stays A-04.
            Assert.Equal("R-04", (string)found["newwarehouse"]);
            Assert.Equal("A-04", (string)found["warehouse"]);
        }

        [Fact]
        public void upTiaoCang_moves_the_part_by_its_own_code()
        {
            Part("BMT1", "BMTOE1"); Stock("BMT1", "BM", "A-05");

            // Here the lookup uses the part's own code "BMT1", not the original code; the search
            // by original code confirms the move.
            Assert.Equal("1", (string)Api.Get("upTiaoCang", "fittingscoding", "BMT1", "newwarehouse", "C-05", "loginid", "BM01", "palmno", "BMP4", "depid", "BM"));
            Assert.Equal("C-05", (string)Search("BMTOE1", "BM").Single()["warehouse"]);

            string error = (string)Api.Get("upTiaoCang", "fittingscoding", "BMT-none", "newwarehouse", "C-05", "loginid", "BM01", "palmno", "BMP4", "depid", "BM");
            Assert.NotEqual("1", error);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void GetKuCunNum_answers_1_when_the_part_has_stock_else_0()
        {
            Part("BMK1"); Part("BMK2");
            // BMK1 has only an imperfect count of 2 and is answered 1, so imperfect stock counts;
            // BMK2 has neither count set.
            Db.Exec("INSERT INTO fit_fitdepware (fittingscoding, depid, warehouse, imperfectcount) VALUES ('BMK1', '01', 'K-1', 2)");
            Db.Exec("INSERT INTO fit_fitdepware (fittingscoding, depid, warehouse) VALUES ('BMK2', '01', 'K-2')");

            // This operation answers a number, not the "1"/"0" text of the other operations.
            Assert.Equal(1, (int)Api.Get("GetKuCunNum", "depid", "01", "fittingscoding", "BMK1"));
            Assert.Equal(0, (int)Api.Get("GetKuCunNum", "depid", "01", "fittingscoding", "BMK2"));
            // An unknown part answers 0 rather than an error.
            Assert.Equal(0, (int)Api.Get("GetKuCunNum", "depid", "01", "fittingscoding", "BMK-none"));
            // the stock of the store asked for
            Db.Exec("INSERT INTO fit_fitdepware (fittingscoding, depid, warehouse, wareamount) VALUES ('BMK2', 'BN', 'K-3', 1)");
            Assert.Equal(1, (int)Api.Get("GetKuCunNum", "depid", "BN", "fittingscoding", "BMK2"));
            // BMK1 has stock only in store 01, so for BN it answers 0: the check is per store.
            Assert.Equal(0, (int)Api.Get("GetKuCunNum", "depid", "BN", "fittingscoding", "BMK1"));
        }

        [Fact]
        public void GetPutStorageRackData_lists_the_palms_tasks_and_marks_the_new_ones_received()
        {
            PutAwayConfig();
            Part("BMU1"); Part("BMU2"); Part("BMU3");
            // Already received (status 2) with put-away type 2 and order 1.
            int started = OnSale("BMP5", "BMU2", "W-2", "2", "2", 1);
            int fresh = OnSale("BMP5", "BMU1", "W-1", "1", "1", 2);   // never serial 1
            // A task of another palm, which must not be listed.
            OnSale("BMP6", "BMU3", "W-1", "1", "1", 1);
            OnSale("BMP5", "BMU3", "W-0", "1", "3", 0);   // finished: no longer listed
            // A detail line for the fresh task, with BM01 as dealer, supplies its onsaleserial and
            // dealloginid.
            Db.Exec("INSERT INTO sub_palmfittingonsaledetail (onsaleserial, dealloginid) VALUES (@p0, 'BM01')", fresh);

            // Empty bin and type mean no filter; the parameter name "longinID" is what the service
            // takes.
            var list = Api.Svc(PutAway, "GetPutStorageRackData", "palmno", "BMP5", "longinID", "BM01", "warehouse", "", "insertype", "");

            // Ordered by pdaSJOrder: started (order 1) comes before fresh (order 2), although its
            // bin W-2 sorts after W-1.
            Assert.Equal(new[] { started.ToString(), fresh.ToString() }, list.Select(r => (string)r["serial"]));
            Assert.Equal(fresh.ToString(), (string)Row(list, fresh)["onsaleserial"]);
            Assert.Equal("BM01", (string)Row(list, fresh)["dealloginid"]);
            // A task without a detail line answers onsaleserial "0".
            Assert.Equal("0", (string)Row(list, started)["onsaleserial"]);
            Assert.Equal("BM user", (string)Row(list, fresh)["loginname"]);
            // the task that was new (status 1) is now received by the palm
            Assert.Equal("2", OnSaleValue("status", fresh));
        }

        [Fact]
        public void GetPutStorageRackData_filters_by_bin_and_put_away_type()
        {
            PutAwayConfig();
            Part("BMV1"); Part("BMV2");
            // Each task differs in both bin and type, so each filter alone leaves exactly one row.
            int w1 = OnSale("BMP7", "BMV1", "W-1", "1", "2", 1);
            int w2 = OnSale("BMP7", "BMV2", "W-2", "2", "2", 2);

            Assert.Equal(w1.ToString(), (string)Api.Svc(PutAway, "GetPutStorageRackData", "palmno", "BMP7", "longinID", "BM01", "warehouse", "W-1", "insertype", "").Single()["serial"]);
            Assert.Equal(w2.ToString(), (string)Api.Svc(PutAway, "GetPutStorageRackData", "palmno", "BMP7", "longinID", "BM01", "warehouse", "", "insertype", "2").Single()["serial"]);
        }

        [Fact]
        public void UpdataCountOnsale_records_the_count_and_the_user()
        {
            PutAwayConfig();
            Part("BMW1");
            // Four pieces to put away.
            int task = OnSale("BMP8", "BMW1", "W-1", "1", "2", 1, 4);

            // 3 of the 4 is within the count, so the answer is "1".
            Assert.Equal("1", (string)Api.Svc(PutAway, "UpdataCountOnsale", "serial", task, "dealcount", 3, "palmno", "BMP8", "loginid", "BM01"));

            var row = Api.Svc(PutAway, "GetPutStorageRackData", "palmno", "BMP8", "longinID", "BM01", "warehouse", "", "insertype", "").Single();
            Assert.Equal("3", (string)row["dealcount"]);
            // onsaleserial is now the task's own serial; in the listing test this only held for
            // the task that had a detail line.
            Assert.Equal(task.ToString(), (string)row["onsaleserial"]);
            // a count above what is left to put away: the procedure's message is the answer
            string error = (string)Api.Svc(PutAway, "UpdataCountOnsale", "serial", task, "dealcount", 9, "palmno", "BMP8", "loginid", "BM01");
            Assert.NotEqual("1", error);
            // After 3 of 4, only 1 is left, so 9 is refused and the recorded count stays 3.
            Assert.Equal(3, OnSaleValue("dealcount", task));
        }

        [Fact]
        public void UpdataCountOnsaleAndSave_records_and_finishes_the_count()
        {
            PutAwayConfig();
            Part("BMX1");
            int task = OnSale("BMP9", "BMX1", "W-1", "1", "2", 1, 4);

            // Counting the full 4 both records the count and finishes the task.
            Assert.Equal("1", (string)Api.Svc(PutAway, "UpdataCountOnsaleAndSave", "serial", task, "dealcount", 4, "palmno", "BMP9", "loginid", "BM01"));

            // The count moves into sumdealcount and the status becomes 3, so the task drops out of
            // the list.
            Assert.Equal(4, OnSaleValue("sumdealcount", task));
            Assert.Equal("3", OnSaleValue("status", task));
            Assert.Empty(Api.Svc(PutAway, "GetPutStorageRackData", "palmno", "BMP9", "longinID", "BM01", "warehouse", "", "insertype", ""));
            // an unknown task: finishing it fails, and that message is the answer
            string error = (string)Api.Svc(PutAway, "UpdataCountOnsaleAndSave", "serial", 999999, "dealcount", 1, "palmno", "BMP9", "loginid", "BM01");
            Assert.NotEqual("1", error);
            Assert.NotEmpty(error);
            // a count above what is left: the count is refused, and the task is not finished
            int other = OnSale("BMP9", "BMX1", "W-1", "1", "2", 2, 4);
            // 9 is more than the 4 of this task, so the count is refused.
            Assert.NotEqual("1", (string)Api.Svc(PutAway, "UpdataCountOnsaleAndSave", "serial", other, "dealcount", 9, "palmno", "BMP9", "loginid", "BM01"));
            // overtime stays NULL, which shows the task was not finished.
            Assert.Null(OnSaleValue("overtime", other));
        }

        [Fact]
        public void SavaOnsale_finishes_each_task_of_the_list_and_answers_a_failure()
        {
            Part("BMY1"); Part("BMY2");
            int one = OnSale("BMP10", "BMY1", "W-1", "1", "2", 1, 4);
            int two = OnSale("BMP10", "BMY2", "W-1", "1", "2", 2, 4);
            // The counts are set directly, so SavaOnsale only has to finish the tasks.
            Db.Exec("UPDATE sub_palmfittingonsale SET dealcount = 2 WHERE serial = @p0 OR serial = @p1", one, two);

            // an unknown serial in the list is skipped, and its failure is the answer
            Assert.NotEqual("1", (string)Api.Svc(PutAway, "SavaOnsale", "serial", one + "/999999/" + two + "/"));

            // Each task's dealcount of 2 moved into sumdealcount, although the unknown serial sat
            // between them in the "/"-separated list with its trailing "/".
            Assert.Equal(2, OnSaleValue("sumdealcount", one));
            Assert.Equal(2, OnSaleValue("sumdealcount", two));
            // The pending count is reset after it is moved.
            Assert.Equal(0, OnSaleValue("dealcount", two));
        }

        [Fact]
        public void GetSubPalmstockdetailtemp_lists_the_assist_tasks_of_palm_and_store_and_marks_them_received()
        {
            // Lookup rows supply the series and store names of the answer; inserting only when
            // missing lets both assist tests add them.
            Db.Exec("INSERT INTO fit_carseries (carseriescode, carseriesname) SELECT 'BMS', 'BM series' WHERE NOT EXISTS (SELECT 1 FROM fit_carseries WHERE carseriescode = 'BMS')");
            Db.Exec("INSERT INTO pub_selldep (depid, depname) SELECT 'BM', 'BM store' WHERE NOT EXISTS (SELECT 1 FROM pub_selldep WHERE depid = 'BM')");
            Part("BMH1"); Stock("BMH1", "BM", "H-1");
            // Only 'look' has stocktype 3 with finish 1; 'not released' has finish 0 and
            // 'stock-up' has stocktype 0, so the single-row answer shows both conditions are
            // required.
            Db.Exec("INSERT INTO sub_palmstockdetailtemp (palmno, fittingscoding, warehouse, depidw, stocktype, finish, dealtype, billerremark) VALUES ('BMP11', 'BMH1', 'H-1', 'BM', '3', 1, 3, 'look'), ('BMP11', 'BMH1', 'H-1', 'BM', '3', 0, 1, 'not released'), ('BMP11', 'BMH1', 'H-1', 'BM', '0', 1, 1, 'stock-up')");
            int task = (int)Db.Scalar("SELECT serial FROM sub_palmstockdetailtemp WHERE palmno = 'BMP11' AND billerremark = 'look'");

            var row = Api.Get("GetSubPalmstockdetailtemp", "palmno", "BMP11", "depid", "BM").Single();

            Assert.Equal(task.ToString(), (string)row["serial"]);
            // practicality comes from the part row, 'P-OLD' as Part wrote it.
            Assert.Equal("P-OLD", (string)row["practicality"]);
            Assert.Equal("BM series", (string)row["carseriesname"]);
            Assert.Equal("BM store", (string)row["depname"]);
            Assert.Equal("3", (string)row["dealtype"]);
            // Listing sets the received flag on the task.
            Assert.Equal(true, Db.Scalar("SELECT PdaRecvTask FROM sub_palmstockdetailtemp WHERE serial = @p0", task));
            // The task's store is BM, so asking for BN answers nothing.
            Assert.Empty(Api.Get("GetSubPalmstockdetailtemp", "palmno", "BMP11", "depid", "BN"));
        }

        [Fact]
        public void upsub_DealWarehouseAssistance_writes_the_physical_number_and_closes_the_task()
        {
            Db.Exec("INSERT INTO fit_carseries (carseriescode, carseriesname) SELECT 'BMS', 'BM series' WHERE NOT EXISTS (SELECT 1 FROM fit_carseries WHERE carseriescode = 'BMS')");
            Db.Exec("INSERT INTO pub_selldep (depid, depname) SELECT 'BM', 'BM store' WHERE NOT EXISTS (SELECT 1 FROM pub_selldep WHERE depid = 'BM')");
            Part("BMJ1"); Stock("BMJ1", "BM", "J-1");
            // Two releasable tasks for the same part; a is answered and b must remain.
            Db.Exec("INSERT INTO sub_palmstockdetailtemp (palmno, fittingscoding, warehouse, depidw, stocktype, finish, dealtype, billerremark) VALUES ('BMP12', 'BMJ1', 'J-1', 'BM', '3', 1, 3, 'a'), ('BMP12', 'BMJ1', 'J-1', 'BM', '3', 1, 1, 'b')");
            int a = (int)Db.Scalar("SELECT serial FROM sub_palmstockdetailtemp WHERE palmno = 'BMP12' AND billerremark = 'a'");

            Assert.Equal("1", (string)Api.Get("upsub_DealWarehouseAssistance", "serial", a, "dealer", "BM01", "practicality", "P-NEW"));

            // Only b is still listed, so the answer closed task a.
            var left = Api.Get("GetSubPalmstockdetailtemp", "palmno", "BMP12", "depid", "BM").Single();
            Assert.Equal("b", (string)left["billerremark"]);
            // b shows P-NEW as well: practicality belongs to the shared part, not to the task.
            Assert.Equal("P-NEW", (string)left["practicality"]);
            // the task is closed now: a second answer for it is refused with the procedure's message
            string error = (string)Api.Get("upsub_DealWarehouseAssistance", "serial", a, "dealer", "BM01", "practicality", "P-2");
            Assert.NotEqual("1", error);
            Assert.NotEmpty(error);
        }
    }
}
