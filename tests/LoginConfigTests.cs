/*
 * Exercises the login and configuration operations of the PDA service end to end: each test
 * deletes and reseeds the rows it owns through Db.Exec, calls the operation through Api.Get, and
 * compares the answer or rereads the table with Db.Scalar. Every seed deletes before it inserts,
 * so a test can run alone or again on a database left by a failed run. Tests of this and other
 * classes stay apart only through the distinct keys listed below. Answers come back as strings
 * such as "true", "false" or "-1" rather than typed values.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace PDAWcf.Tests
{
    // Login and configuration on Pelvalio_Android_PDAService. Keys of this class: loginids "dl..",
    // palmno "DLP1", paracodes "DL_..", depids "L1"/"L2", menu ids 9101.., carseries none.
    public class LoginConfigTests
    {
        // The upper-case hex MD5 of the UTF-8 password, as Longinfo.GetDbPassword computes it.
        static string Md5(string password)
        {
            // Each byte becomes two upper-case hex digits through format X2, so any password
            // yields 32 characters; the second login test stores the lower-case form of this to
            // show that case does not matter.
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(password)).Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// Deletes before inserting so repeated runs with the same loginid don't collide; the
        /// password is stored exactly as given, which lets a test store a hash in either case, and
        /// valid sets whether the login may be accepted.
        /// </summary>
        static void User(string loginid, string password, bool valid)
        {
            Db.Exec("DELETE FROM hr_loginuser WHERE loginid = @p0", loginid);
            Db.Exec("INSERT INTO hr_loginuser (loginid, loginname, password, valid) VALUES (@p0, @p1, @p2, @p3)", loginid, "name " + loginid, password, valid);
        }

        [Fact]
        public void CheckLogin_is_true_for_the_stored_md5_and_false_for_a_wrong_password_or_an_unknown_user()
        {
            // A wrong password and an unknown loginid both answer the same "false", so the caller
            // can't tell which of the two failed.
            User("dl01", Md5("pw-1"), true);
            Assert.Equal("true", (string)Api.Get("CheckLogin", "username", "dl01", "pwd", "pw-1"));
            Assert.Equal("false", (string)Api.Get("CheckLogin", "username", "dl01", "pwd", "pw-2"));
            Assert.Equal("false", (string)Api.Get("CheckLogin", "username", "dl99", "pwd", "pw-1"));
        }

        [Fact]
        public void CheckLogin_ignores_the_case_of_the_stored_hash_and_refuses_a_user_that_is_not_valid()
        {
            // The helper produces upper case and the stored copy is lower case, so a "true" here
            // holds only if the comparison ignores case.
            User("dl02", Md5("pw-2").ToLowerInvariant(), true);
            // dl03 stores the correct hash but has valid false, so its "false" comes from the
            // valid flag alone.
            User("dl03", Md5("pw-3"), false);
            Assert.Equal("true", (string)Api.Get("CheckLogin", "username", "dl02", "pwd", "pw-2"));
            Assert.Equal("false", (string)Api.Get("CheckLogin", "username", "dl03", "pwd", "pw-3"));
        }

        [Fact]
        public void GetPub_sysconfigParavalue_answers_the_stored_value_or_minus_one()
        {
            Db.Exec("DELETE FROM pub_sysconfig WHERE paracode = 'DL_sys'");
            Db.Exec("INSERT INTO pub_sysconfig (paracode, paraname, paravalue) VALUES ('DL_sys', 'test', @p0)", "v-17");
            Assert.Equal("v-17", (string)Api.Get("GetPub_sysconfigParavalue", "paracode", "DL_sys"));
            // A missing paracode answers the string "-1", not null or an empty string, so a stored
            // value of "-1" can't be told apart from a missing row.
            Assert.Equal("-1", (string)Api.Get("GetPub_sysconfigParavalue", "paracode", "DL_none"));
        }

        [Fact]
        public void GetPub_sysconfigParavalue_reads_a_plus_in_the_query_as_a_space_and_percent_2B_as_a_plus()
        {
            // Two codes differing only by a space versus a plus are seeded, so each URL form can
            // be told apart by the value it returns.
            Db.Exec("DELETE FROM pub_sysconfig WHERE paracode IN ('DL a', 'DL+a')");
            Db.Exec("INSERT INTO pub_sysconfig (paracode, paraname, paravalue) VALUES ('DL a', 'test', 'space'), ('DL+a', 'test', 'plus')");
            // The URL is built by hand instead of through Api.Get so the query text reaches the
            // service exactly as written; the answer is a JSON string, hence the quotes in the
            // expected values.
            string url = Api.BaseUrl + "/Pelvalio_Android_PDAService.svc/GetPub_sysconfigParavalue?paracode=";
            // An unescaped plus in the query decodes to a space, so paracode becomes 'DL a' and
            // the answer is "space"; %2B decodes to a literal plus and selects 'DL+a'.
            Assert.Equal("\"space\"", Encoding.UTF8.GetString(Api.Download(url + "DL+a")));
            Assert.Equal("\"plus\"", Encoding.UTF8.GetString(Api.Download(url + "DL%2Ba")));
        }

        [Fact]
        public void GetPub_selldepconfig_answers_the_value_of_that_department_or_minus_one()
        {
            Db.Exec("DELETE FROM pub_selldepconfig WHERE paracode = 'DL_dep'");
            // Only L1 has a row, so asking for L2 answers "-1" even though the paracode exists for
            // another department.
            Db.Exec("INSERT INTO pub_selldepconfig (depid, paracode, paravalue) VALUES ('L1', 'DL_dep', '3')");
            Assert.Equal("3", (string)Api.Get("GetPub_selldepconfig", "paracode", "DL_dep", "depid", "L1"));
            Assert.Equal("-1", (string)Api.Get("GetPub_selldepconfig", "paracode", "DL_dep", "depid", "L2"));
        }

        [Fact]
        public void GetPubSelldepconfigAndSellDepDictionary_prefers_the_department_value_then_the_default()
        {
            Db.Exec("DELETE FROM pub_selldepconfig WHERE paracode = 'DL_dic'");
            Db.Exec("DELETE FROM pub_selldepdictionary WHERE paracode = 'DL_dic'");
            // The dictionary holds one default for every department, while pub_selldepconfig
            // overrides it only for L1.
            Db.Exec("INSERT INTO pub_selldepdictionary (paracode, defaultvalue) VALUES ('DL_dic', 'def')");
            Db.Exec("INSERT INTO pub_selldepconfig (depid, paracode, paravalue) VALUES ('L1', 'DL_dic', 'own')");
            // L1 gets its own value, L2 has no override and falls back to the dictionary default,
            // and a paracode in neither table answers "-1".
            Assert.Equal("own", (string)Api.Get("GetPubSelldepconfigAndSellDepDictionary", "paracode", "DL_dic", "depid", "L1"));
            Assert.Equal("def", (string)Api.Get("GetPubSelldepconfigAndSellDepDictionary", "paracode", "DL_dic", "depid", "L2"));
            Assert.Equal("-1", (string)Api.Get("GetPubSelldepconfigAndSellDepDictionary", "paracode", "DL_nodic", "depid", "L1"));
        }

        [Fact]
        public void GetAppMenuType_answers_the_menus_granted_to_the_login()
        {
            // Both the menu definitions and the grants are cleared first, so grants left by an
            // earlier run can't add menus to dl04.
            Db.Exec("DELETE FROM hr_AuthorityPDA WHERE AuthorityId IN (9101, 9102, 9103)");
            Db.Exec("DELETE FROM hr_AuthorityGrant WHERE AuthorityId IN (9101, 9102, 9103)");
            for (int id = 9101; id <= 9103; id++)
                Db.Exec("INSERT INTO hr_AuthorityPDA (AuthorityId, AppMenuName, AppMenuURL, AppMenuIco, AppMenuType, AppTag) VALUES (@p0, @p1, @p2, 'ico', 'T1', @p3)",
                    id, "menu " + id, "url/" + id, "tag" + id);
            // dl04 is granted 9101 and 9103 but not 9102, which goes to dl05, so the expected list
            // proves the menus are filtered by login.
            Db.Exec("INSERT INTO hr_AuthorityGrant (AuthorityId, loginid) VALUES (9101, 'dl04'), (9103, 'dl04'), (9102, 'dl05')");

            // Sorted here because the test does not rely on the order the service returns.
            var menus = Api.Get("GetAppMenuType", "login_id", "dl04").OrderBy(m => (int)m["AuthorityId"]).ToList();
            Assert.Equal(new[] { 9101, 9103 }, menus.Select(m => (int)m["AuthorityId"]));
            Assert.Equal("menu 9103", (string)menus[1]["AppMenuName"]);
            Assert.Equal("url/9103", (string)menus[1]["AppMenuURL"]);
            Assert.Equal("T1", (string)menus[1]["AppMenuType"]);
            Assert.Equal("tag9103", (string)menus[1]["AppTag"]);
            // dl06 has no grants and gets an empty array, not an error.
            Assert.Empty(Api.Get("GetAppMenuType", "login_id", "dl06"));
        }

        [Fact]
        public void ChangUser_binds_the_palm_to_the_new_login()
        {
            User("dl08", Md5("pw-8"), true);
            Db.Exec("DELETE FROM sub_palmdefine WHERE palmno = 'DLP1'");
            // The palm starts bound to dl07, which these tests never create; only the target login
            // dl08 has a user row.
            Db.Exec("INSERT INTO sub_palmdefine (palmno, loginid) VALUES ('DLP1', 'dl07')");
            Assert.Equal("true", (string)Api.Get("ChangUser", "PalmNo", "DLP1", "LoginID", "dl08", "depid", "L1"));
            // Reading the table back confirms the "true" answer came with the binding actually
            // moved to dl08.
            Assert.Equal("dl08", Db.Scalar("SELECT loginid FROM sub_palmdefine WHERE palmno = 'DLP1'"));
        }

        [Fact]
        public void ChangUser_answers_the_procedures_message_for_an_unknown_user_and_keeps_the_binding()
        {
            Db.Exec("DELETE FROM sub_palmdefine WHERE palmno = 'DLP2'");
            Db.Exec("INSERT INTO sub_palmdefine (palmno, loginid) VALUES ('DLP2', 'dl07')");
            // dl98 is never created, so the procedure refuses it and the answer is the procedure's
            // message text; only its start is compared.
            Assert.StartsWith("用户 dl98 不存在或已停用", (string)Api.Get("ChangUser", "PalmNo", "DLP2", "LoginID", "dl98", "depid", "L1"));
            // The binding to dl07 is unchanged, so a refused change leaves sub_palmdefine as it
            // was.
            Assert.Equal("dl07", Db.Scalar("SELECT loginid FROM sub_palmdefine WHERE palmno = 'DLP2'"));
        }
    }
}
