/*
 * Checks operations that need no seeded rows: the server clock, the values read from Web.config,
 * and that a query value that fails to convert is rejected with 400 while the site keeps
 * answering.
 */
using System;
using System.Globalization;
using System.Net;
using Xunit;

namespace PDAWcf.Tests
{
    // Operations that answer from the server and Web.config alone.
    public class ConfigTests
    {
        [Fact]
        public void GetServerTime_answers_the_current_time()
        {
            // The server answers its local time as text in exactly this format.
            var time = DateTime.ParseExact((string)Api.Get("GetServerTime"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // Allows five minutes of drift between the test machine and the server clock.
            Assert.True(Math.Abs((time - DateTime.Now).TotalMinutes) < 5);
        }

        [Fact]
        public void GetPDAConfig_answers_the_WebConfig_values()
        {
            var config = Api.Get("GetPDAConfig");
            // Some settings are answered as text and some as numbers, hence the string and int
            // casts.
            Assert.Equal("0", (string)config["isMovePointShowNum"]);
            Assert.Equal("800", (string)config["PDAImageSize"]);
            Assert.Equal(30, (int)config["waitingTimeInt"]);
            Assert.Equal(1, (int)config["isRefresh"]);
        }

        [Fact]
        public void A_query_value_that_does_not_convert_gets_a_400_and_the_site_goes_on()
        {
            // An empty number and "yes" for a boolean are values that fail to convert.
            foreach (var call in new[] { "InventoryProving?palmno=P1&checkdcount=", "SaveRemoveCount?palmno=P1&Ismove=yes" })
            {
                Assert.Equal(HttpStatusCode.BadRequest, Api.Fails(() => Api.Download(Api.BaseUrl + "/Pelvalio_Android_PDAService.svc/" + call)));
                // The next ordinary call must still succeed, proving the bad request did not stop
                // the site.
                Api.Get("GetServerTime");
            }
        }
    }
}
