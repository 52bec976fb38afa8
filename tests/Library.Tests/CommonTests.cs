/*
 * Tests for the static helpers: file-name and dictionary utilities, encryption that round-trips,
 * MD5, the JSON and HTML snippets JUIResult builds, reflective object creation with caching,
 * translation of lambda predicates into SQL text, dictionary word segmentation, and image
 * thumbnails and watermarks. Each Fact passes fixed inputs and asserts exact outputs, so the
 * expected strings record the formats the helpers emit. ImageHelperTests works on files in a
 * private temporary folder that its constructor creates and Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using Library.Bll;
using Library.Common;
using Library.Model;
using Xunit;

namespace Library.Tests
{
    public class CommonHelperTests
    {
        [Fact]
        public void CommonHelperJob()
        {
            // The extension comes back without its dot and with its case kept. A dot in a folder
            // name does not count when the file name itself has none.
            Assert.Equal("JPG", CommonHelper.GetFileExtendName("img/photo.JPG"));
            Assert.Equal(string.Empty, CommonHelper.GetFileExtendName("dir.v1/readme"));
            // IsImageFile ignores case but needs the leading dot, so the bare word png is
            // rejected.
            Assert.True(CommonHelper.IsImageFile(".PNG"));
            Assert.False(CommonHelper.IsImageFile("png"));

            // GetClientIpAddress reads the address of the current request, which this WebContext
            // supplies.
            using (new WebContext(null, "10.1.2.3"))
            {
                Assert.Equal("10.1.2.3", CommonHelper.GetClientIpAddress());
            }

            // A DBNull value counts as missing, so the third argument is returned as the default.
            // A null dictionary gives null instead of throwing.
            var dictionary = new Dictionary<string, object> { { "a", 1 }, { "n", DBNull.Value } };
            Assert.Equal(1, CommonHelper.GetDictionaryValue(dictionary, "a"));
            Assert.Equal("d", CommonHelper.GetDictionaryValue(dictionary, "n", "d"));
            Assert.Null(CommonHelper.GetDictionaryValue(null, "a"));

            // A key is reported when its value differs (b: 2 against 3) or when the second
            // dictionary lacks it (c). Key a is equal in both and is left out.
            var diff = CommonHelper.GetDifferents(new Dictionary<string, object> { { "a", 1 }, { "b", 2 }, { "c", 3 } },
                                                  new Dictionary<string, object> { { "a", 1 }, { "b", 3 } });
            Assert.Equal(new[] { "b", "c" }, diff.Keys);

            // Trimming every a and b must leave nothing, which proves each of the 20 characters
            // came from the given alphabet.
            string random = CommonHelper.CreateRandomString("ab", 20);
            Assert.Equal(20, random.Length);
            Assert.True(random.Trim('a', 'b').Length == 0);
            Assert.Equal(8, CommonHelper.CreateRandomString(8).Length);

            // A positive length cuts from the start, zero returns the whole string, and a negative
            // length gives an empty string.
            Assert.Equal("abc", CommonHelper.GetSubString("abcdef", 3));
            Assert.Equal("abc", CommonHelper.GetSubString("abc", 0));
            Assert.Equal(string.Empty, CommonHelper.GetSubString("abc", -1));
        }

        [Fact]
        public void DencryptHelperJob()
        {
            // The cipher is upper-case hexadecimal, and Decrypt restores the plain text.
            string cipher = DencryptHelper.Encrypt("Order_Orders");
            Assert.Matches("^[0-9A-F]+$", cipher);
            Assert.Equal("Order_Orders", DencryptHelper.Decrypt(cipher));
            // The expected value is the standard MD5 digest of abc in upper-case hex. The
            // two-argument form hashes the second argument followed by the first, so c with ab
            // hashes as abc.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", DencryptHelper.MD5Encrypt("abc"));
            Assert.Equal(DencryptHelper.MD5Encrypt("abc"), DencryptHelper.MD5Encrypt("c", "ab"));
        }

        [Fact]
        public void JUIResultJob()
        {
            // Failure messages use status 300, and quotes and newlines are escaped so the JSON
            // stays valid.
            Assert.Equal("{\"statusCode\":\"300\",\"message\":\"失败\"}", JUIResult.ResultMsg("失败"));
            Assert.Equal("{\"statusCode\":\"300\",\"message\":\"say \\\"no\\\"\\n\"}", JUIResult.ResultMsg("say \"no\"\n"));
            Assert.Equal("{\"statusCode\":\"200\",\"message\":\"\",\"callbackType\":\"forward\",\"forwardUrl\":\"/a\"}", JUIResult.Redirect("/a"));
            // The first argument of Result picks the callback: 4 adds forwardConfirm with the last
            // argument, and 2 selects reset.
            Assert.Contains("\"forwardConfirm\":\"ok?\"", JUIResult.Result(4, "200", "m", "/u", "ok?"));
            Assert.Contains("\"callbackType\":\"reset\"", JUIResult.Result(2, "200", "m", "", ""));

            Assert.Equal("<a class=\"add\" href=\"/x\" target=\"dialog\" mask=\"true\" width=\"800\" height=\"600\"><span>新</span></a>",
                JUIResult.RetunCommon(true, "/x", "新"));
            // The delete link carries the ids, the table name encrypted by DencryptHelper, the
            // return URL encoded (/ becomes %2f) and the dtnum value.
            string delete = JUIResult.ReturnDel("1,2", "Order_Orders", "/list", "3");
            Assert.Contains("/OperateTotal/Delete/?ids=1,2&name=" + DencryptHelper.Encrypt("Order_Orders") + "&url=%2flist&dtnum=3", delete);
            Assert.Equal("<a class=\"edit\" href=\"/Order/Edit/{id}?menu=m&tname=t\" target=\"curTab\" rel=\"ids\"><span>修改</span></a>",
                JUIResult.RetunOper("m", "Order", true, "t"));
            // getR builds a path under ~/Views and skips an empty segment, so no double slash
            // appears.
            Assert.Equal("~/Views/Home/Part/menu/page", JUIResult.getR("Home", "Part", "menu", "page"));
            Assert.Equal("~/Views/Home/Part/page", JUIResult.getR("Home", "Part", "", "page"));
        }

        [Fact]
        public void ReflectorJob()
        {
            // CreateObject stores the instance in DataCache under the full type name, so a second
            // call returns the same object. CreateObjectNoCache builds a new one each time.
            var cached = Reflector.CreateObject<PagedInfo>("Library.Common", "Library.Model.PagedInfo");
            Assert.NotNull(cached);
            Assert.Same(cached, Reflector.CreateObject<PagedInfo>("Library.Common", "Library.Model.PagedInfo"));
            Assert.Same(cached, DataCache.GetCache("Library.Model.PagedInfo"));

            var fresh = Reflector.CreateObjectNoCache<PagedInfo>("Library.Common", "Library.Model.PagedInfo");
            Assert.NotNull(fresh);
            Assert.NotSame(cached, fresh);
            // For both methods, an assembly that cannot be loaded surfaces as TypeLoadException.
            Assert.Throws<TypeLoadException>(() => Reflector.CreateObjectNoCache<PagedInfo>("No.Such.Assembly", "Library.Model.PagedInfo"));
            Assert.Throws<TypeLoadException>(() => Reflector.CreateObject<PagedInfo>("No.Such.Assembly", "No.Such.Type"));
        }

        private class Row
        {
            public int Id { get; set; }
            public int? SupplierId { get; set; }
            public string Name { get; set; }
            public bool IsUsed { get; set; }
            public decimal Amount { get; set; }
            public DateTime CreateDate { get; set; }
        }

        [Fact]
        public void ExpressionToSqlWritesLiterals()
        {
            // holder.Id and name are captured variables, so ExpressionToSQL must evaluate them and
            // write their values as literals.
            var holder = new Row { Id = 5 };
            string name = "O'Neil";
            System.Linq.Expressions.Expression<Func<Row, bool>> expression =
                p => p.Id == holder.Id && (p.Name != name || 2.5m <= p.Amount) && p.SupplierId == null
                     && !p.IsUsed && p.CreateDate > new DateTime(2020, 1, 2, 3, 4, 5, 6) && p.SupplierId != null;
            // The quote in O'Neil is doubled. A constant on the left moves right with its operator
            // flipped (2.5 <= Amount becomes [Amount]>=2.5). Null comparisons become IS NULL and
            // IS NOT NULL, a negated bool becomes NOT ([IsUsed]=1), dates keep milliseconds, and
            // each && gets its own parentheses, nested from the left.
            Assert.Equal("((((([Id]=5 AND ([Name]<>'O''Neil' OR [Amount]>=2.5)) AND [SupplierId] IS NULL) AND NOT ([IsUsed]=1))"
                         + " AND [CreateDate]>'2020-01-02 03:04:05.006') AND [SupplierId] IS NOT NULL)",
                         ConvertHelper.ExpressionToSQL(expression));
            // A predicate that is constantly true gives an empty condition. Method calls and
            // comparisons between two columns throw NotSupportedException.
            Assert.Equal(string.Empty, ConvertHelper.ExpressionToSQL((System.Linq.Expressions.Expression<Func<Row, bool>>)(p => true)));
            Assert.Throws<NotSupportedException>(() => ConvertHelper.ExpressionToSQL((System.Linq.Expressions.Expression<Func<Row, bool>>)(p => p.Name.StartsWith("a"))));
            Assert.Throws<NotSupportedException>(() => ConvertHelper.ExpressionToSQL((System.Linq.Expressions.Expression<Func<Row, bool>>)(p => p.Id == p.SupplierId)));
        }

        [Fact]
        public void SegmentJob()
        {
            var segment = new Segment();
            segment.InitDict("中国", "中国人", "人民", "银行");
            // 中国人 is in the dictionary, yet the expected split is 中国, 人民, 银行, so taking the
            // longest match from the left is not what this expects.
            Assert.Equal(new[] { "中国", "人民", "银行" }, segment.DoSegment("中国人民银行"));
            // Chinese text missing from the dictionary stays as one piece, while the comma, the
            // letter and the digit each become a token.
            Assert.Equal(new[] { "你好", ",", "中国", "a", "1" }, segment.DoSegment("你好,中国a1"));
            Assert.Equal(new[] { "中国", "银行", "中国" }, segment.DoSegment("中国银行中国"));
        }
    }

    public class ImageHelperTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each run gets its own folder, and
        /// Dispose removes it with its files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "imagehelper-" + Guid.NewGuid().ToString("N"));

        public ImageHelperTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private string MakeImage(string name, int width, int height, Color color)
        {
            string path = Path.Combine(_dir, name);
            using (var bitmap = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(color);
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        private static Size SizeOf(string path)
        {
            // Disposing the image releases the file, so the next MakeThumbnail call can overwrite
            // the same path.
            using (Image image = Image.FromFile(path)) { return image.Size; }
        }

        [Fact]
        public void ImageHelperJob()
        {
            string original = MakeImage("o.png", 400, 200, Color.White);
            string thumb = Path.Combine(_dir, "t.png");

            // The source is 400 by 200. HW forces exactly 100 by 100, W fixes the width and scales
            // the height to 50, and H fixes the height, which widens the result to 200.
            ImageHelper.MakeThumbnail(original, thumb, 100, 100, "HW");
            Assert.Equal(new Size(100, 100), SizeOf(thumb));
            ImageHelper.MakeThumbnail(original, thumb, 100, 100, "W");
            Assert.Equal(new Size(100, 50), SizeOf(thumb));
            ImageHelper.MakeThumbnail(original, thumb, 100, 100, "H");
            Assert.Equal(new Size(200, 100), SizeOf(thumb));
            ImageHelper.MakeThumbnail(original, Path.Combine(_dir, "c.jpg"), 50, 50, "Cut");
            Assert.Equal(new Size(50, 50), SizeOf(Path.Combine(_dir, "c.jpg")));

            string worded = Path.Combine(_dir, "w.png");
            ImageHelper.MakeWatermarkWord(original, worded, "W");
            using (var bitmap = new Bitmap(worded))
            {
                Assert.Equal(new Size(400, 200), bitmap.Size);
            }

            // The red 10 by 10 mark is expected near the lower-right corner, at (375, 175), 25
            // pixels in from each edge. The top-left pixel stays white.
            string mark = MakeImage("m.png", 10, 10, Color.Red);
            string marked = Path.Combine(_dir, "i.png");
            ImageHelper.MakeWatermarkImage(original, marked, mark);
            using (var bitmap = new Bitmap(marked))
            {
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(375, 175).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(5, 5).ToArgb());
            }
        }
    }
}
