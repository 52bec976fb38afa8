/*
 * Writes derived images to disk with System.Drawing. MakeThumbnail produces a resized or
 * centre-cropped thumbnail, and the watermark methods produce copies with blue text or a second
 * image drawn on them. Each method loads its source from a path, draws through a Graphics object,
 * saves to the target path and disposes the GDI+ objects it created. MakeThumbnail chooses its
 * output format from the extension that CommonHelper.GetFileExtendName returns. The watermark
 * methods call Image.Save without a format argument.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Library.Common
{
    /// <summary>
    /// 图片生成处理类
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// 生成图片缩略图；
        /// </summary>
        /// <param name="originalPath">原始图片文件路径</param>
        /// <param name="thumbnailPath">生成缩略图后的存放路径</param>
        /// <param name="width">生成缩略图的宽带</param>
        /// <param name="height">生成缩略图的高度</param>
        /// <param name="mode">生成缩略图的方式(HW指定高宽，W宽度优先，H高度优先，Cut指定高宽裁减（不变形） )</param>
        public static void MakeThumbnail(string originalPath, string thumbnailPath, int width, int height, string mode)
        {
            //从文件取得图片对象
            Image originalImage = Image.FromFile(originalPath);

            //缩略图宽、高
            int towidth = width;
            // towidth and toheight are the output size. Only the W and H modes change them from
            // the requested width and height.
            int toheight = height;

            //裁切区域
            int x = 0;
            int y = 0;
            // x, y, ow and oh describe the source rectangle copied from the original. Outside Cut
            // mode this rectangle is the whole image.
            int ow = originalImage.Width;
            int oh = originalImage.Height;

            switch (mode)
            {
                //指定高宽缩放（可能变形） 
                case "HW":
                    break;
                //指定宽，高按比例 
                case "W":
                    // Integer arithmetic truncates here: a 1000x750 original with width 200 gives
                    // toheight 750*200/1000 = 150.
                    toheight = originalImage.Height * width / originalImage.Width;
                    break;
                //指定高，宽按比例
                case "H":
                    // A 1000x750 original with height 150 gives towidth 1000*150/750 = 200.
                    towidth = originalImage.Width * height / originalImage.Height;
                    break;
                //指定高宽裁减（不变形） 
                case "Cut":
                    // The aspect ratios are compared as doubles to avoid integer truncation. A
                    // source wider than the target is trimmed left and right, otherwise top and
                    // bottom, and the crop stays centred.
                    if ((double)originalImage.Width / originalImage.Height > (double)towidth / toheight)
                    {
                        oh = originalImage.Height;
                        // Cutting a 1000x500 original to 200x200: 2.0 > 1.0, so ow = 500*200/200 =
                        // 500 and x = (1000-500)/2 = 250.
                        ow = originalImage.Height * towidth / toheight;
                        y = 0;
                        x = (originalImage.Width - ow) / 2;
                    }
                    else
                    {
                        ow = originalImage.Width;
                        // height equals toheight here because Cut never changes it. A 500x1000
                        // original cut to 200x200 gives oh = 500 and y = (1000-500)/2 = 250.
                        oh = originalImage.Width * height / towidth;
                        x = 0;
                        y = (originalImage.Height - oh) / 2;
                    }
                    break;
                // An unrecognised mode behaves like HW: the whole source is stretched to width x
                // height.
                default:
                    break;
            }

            //新建一个bmp图片; 
            Image bitmap = new Bitmap(towidth, toheight);

            //新建一个画板; 
            Graphics g = Graphics.FromImage(bitmap);

            //设置高质量插值法 
            g.InterpolationMode = InterpolationMode.High;

            //设置高质量,低速度呈现平滑程度 
            g.SmoothingMode = SmoothingMode.HighQuality;

            //清空覆盖画布
            g.Clear(Color.Transparent);

            //在指定位置并且按指定大小绘制原图片的指定部分
            g.DrawImage(originalImage, new Rectangle(0, 0, towidth, toheight), new Rectangle(x, y, ow, oh), GraphicsUnit.Pixel);

            try
            {
                //确定图片保存类型 
                ImageFormat format = ImageFormat.Jpeg;

                // The extension is lower-cased, so JPG and Png also match. Unlisted extensions
                // keep the Jpeg default set above.
                string fileFormat = CommonHelper.GetFileExtendName(thumbnailPath).ToLower();
                switch (fileFormat)
                {
                    case "png":
                        format = ImageFormat.Png; break;
                    case "jpeg":
                    case "jpg":
                        format = ImageFormat.Jpeg; break;
                    case "bmp":
                        format = ImageFormat.Bmp; break;
                    case "gif":
                        format = ImageFormat.Gif; break;
                    default:
                        break;
                }

                bitmap.Save(thumbnailPath, format);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                // This runs after success and after failure, releasing the file handle
                // Image.FromFile holds on originalPath along with the bitmap and graphics objects.
                originalImage.Dispose();
                bitmap.Dispose();
                g.Dispose();
            }
        }

        /// <summary>
        /// 在图片上生成文字水印
        /// </summary>
        ///<param name="originalPath">原图片路径</param>
        ///<param name="aimPath">生成的水印路径</param>
        ///<param name="watermarkWords">水印文字</param>
        public static void MakeWatermarkWord(string originalPath, string aimPath, string watermarkWords)
        {
            //创建图片对象
            using (Image initImage = Image.FromFile(originalPath))
            {
                // The graphics draw straight onto the loaded image, so the text becomes part of
                // initImage before it is saved to aimPath.
                Graphics g = Graphics.FromImage(initImage);

                g.DrawImage(initImage, 0, 0, initImage.Width, initImage.Height);        //把原图画到graphics上

                Font f = new Font("黑体", 30);
                Brush b = new SolidBrush(Color.Blue);

                // The text's top-left corner, not its middle, is placed 15 pixels left of and
                // above the centre. On an 800x600 image it starts at (385, 285).
                g.DrawString(watermarkWords, f, b, initImage.Width / 2 - 15, initImage.Height / 2 - 15);//在graphics上绘图

                g.Dispose();
                f.Dispose();
                b.Dispose();

                initImage.Save(aimPath); //把当前graphics保存成新图片  
                initImage.Dispose();
            }
        }

        /// <summary>
        /// 给图片添加图片水印
        /// </summary>
        /// <param name="originalPath">原图片</param>
        /// <param name="aimPath">水印输出图片</param>
        /// <param name="watermarkImagePath">水印图片</param>
        public static void MakeWatermarkImage(string originalPath, string aimPath, string watermarkImagePath)
        {
            //创建图片对象
            using (Image originalImg = Image.FromFile(originalPath))
            {
                Image markImg = Image.FromFile(watermarkImagePath);

                Graphics g = Graphics.FromImage(originalImg);

                // The mark is drawn at its own size with a 20-pixel margin from the bottom-right
                // corner, so a 100x50 mark on an 800x600 image lands at (680, 530). A mark larger
                // than the image gets negative coordinates and is clipped.
                g.DrawImage(markImg, new Rectangle(originalImg.Width - markImg.Width - 20, originalImg.Height - markImg.Height - 20, markImg.Width, markImg.Height)
                           , 0, 0, markImg.Width, markImg.Height, GraphicsUnit.Pixel);

                g.Dispose();
                markImg.Dispose();

                // 保存添加水印的图片的
                originalImg.Save(aimPath);
                originalImg.Dispose();
            }
        }
    }
}
