/*
 * Covers the defective-goods registrations, their lines and images, the part pictures, and the
 * three upload operations. Helpers reset a part and a store, store raw PNG files in file_fileinfo,
 * register lines through the service, and read served images back over HTTP. Every test image is
 * one solid colour at a size chosen for it, and Image reduces a served file to "WxH R,G,B", so one
 * string tells which stored file the URL delivered. Part and Register delete before they insert,
 * so reruns start from the same rows.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PDAWcf.Tests
{
    // Defective goods (次品登记), part images and the uploads. Keys of this class: parts "DFI-…",
    // departments "J1", "J2", user "kd1"; stored files are told apart by their ids.
    public class DefectiveImageTests
    {
        /// <summary>
        /// Path of the upload service; Post appends the operation name to it.
        /// </summary>
        const string Upload = "PDA_Android_UpLoadImage.svc/";

        /// <summary>
        /// Two distinct solid colours, so a read-back pixel shows which file was served.
        /// </summary>
        static readonly Color Red = Color.FromArgb(200, 10, 20), Green = Color.FromArgb(10, 200, 30);

        /// <summary>
        /// Fills every pixel, so any pixel read back gives the colour; PNG keeps it exact, so
        /// Png(3, 2, Red) reads back as "3x2 200,10,20".
        /// </summary>
        static byte[] Png(int width, int height, Color color)
        {
            using (var bmp = new Bitmap(width, height))
            using (var ms = new MemoryStream())
            {
                for (int x = 0; x < width; x++)
                    for (int y = 0; y < height; y++)
                        bmp.SetPixel(x, y, color);
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        // downloads an image URL the service answered and tells its size and colour
        static string Image(string url)
        {
            using (var web = new WebClient())
            {
                var bytes = web.DownloadData(url);
                // Also checks that the service serves the file with a PNG content type.
                Assert.Equal("image/png", web.ResponseHeaders[HttpResponseHeader.ContentType]);
                using (var bmp = new Bitmap(new MemoryStream(bytes)))
                {
                    // The bottom-right pixel is read; any pixel would do, since each test image is
                    // one colour.
                    var c = bmp.GetPixel(bmp.Width - 1, bmp.Height - 1);
                    return bmp.Width + "x" + bmp.Height + " " + c.R + "," + c.G + "," + c.B;
                }
            }
        }

        /// <summary>
        /// The exact URL the service answers for a stored file id; tests compare answers to it as
        /// text.
        /// </summary>
        static string Url(int fileId)
        {
            return Api.BaseUrl + "/FitImage/" + fileId + ".png";
        }

        static void Part(string code, string depid = "J1")
        {
            // Clears the part's pictures from an earlier run together with the part itself.
            Db.Exec("DELETE FROM fit_fittingspicindex WHERE fittingscoding = @p0", code);
            Db.Exec("DELETE FROM fit_fittingsinfo WHERE fittingscoding = @p0", code);
            Db.Exec("INSERT INTO fit_fittingsinfo (fittingscoding, fittingsname) VALUES (@p0, @p1)", code, "name " + code);
            Db.Exec("DELETE FROM pub_selldep WHERE depid = @p0", depid);
            // The store is re-created with the name "store " + id, which the registration answer
            // carries as depname.
            Db.Exec("INSERT INTO pub_selldep (depid, depname) VALUES (@p0, @p1)", depid, "store " + depid);
        }

        // a stored file, as the file procedures keep them; returns its id
        static int Stored(byte[] content)
        {
            // FileSize is the byte length of the content.
            Db.Exec("INSERT INTO file_fileinfo (FileName, FileExtName, FileSize, FileContent) VALUES ('test', '.png', @p0, @p1)", content.Length, content);
            // The newest FileId is taken as the row just inserted.
            return Convert.ToInt32(Db.Scalar("SELECT MAX(FileId) FROM file_fileinfo"));
        }

        // a registration of the part with one line per description; returns the header id and the line ids
        static int[] Register(string code, params string[] descriptions)
        {
            // Removes earlier registrations of the part, so the first call opens a new one.
            Db.Exec("DELETE FROM ware_defectiveGoodsData WHERE fittingscoding = @p0", code);
            int header = 0;
            foreach (var d in descriptions)
                header = (int)Api.Get("addWare_defectiveGoods", "fitid", code, "depid", "J1", "description", d, "defectiveGoodsHeaderID", header, "loginid", "kd1");
            // Register(code, "scratched", "bent") gives {header, id of the scratched line, id of
            // the bent line}, in the order the detail list answers them.
            return new[] { header }.Concat(Details(header).Select(r => (int)r["defectiveGoodsDetailID"])).ToArray();
        }

        static JArray Details(int header)
        {
            return (JArray)Api.Get("GetWare_defectiveGoodsDetailData", "defectiveGoodsHeaderID", header);
        }

        static string[] Images(int detail)
        {
            return ((JArray)Api.Get("GetDefectiveGoodsImage", "defectiveGoodsDetailID", detail)).Select(u => (string)u).ToArray();
        }

        static JToken Post(string path, string header, byte[] file)
        {
            var json = Encoding.UTF8.GetBytes(header);
            // The body is one length byte, the JSON header, then the file bytes; e.g. a 50-byte
            // header gives 50, the header, then the PNG. The byte cast keeps only the low 8 bits,
            // so the header must stay under 256 bytes.
            var body = new[] { (byte)json.Length }.Concat(json).Concat(file).ToArray();
            return Api.Post(path, body, "application/octet-stream");
        }

        [Fact]
        public void GetWare_defectiveGoodsData_answers_the_part_in_the_department_with_its_registration()
        {
            Part("DFI-A");
            Db.Exec("DELETE FROM ware_defectiveGoodsData WHERE fittingscoding = 'DFI-A'");

            var row = ((JArray)Api.Get("GetWare_defectiveGoodsData", "fitid", "DFI-A", "depid", "J1")).Single();
            // Before any registration the part is answered with header id 0.
            Assert.Equal("DFI-A name DFI-A J1 store J1 0", string.Join(" ", new[] { "fittingscoding", "fittingsname", "depid", "depname", "defectiveGoodsHeaderID" }.Select(f => (string)row[f])));
            int header = Register("DFI-A", "scratched")[0];
            Assert.Equal(header, (int)((JArray)Api.Get("GetWare_defectiveGoodsData", "fitid", "DFI-A", "depid", "J1")).Single()["defectiveGoodsHeaderID"]);

            // An unknown part answers an empty list.
            Assert.Empty((JArray)Api.Get("GetWare_defectiveGoodsData", "fitid", "DFI-NONE", "depid", "J1"));
        }

        [Fact]
        public void addWare_defectiveGoods_opens_a_registration_and_adds_lines_to_it()
        {
            Part("DFI-B");
            Db.Exec("DELETE FROM ware_defectiveGoodsData WHERE fittingscoding = 'DFI-B'");

            // Header 0 opens a new registration and answers its positive id.
            int header = (int)Api.Get("addWare_defectiveGoods", "fitid", "DFI-B", "depid", "J1", "description", "scratched", "defectiveGoodsHeaderID", 0, "loginid", "kd1");
            Assert.True(header > 0);
            // Passing that id adds a line and answers the same id.
            Assert.Equal(header, (int)Api.Get("addWare_defectiveGoods", "fitid", "DFI-B", "depid", "J1", "description", "bent", "defectiveGoodsHeaderID", header, "loginid", "kd1"));
            Assert.Equal("scratched bent", string.Join(" ", Details(header).Select(r => (string)r["description"])));
        }

        [Fact]
        public void GetWare_defectiveGoodsDetailData_lists_the_lines_with_their_image_counts()
        {
            Part("DFI-C");
            int[] r = Register("DFI-C", "scratched", "bent");
            // Links file ids 1 and 2 to the second line directly in the table; imageQty counts
            // these links.
            Db.Exec("INSERT INTO ware_defectiveGoodsImage (defectiveGoodsDetailID, fileID) VALUES (@p0, 1)", r[2]);
            Db.Exec("INSERT INTO ware_defectiveGoodsImage (defectiveGoodsDetailID, fileID) VALUES (@p0, 2)", r[2]);

            // Each line reads "lineId headerId description qty imageQty", so scratched has qty 1
            // and no images, and bent has qty 1 and two images.
            Assert.Equal($"{r[1]} {r[0]} scratched 1 0;{r[2]} {r[0]} bent 1 2", string.Join(";", Details(r[0]).Select(x =>
                string.Join(" ", new[] { "defectiveGoodsDetailID", "defectiveGoodsHeaderID", "description", "qty", "imageQty" }.Select(f => (string)x[f])))));
            Assert.Empty(Details(999999));
        }

        [Fact]
        public void DelWare_defectiveGoodsDetailData_removes_the_line_and_its_images()
        {
            Part("DFI-D");
            int[] r = Register("DFI-D", "scratched", "bent");
            Db.Exec("INSERT INTO ware_defectiveGoodsImage (defectiveGoodsDetailID, fileID) VALUES (@p0, @p1)", r[1], Stored(Png(2, 2, Red)));

            // Answers 1 when a line was deleted.
            Assert.Equal(1, (int)Api.Get("DelWare_defectiveGoodsDetailData", "defectiveGoodsDetailID", r[1]));
            Assert.Equal(new[] { "bent" }, Details(r[0]).Select(x => (string)x["description"]));
            Assert.Empty(Images(r[1]));
            // A second delete of the same line answers 0.
            Assert.Equal(0, (int)Api.Get("DelWare_defectiveGoodsDetailData", "defectiveGoodsDetailID", r[1]));
        }

        [Fact]
        public void addDefectiveGoodsImage_links_a_stored_file_to_the_line()
        {
            Part("DFI-E");
            int[] r = Register("DFI-E", "scratched");
            int file = Stored(Png(3, 2, Red));

            // Answers 1 when the link is added.
            Assert.Equal(1, (int)Api.Get("addDefectiveGoodsImage", "defectiveGoodsDetailID", r[1], "fileID", file, "loginid", "kd1"));
            Assert.Equal(1, (int)Details(r[0])[0]["imageQty"]);
            Assert.Equal(new[] { Url(file) }, Images(r[1]));
        }

        [Fact]
        public void GetDefectiveGoodsImage_writes_the_lines_files_as_images_served_at_the_urls_it_answers()
        {
            Part("DFI-F");
            int[] r = Register("DFI-F", "scratched");
            int red = Stored(Png(3, 2, Red)), green = Stored(Png(4, 4, Green));
            foreach (var f in new[] { red, green })
                Api.Get("addDefectiveGoodsImage", "defectiveGoodsDetailID", r[1], "fileID", f, "loginid", "kd1");

            // The test sorts by length and then text, so the order of the answer does not matter
            // here.
            Assert.Equal(new[] { Url(red), Url(green) }, Images(r[1]).OrderBy(u => u.Length).ThenBy(u => u));
            Assert.Equal("3x2 200,10,20", Image(Url(red)));
            Assert.Equal("4x4 10,200,30", Image(Url(green)));
            // a second call finds the written files
            Assert.Equal(2, Images(r[1]).Length);
            // a link to a file that is not stored answers the bare image address
            Db.Exec("INSERT INTO ware_defectiveGoodsImage (defectiveGoodsDetailID, fileID) VALUES (@p0, 999999)", r[1]);
            // The unstored file id yields an entry equal to the base address.
            Assert.Contains(Api.BaseUrl, Images(r[1]));
            // An unknown line answers an empty list.
            Assert.Empty(Images(999999));
        }

        [Fact]
        public void GetFitImgUrl_answers_the_parts_pictures_main_picture_first()
        {
            Part("DFI-G");
            int red = Stored(Png(3, 2, Red)), green = Stored(Png(4, 4, Green));
            Db.Exec("INSERT INTO fit_fittingspicindex (picid, fittingscoding, ismainpic) VALUES (@p0, 'DFI-G', 0)", red);
            // Green is marked as the main picture and red is not.
            Db.Exec("INSERT INTO fit_fittingspicindex (picid, fittingscoding, ismainpic) VALUES (@p0, 'DFI-G', 1)", green);

            var urls = ((JArray)Api.Get("GetFitImgUrl", "fitid", "DFI-G")).Select(u => (string)u).ToArray();
            // The main picture comes first, whatever the insert order.
            Assert.Equal(new[] { Url(green), Url(red) }, urls);
            Assert.Equal("4x4 10,200,30", Image(urls[0]));
            Assert.Equal("3x2 200,10,20", Image(urls[1]));
            Assert.Empty((JArray)Api.Get("GetFitImgUrl", "fitid", "DFI-NONE"));
        }

        [Fact]
        public void GpsUpFile_stores_the_photo_among_the_parts_pictures()
        {
            Part("DFI-H");

            // The header's EmployeeID carries the part code.
            var answer = Post(Upload + "GPSUpFile", "{\"type\":\"png\",\"EmployeeID\":\"DFI-H\",\"TaskID\":\"kd1\"}", Png(3, 2, Red));
            Assert.Equal("上传成功！", (string)answer["GpsUpFileResult"]);
            var url = ((JArray)Api.Get("GetFitImgUrl", "fitid", "DFI-H")).Single();
            Assert.Equal("3x2 200,10,20", Image((string)url));
            // the header's TaskID is the uploader
            Assert.Equal("kd1", Db.Scalar("SELECT f.FileUploaderId FROM file_fileinfo f JOIN fit_fittingspicindex p ON p.picid = f.FileId WHERE p.fittingscoding = 'DFI-H'"));

            // For an unknown part the answer names the code it could not find.
            Assert.Contains("DFI-NONE", (string)Post(Upload + "GPSUpFile", "{\"type\":\"png\",\"EmployeeID\":\"DFI-NONE\",\"TaskID\":\"kd1\"}", Png(2, 2, Red))["GpsUpFileResult"]);
        }

        [Fact]
        public void DyDefectiveGoodsUpFile_stores_the_photo_and_links_it_to_the_line()
        {
            Part("DFI-I");
            int[] r = Register("DFI-I", "scratched");

            // TaskID carries the line id the photo is linked to.
            var answer = Post(Upload + "DyDefectiveGoodsUpFile", "{\"fileType\":\"png\",\"fileName\":\"crack\",\"TaskID\":\"" + r[1] + "\",\"loginid\":\"kd1\"}", Png(4, 4, Green));
            Assert.Equal("上传成功", (string)answer["DyDefectiveGoodsUpFileResult"]);
            Assert.Equal(1, (int)Details(r[0])[0]["imageQty"]);
            Assert.Equal("4x4 10,200,30", Image(Images(r[1]).Single()));

            // without a line number the file is stored but linked to nothing
            answer = Post(Upload + "DyDefectiveGoodsUpFile", "{\"fileType\":\"png\",\"fileName\":\"crack\",\"TaskID\":\"\",\"loginid\":\"kd1\"}", Png(2, 2, Red));
            // An empty TaskID is not answered with the success text.
            Assert.NotEqual("上传成功", (string)answer["DyDefectiveGoodsUpFileResult"]);
            // The line still has only the photo from the first upload.
            Assert.Single(Images(r[1]));
        }

        [Fact]
        public void DyUpFileToERP_stores_the_photo_for_the_part_or_as_a_plain_file_and_answers_its_id()
        {
            Part("DFI-J");
            int[] r = Register("DFI-J", "scratched");

            // Flag "0" stores the upload as one of the part's pictures.
            var answer = Post(Upload + "DyUpFileToERP", "{\"fittingscoding\":\"DFI-J\",\"fileType\":\"png\",\"fileName\":\"a\",\"loginid\":\"kd1\",\"flag\":\"0\"}", Png(3, 2, Red))["DyUpFileToERPResult"];
            // "20000" is the success code, and fileIndexArray holds the one stored file id.
            Assert.Equal("20000", (string)answer["code"]);
            int partFile = (int)answer["fileIndexArray"].Single();
            Assert.Equal(new[] { Url(partFile) }, ((JArray)Api.Get("GetFitImgUrl", "fitid", "DFI-J")).Select(u => (string)u));
            Assert.Equal("3x2 200,10,20", Image(Url(partFile)));

            // any other flag: a plain file, not one of the part's pictures
            answer = Post(Upload + "DyUpFileToERP", "{\"fittingscoding\":\"DFI-J\",\"fileType\":\"png\",\"fileName\":\"b\",\"loginid\":\"kd1\",\"flag\":\"1\"}", Png(4, 4, Green))["DyUpFileToERPResult"];
            Assert.Equal("20000", (string)answer["code"]);
            int plain = (int)answer["fileIndexArray"].Single();
            // The flag-1 upload did not add to the part's pictures.
            Assert.Single((JArray)Api.Get("GetFitImgUrl", "fitid", "DFI-J"));
            // Linking the plain file to a line shows that it was stored and can be served.
            Api.Get("addDefectiveGoodsImage", "defectiveGoodsDetailID", r[1], "fileID", plain, "loginid", "kd1");
            Assert.Equal("4x4 10,200,30", Image(Images(r[1]).Single()));

            answer = Post(Upload + "DyUpFileToERP", "{\"fittingscoding\":\"DFI-NONE\",\"fileType\":\"png\",\"fileName\":\"c\",\"loginid\":\"kd1\",\"flag\":\"0\"}", Png(2, 2, Red))["DyUpFileToERPResult"];
            // An unknown part with flag "0" answers code "3001".
            Assert.Equal("3001", (string)answer["code"]);
        }

        [Fact]
        public void upLoadImage_takes_a_raw_image_body()
        {
            // Here the body is the bare image with an image/png type, with no header before it;
            // the answer is plain text.
            Assert.Equal("图片上传成功！", (string)Api.Post("Pelvalio_Android_PDAService.svc/upLoadImage", Png(3, 2, Red), "image/png"));
        }
    }
}
