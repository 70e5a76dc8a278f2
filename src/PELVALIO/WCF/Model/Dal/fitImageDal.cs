/*
 * Resolves image URLs for fittings and defective goods and keeps a local PNG copy of each image.
 * The two list methods read image ids from the database and check for "<id>.png" under the
 * FitImage folder of the application base directory. When that file is missing they call
 * GetImgBitByIndex, which loads the stored bytes through a procedure and saves them as a file.
 * Every URL is imgFileUrl plus "/FitImage/<id>.png". CompressImage is a separate helper that fits
 * a bitmap into a fixed-size canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrivaLia;
using System.Configuration;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELVALIO.WCF.Model.Dal
{
    public class fitImageDal: telbenix.Linq.LinqDal
    {
        /// <summary>
        /// Folder that cached images are saved under; when it is empty, GetImgBitByIndex saves
        /// under the application base directory instead.
        /// </summary>
        static String imgFilePath = ConfigurationSettings.AppSettings["imgFilePath"];
        /// <summary>
        /// Prefix placed before each relative image path to make the returned URL.
        /// </summary>
        static String imgFileUrl = ConfigurationSettings.AppSettings["imgFileUrl"];
        /// <summary>
        /// Shared by the save path and the URL, so both end in "/FitImage/&lt;id&gt;.png".
        /// </summary>
        static String imgRootPath = "/FitImage/";

        /// <summary>
        /// 根据配件编码获取配件的图片数量
        /// </summary>
        /// <param name="fitid">配件编码</param>
        /// <returns>配件图片数量</returns>
        public int GetImgCountByFitid(String fitid)
        {
            String sql = "SELECT COUNT(*) FROM dbo.fit_fittingspicindex WHERE fittingscoding ={0} ";
            // FirstOrDefault gives 0 when the query returns no row.
            return db.ExecuteQuery<int>(sql, fitid).FirstOrDefault();
        }

        /// <summary>
        /// 根据配件编码获取配件图片
        /// </summary>
        /// <param name="fittingscoding">配件编码</param>
        /// <returns>配件图片地址</returns>
        public List<string> GetImageListByFitid(String fittingscoding)
        {
            // Ordering by ismainpic descending puts the main picture first in the list; the URL is
            // built from picid only.
            String sql = "SELECT  picid,imageUrl FROM dbo.fit_fittingspicindex WHERE fittingscoding ={0} ORDER BY ismainpic DESC";
            List<fitImageModel> lst = db.ExecuteQuery<fitImageModel>(sql, fittingscoding).ToList();
            List<string> imgList = lst.Select(f => {
                // If the file is missing, GetImgBitByIndex writes it and returns the same
                // "/FitImage/<id>.png" path; if no content is stored it returns "", and the URL is
                // then imgFileUrl alone.
                if(!isImgExists(f.picid))
                    return imgFileUrl+GetImgBitByIndex(f.picid);
                return imgFileUrl + imgRootPath + f.picid+".png";
            }).ToList();
            return imgList;
        }

        /// <summary>
        /// 根据次品明细编号获取次品图片
        /// </summary>
        /// <param name="defectiveGoodsDetailID">次品明细编号</param>
        /// <returns>次品图片地址</returns>
        public List<string> GetDefectiveGoodsImage(int defectiveGoodsDetailID)
        {
            // Same caching logic as GetImageListByFitid, but each fileID is read directly as an
            // int.
            string sql = " SELECT fileID FROM dbo.ware_defectiveGoodsImage where defectiveGoodsDetailID= " + defectiveGoodsDetailID + " ";
            List<string> imgLst = db.ExecuteQuery<int>(sql).Select(f => {
                if (!isImgExists(f))
                    return imgFileUrl + GetImgBitByIndex(f);
                return imgFileUrl + imgRootPath + f + ".png";
            }).ToList();
            return imgLst;
        }

        private bool isImgExists(int picid)
        {
            // The folder is created if absent, so a later save under the base directory has a
            // place to write.
            String imgPath = AppDomain.CurrentDomain.BaseDirectory + "/FitImage/";
            bool exists = System.IO.Directory.Exists(imgPath);
            if (!exists)
            {
                System.IO.Directory.CreateDirectory(imgPath);
            }
            // For example, picid 15 gives "<base>/FitImage/15.png".
            imgPath += picid + ".png";
            return File.Exists(imgPath);
        }

        /// <summary>
        /// 根据图片编号获取图片
        /// </summary>
        /// <param name="fitImgIndex">图片编号</param>
        /// <returns>图片相对路径</returns>
        public string GetImgBitByIndex(int fitImgIndex)
        {
            // The procedure's row carries the file bytes in FileContent; with no row the method
            // returns "".
            fitImageModel imgContent = db.ExecuteQuery<fitImageModel>("EXEC dbo.upFile_DownloadFile @FileId = " + fitImgIndex + " ").FirstOrDefault();
            if (imgContent != null)
            {
                String imgName = imgRootPath + fitImgIndex.ToString() + ".png";
                using (MemoryStream ms = new System.IO.MemoryStream(imgContent.FileContent))
                using (System.Drawing.Bitmap bmpSource = new System.Drawing.Bitmap(ms))
                {
                    if (string.IsNullOrEmpty(imgFilePath))
                    {
                        bmpSource.Save(AppDomain.CurrentDomain.BaseDirectory + imgName);
                    }
                    else
                    {
                        bmpSource.Save(imgFilePath + imgName);
                    }

                }
                // The path is relative and starts with "/FitImage/", so callers put imgFileUrl in
                // front of it.
                return imgName;
            }
            return "";
        }

        public Bitmap CompressImage(System.Drawing.Bitmap iSource, int dHeight, int dWidth, int quality)
        {
            int sW = 0, sH = 0;
            // 按比例缩放 
            System.Drawing.Size sourceSize = new System.Drawing.Size(iSource.Width, iSource.Height);
            // Scaling happens only when the source is larger than the target in either dimension;
            // smaller images keep their own size.
            if ((sourceSize.Height > dHeight) || (sourceSize.Width > dWidth))
            {
                // Cross-multiplying compares aspect ratios without division. For example, 800x400
                // into 200x200: 800*200 > 400*200, so the image is width-bound with sW=200 and
                // sH=200*400/800=100.
                if ((sourceSize.Width * dHeight) > (sourceSize.Height * dWidth))
                {
                    sW = dWidth;
                    sH = (dWidth * sourceSize.Height) / sourceSize.Width;
                }
                else
                {
                    sH = dHeight;
                    sW = (sourceSize.Width * dHeight) / sourceSize.Height;
                }
            }
            else
            {
                sW = sourceSize.Width;
                sH = sourceSize.Height;
            }

            // The canvas is always dWidth x dHeight and filled WhiteSmoke, so the image is
            // centered with padding; the 200x100 example is drawn at offset (0,50).
            Bitmap iDestination = new System.Drawing.Bitmap(dWidth, dHeight);
            Graphics oGraphics = Graphics.FromImage(iDestination);
            oGraphics.Clear(System.Drawing.Color.WhiteSmoke);
            oGraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            oGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            oGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            oGraphics.DrawImage(iSource, new System.Drawing.Rectangle((dWidth - sW) / 2, (dHeight - sH) / 2, sW, sH), 0, 0, iSource.Width, iSource.Height, System.Drawing.GraphicsUnit.Pixel);
            oGraphics.Dispose();

            System.Drawing.Imaging.EncoderParameters ep = new System.Drawing.Imaging.EncoderParameters();
            long[] qy = new long[1];
            qy[0] = quality;
            System.Drawing.Imaging.EncoderParameter eParam = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy);
            ep.Param[0] = eParam;

            try
            {
                System.Drawing.Imaging.ImageCodecInfo[] arrayICI = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
                for (int x = 0; x < arrayICI.Length; x++)
                {
                    if (arrayICI[x].FormatDescription.Equals("JPEG"))
                    {
                        System.Drawing.Imaging.ImageCodecInfo jpegICIinfo = arrayICI[x];
                        break;
                    }
                }

                return iDestination;
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                // The source bitmap is disposed on both success and error, so callers must not use
                // iSource after this call; the returned bitmap belongs to the caller.
                iSource.Dispose();
            }
        }


    }
}
