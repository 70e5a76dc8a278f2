/*
 * Tests the dispatch endpoints: shipment boxes, send batches, and transfer boxes waiting to be
 * received. Shipment, Box, Batch and Merged write send_sendbox, send_packagebox and send_sendbatch
 * rows straight into the database. Tests read results through list endpoints and flatten them with
 * Rows into one string per test. Merged links two member shipments to a merge record through
 * unitesendboxserial, so tests can check whether an endpoint reports a member's serial or the
 * merge serial. Scans, batch adds and receipts change rows, so each test builds its own boxes and
 * shipments.
 */
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PDAWcf.Tests
{
    // Dispatch boxes (配送箱), send batches and transfer receipt (调拨结算). Keys of this class: departments
    // "K1".."K4", send batches "KB…", boxes "KBX…" / "KDB…", shipments whose accname starts with "KS-",
    // transports 9710x, customer accounts 9710x, user "KX1".
    public class DispatchTests
    {
        // a send_sendbox row (shipment); returns its sendboxserial
        static int Shipment(string accname, int packages, int? transerial = null, int unite = 0, string depid = "K1")
        {
            // Removing earlier rows with the same accname first lets MAX(sendboxserial) by accname
            // return this insert. The fixed transportserial 7 and delivermodality 2 show up as "7
            // 2" in expected rows; unite 0 means not merged.
            Db.Exec("DELETE FROM send_sendbox WHERE accname = @p0", accname);
            Db.Exec("INSERT INTO send_sendbox (depidw, accname, packages, transerial, transportserial, delivermodality, unitesendboxserial) VALUES (@p0, @p1, @p2, @p3, 7, '2', @p4)",
                depid, accname, packages, transerial, unite);
            return Convert.ToInt32(Db.Scalar("SELECT MAX(sendboxserial) FROM send_sendbox WHERE accname = @p0", accname));
        }

        static void Box(string packboxno, int sendboxserial, string depid = "K1")
        {
            // Replaces any box with this number, so the box belongs only to the given shipment.
            Db.Exec("DELETE FROM send_packagebox WHERE packboxno = @p0", packboxno);
            Db.Exec("INSERT INTO send_packagebox (packboxno, sendboxserial, depid) VALUES (@p0, @p1, @p2)", packboxno, sendboxserial, depid);
        }

        // a merged shipment: the merge record m and its members a (box tag+"1") and b (boxes tag+"2", tag+"3")
        static int[] Merged(string tag)
        {
            // The merge record has no transport and 3 packages, matching the members' 1 + 2.
            int m = Shipment("KS-" + tag + "M", 3);
            int a = Shipment("KS-" + tag + "A", 1, unite: m), b = Shipment("KS-" + tag + "B", 2, unite: m);
            Box(tag + "1", a); Box(tag + "2", b); Box(tag + "3", b);
            return new[] { m, a, b };
        }

        static void Batch(string no, int status, string depid = "K1", string sender = "KX1")
        {
            Db.Exec("DELETE FROM send_sendbatch WHERE sendbatchno = @p0", no);
            // The vehicle number is "V-" plus the batch number, which lets the listing test check
            // it per batch.
            Db.Exec("INSERT INTO send_sendbatch (sendbatchno, sender2, vehicleNum, sendtime, sendmodel, carmodel, status, senddep) VALUES (@p0, @p1, @p2, '2026-03-04 08:30:00', 'KM1', 'van', @p3, @p4)",
                no, sender, "V-" + no, status, depid);
        }

        static JArray List(string op, params object[] nameValues)
        {
            // Throws InvalidCastException if the endpoint answers anything but a JSON array.
            return (JArray)Api.Get(op, nameValues);
        }

        static string Rows(JArray rows, params string[] fields)
        {
            // Joins the chosen fields of each row with spaces and the rows with ";". For example,
            // rows with packboxno KBX61 and KBX62 and scan counts 2 and 0 give "KBX61 2;KBX62 0".
            // Order matters, so tests sort first wherever the endpoint's order is not fixed.
            return string.Join(";", rows.Select(r => string.Join(" ", fields.Select(f => (string)r[f]))));
        }

        static void UpdateBoxCount(string packboxno)
        {
            // Calls the endpoint with a plain WebClient and requires an empty body. With null, the
            // query string is left out entirely.
            using (var web = new WebClient())
                Assert.Equal("", web.DownloadString(Api.BaseUrl + "/Pelvalio_Android_PDAService.svc/UpdateBoxCountByNo" + (packboxno == null ? "" : "?packboxno=" + packboxno)));
        }

        [Fact]
        public void GetSendbatch_lists_the_open_batches_of_the_department_with_sender_and_send_mode_names()
        {
            Db.Exec("DELETE FROM hr_loginuser WHERE loginid = 'KX1'");
            Db.Exec("INSERT INTO hr_loginuser (loginid, loginname) VALUES ('KX1', 'Box Sender')");
            Db.Exec("DELETE FROM pub_datacontent WHERE datacode = 'sendmodel' AND datavalue = 'KM1'");
            Db.Exec("INSERT INTO pub_datacontent (datacode, datavalue, dataname) VALUES ('sendmodel', 'KM1', 'own van')");
            // Only KB01 and KB02 are expected. KB03 has status 1, KB04 belongs to K2, and KB05's
            // sender KX9 has no login row.
            Batch("KB01", 0); Batch("KB02", 0); Batch("KB03", 1); Batch("KB04", 0, depid: "K2"); Batch("KB05", 0, sender: "KX9");

            var rows = List("GetSendbatch", "senddep", "K1");
            Assert.Equal("KB01 KX1 Box Sender V-KB01 KM1 own van van;KB02 KX1 Box Sender V-KB02 KM1 own van van",
                Rows(new JArray(rows.OrderBy(r => (string)r["sendbatchno"])), "sendbatchno", "sender2", "loginname", "vehicleNum", "sendmodel", "dataname", "carmodel"));
            // The send time is parsed with the invariant culture, so the check does not depend on
            // the machine's locale.
            Assert.Equal(new DateTime(2026, 3, 4, 8, 30, 0), DateTime.Parse((string)rows[0]["sendtime"], System.Globalization.CultureInfo.InvariantCulture));
            Assert.Empty(List("GetSendbatch", "senddep", "K9"));
        }

        [Fact]
        public void GetSendBoxInfoForAndroidByPackboxno_lists_the_boxes_of_the_shipment_and_counts_every_scan()
        {
            int s = Shipment("KS-plain", 2, 97101);
            Box("KBX11", s); Box("KBX12", s);

            // Scanning KBX11 lists both boxes of its shipment. Only the scanned box gets scancount
            // 1, and the shipment shows as unmerged (0) and not yet in a batch.
            var rows = List("GetSendBoxInfoForAndroidByPackboxno", "packboxno", "KBX11", "depid", "K1");
            Assert.Equal($"KBX11 1 {s} 0 KS-plain 2 False 97101 7 2;KBX12 0 {s} 0 KS-plain 2 False 97101 7 2",
                Rows(rows, "packboxno", "scancount", "sendboxserial", "unitesendboxserial", "accname", "packages", "isaddbatch", "transerial", "transportserial", "delivermodality"));

            // another department finds nothing, yet the scan is counted all the same
            Assert.Empty(List("GetSendBoxInfoForAndroidByPackboxno", "packboxno", "KBX11", "depid", "K2"));
            // 3 = the first scan, the K2 scan that found nothing, and this scan.
            Assert.Equal("3", (string)List("GetSendBoxInfoForAndroidByPackboxno", "packboxno", "KBX11", "depid", "K1")[0]["scancount"]);
        }

        [Fact]
        public void GetSendBoxInfoForAndroidByPackboxno_of_a_merged_shipment_lists_all_its_boxes_under_the_merge_serial()
        {
            int[] s = Merged("KBX2");

            // Scanning a box of member B also lists member A's box. Every row carries the merge
            // serial as both sendboxserial and unitesendboxserial, and only the scanned box KBX22
            // shows a scan.
            var rows = List("GetSendBoxInfoForAndroidByPackboxno", "packboxno", "KBX22", "depid", "K1");
            Assert.Equal($"KBX21 KS-KBX2A {s[0]} {s[0]} 0;KBX22 KS-KBX2B {s[0]} {s[0]} 1;KBX23 KS-KBX2B {s[0]} {s[0]} 0",
                Rows(new JArray(rows.OrderBy(r => (string)r["packboxno"])), "packboxno", "accname", "sendboxserial", "unitesendboxserial", "scancount"));
        }

        [Fact]
        public void GetBoxCountByNo_answers_the_boxs_own_shipment()
        {
            int[] s = Merged("KBX3");

            // Unlike the scan listing, this answers member B's own serial and its own 2 packages,
            // with the merge serial beside them.
            Assert.Equal($"{s[2]} {s[0]} 2 False 7 2", Rows(List("GetBoxCountByNo", "packboxno", "KBX33", "depid", "K1"),
                "sendboxserial", "unitesendboxserial", "packages", "isaddbatch", "transportserial", "delivermodality"));
            Assert.Empty(List("GetBoxCountByNo", "packboxno", "KBX33", "depid", "K2"));
        }

        [Fact]
        public void GetBoxCountByNoCheck_lists_the_boxes_of_all_merged_shipments_or_of_one_shipment()
        {
            int[] s = Merged("KBX4");

            // With a merge serial, the boxes of both members are listed, each with its own
            // shipment serial and packages. The sendboxserial argument does not restrict this:
            // member A's box appears too.
            Assert.Equal($"{s[1]} KBX41 1 KS-KBX4A;{s[2]} KBX42 2 KS-KBX4B;{s[2]} KBX43 2 KS-KBX4B",
                Rows(new JArray(List("GetBoxCountByNoCheck", "unitesendboxserial", s[0], "sendboxserial", s[2]).OrderBy(r => (string)r["packboxno"])),
                    "sendboxserial", "packboxno", "packages", "accname"));
            // not merged (0): the boxes of the one shipment, with its merge serial
            Assert.Equal($"KBX42 {s[0]} 0;KBX43 {s[0]} 0", Rows(new JArray(List("GetBoxCountByNoCheck", "unitesendboxserial", "0", "sendboxserial", s[2])
                .OrderBy(r => (string)r["packboxno"])), "packboxno", "unitesendboxserial", "scancount"));
            // An unknown shipment serial gives an empty list rather than an error.
            Assert.Empty(List("GetBoxCountByNoCheck", "unitesendboxserial", "0", "sendboxserial", "999999"));
        }

        [Fact]
        public void GetboxCountByTow_answers_the_shipment_row_of_the_serial()
        {
            int[] s = Merged("KBX5");

            // The merge serial answers the merge record itself (unite 0, 3 packages); a member
            // serial answers that member, with the merge serial in unitesendboxserial.
            Assert.Equal($"{s[0]} 0 3", Rows(List("GetboxCountByTow", "unitesendboxserial", s[0]), "sendboxserial", "unitesendboxserial", "packages"));
            Assert.Equal($"{s[1]} {s[0]} 1", Rows(List("GetboxCountByTow", "unitesendboxserial", s[1]), "sendboxserial", "unitesendboxserial", "packages"));
            Assert.Empty(List("GetboxCountByTow", "unitesendboxserial", "999999"));
        }

        [Fact]
        public void UpdateBoxCountByNo_adds_one_scan_to_the_box()
        {
            int s = Shipment("KS-count", 1);
            Box("KBX61", s); Box("KBX62", s);

            // Two scans of KBX61 give it 2. An unknown box number still answers an empty body and
            // changes no row.
            UpdateBoxCount("KBX61"); UpdateBoxCount("KBX61");
            UpdateBoxCount("KBX-NONE");
            // Read back without sorting; the expected order puts KBX61 before KBX62.
            Assert.Equal("KBX61 2;KBX62 0", Rows(List("GetBoxCountByNoCheck", "unitesendboxserial", "0", "sendboxserial", s), "packboxno", "scancount"));
            // without a box number the statement lacks its parameter
            Assert.Equal(HttpStatusCode.InternalServerError, Api.Fails(() => UpdateBoxCount(null)));
        }

        [Fact]
        public void updatesend_AddtoSendbatch_puts_the_shipment_and_its_merged_shipments_into_an_open_batch()
        {
            Batch("KB11", 0); Batch("KB12", 1);
            int[] s = Merged("KBX7");
            int single = Shipment("KS-single", 1);

            // Adding the merge serial answers "1" and applies the add to the members as well.
            Assert.Equal("1", (string)Api.Get("updatesend_AddtoSendbatch", "sendboxserial", s[0], "sendbatchno", "KB11", "addcarriage", "12.5", "loginid", "KX1"));
            Assert.All(List("GetSendBoxInfoForAndroidByPackboxno", "packboxno", "KBX71", "depid", "K1"), r => Assert.Equal("True", (string)r["isaddbatch"]));
            // The carriage 12.5 and the batch number are written on member B's row, not only on
            // the merge record.
            Assert.Equal(12.5m, Convert.ToDecimal(Db.Scalar("SELECT addcarriage FROM send_sendbox WHERE sendboxserial = @p0 AND sendbatchno = 'KB11'", s[2])));

            // A second add of the same shipment answers a message containing this fixed text
            // instead of "1".
            Assert.Contains("已加入批次", (string)Api.Get("updatesend_AddtoSendbatch", "sendboxserial", s[0], "sendbatchno", "KB11", "addcarriage", "1", "loginid", "KX1"));
        }

        [Fact]
        public void InputMoney_answers_whether_the_transport_of_the_shipment_prints_by_batch()
        {
            foreach (var t in new[] { 97101, 97102 })
            {
                Db.Exec("DELETE FROM send_transportinfo WHERE transerial = @p0", t);
                // Transport 97101 prints by batch and 97102 does not.
                Db.Exec("INSERT INTO send_transportinfo (transerial, batchprint) VALUES (@p0, @p1)", t, t == 97101);
            }
            int batchprint = Shipment("KS-money1", 1, 97101), single = Shipment("KS-money2", 1, 97102);
            // The merge record has no transport; its member uses 97101.
            int m = Shipment("KS-moneyM", 2), member = Shipment("KS-money3", 2, 97101, unite: m);

            Assert.True((bool)Api.Get("InputMoney", "sendboxserial", batchprint, "Isunitesendboxserial", "false"));
            Assert.False((bool)Api.Get("InputMoney", "sendboxserial", single, "Isunitesendboxserial", "false"));
            // merged: the members' transport decides, not the merge record's (which has none)
            Assert.True((bool)Api.Get("InputMoney", "sendboxserial", m, "Isunitesendboxserial", "true"));
            // An unknown shipment answers false.
            Assert.False((bool)Api.Get("InputMoney", "sendboxserial", 999999, "Isunitesendboxserial", "false"));
        }

        [Fact]
        public void GetDBSend_packagebox_lists_the_departments_transfer_boxes_not_yet_received()
        {
            Db.Exec("DELETE FROM pub_selldep WHERE depid IN ('K3', 'K4')");
            // Each department is mapped to an account through pub_selldep, and boxes are matched
            // to a department through that accid.
            Db.Exec("INSERT INTO pub_selldep (depid, depname, accid) VALUES ('K3', 'store K3', 97103)");
            Db.Exec("INSERT INTO pub_selldep (depid, depname, accid) VALUES ('K4', 'store K4', 97104)");
            Db.Exec("INSERT INTO send_sendbillresult (selltype) VALUES ('3')");
            int transfer = Convert.ToInt32(Db.Scalar("SELECT MAX(resultserial) FROM send_sendbillresult"));
            Db.Exec("INSERT INTO send_sendbillresult (selltype) VALUES ('1')");
            // The sale result's serial is taken as the transfer serial plus one, not read back.
            int sale = transfer + 1;
            Db.Exec("DELETE FROM send_packagebox WHERE packboxno LIKE 'KDB%'");
            // For K4, only KDB1 and KDB2 qualify. KDB3 points to a sale result, KDB4 is already
            // received, and KDB5 belongs to K3's account.
            foreach (var b in new[] { Tuple.Create("KDB1", 97104, transfer, 0), Tuple.Create("KDB2", 97104, transfer, 0), Tuple.Create("KDB3", 97104, sale, 0),
                                      Tuple.Create("KDB4", 97104, transfer, 1), Tuple.Create("KDB5", 97103, transfer, 0) })
                Db.Exec("INSERT INTO send_packagebox (packboxno, accid, resultserial, isreceived) VALUES (@p0, @p1, @p2, @p3)", b.Item1, b.Item2, b.Item3, b.Item4);

            // The reply is a plain array of box numbers, sorted here because its order is not
            // checked.
            Assert.Equal(new[] { "KDB1", "KDB2" }, List("GetDBSend_packagebox", "depid", "K4").Select(x => (string)x).OrderBy(x => x));
            Assert.Equal(new[] { "KDB5" }, List("GetDBSend_packagebox", "depid", "K3").Select(x => (string)x));
            Assert.Empty(List("GetDBSend_packagebox", "depid", "K9"));
        }

        [Fact]
        public void upsend_packageboxreceive_marks_the_box_received_once()
        {
            Db.Exec("DELETE FROM pub_selldep WHERE depid = 'K2'");
            Db.Exec("INSERT INTO pub_selldep (depid, depname, accid) VALUES ('K2', 'store K2', 97102)");
            Db.Exec("INSERT INTO send_sendbillresult (selltype) VALUES ('3')");
            int transfer = Convert.ToInt32(Db.Scalar("SELECT MAX(resultserial) FROM send_sendbillresult"));
            Db.Exec("DELETE FROM send_packagebox WHERE packboxno IN ('KDB21', 'KDB22')");
            Db.Exec("INSERT INTO send_packagebox (packboxno, accid, resultserial) VALUES ('KDB21', 97102, @p0)", transfer);
            Db.Exec("INSERT INTO send_packagebox (packboxno, accid, resultserial) VALUES ('KDB22', 97102, @p0)", transfer);

            // The reply is the integer 1. Afterwards KDB21 drops out of the pending list while
            // KDB22 stays, and the receiver is recorded as the login.
            Assert.Equal(1, (int)Api.Get("upsend_packageboxreceive", "packboxno", "KDB21", "loginid", "KX1"));
            Assert.Equal(new[] { "KDB22" }, List("GetDBSend_packagebox", "depid", "K2").Select(x => (string)x));
            Assert.Equal("KX1", Db.Scalar("SELECT receiver FROM send_packagebox WHERE packboxno = 'KDB21'"));

            // the procedure's errors reach the handheld as a fault
            Assert.Equal(HttpStatusCode.InternalServerError, Api.Fails(() => Api.Get("upsend_packageboxreceive", "packboxno", "KDB21", "loginid", "KX1")));
        }
    }
}
