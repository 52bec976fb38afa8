/*
 * Exercises the example site over raw HTTP from a plain TCP socket, so each response is read
 * exactly as the server sends it, headers and cookies included. Get sends an HTTP/1.0 request,
 * whose connection the server closes after the response, which lets ReadToEnd finish; it then
 * splits off the header block and returns the body along with the Set-Cookie values. Pairs turns
 * those values into a Cookie header for the next request, and Expires reads a cookie's expiry, so
 * sign-in state is carried between calls by hand.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Library.Tests
{
    /// <summary>
    /// The web jobs, through the example site that tests/run.sh serves on 127.0.0.1:18080.
    /// </summary>
    public class WebTests
    {
        private static string Get(string path, string cookies, out string[] setCookies)
        {
            using (var client = new System.Net.Sockets.TcpClient("127.0.0.1", 18080))
            using (var stream = client.GetStream())
            {
                // The request ends with an empty line; a null cookies argument sends no Cookie
                // header at all.
                byte[] request = Encoding.ASCII.GetBytes("GET " + path + " HTTP/1.0\r\nHost: 127.0.0.1\r\n"
                    + (cookies == null ? "" : "Cookie: " + cookies + "\r\n") + "\r\n");
                stream.Write(request, 0, request.Length);
                string response = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                // The first blank line ends the headers; if there is none, end is −1 and Substring
                // throws.
                int end = response.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                // 12 is the length of "Set-Cookie: "; the prefix match ignores case, but the cut
                // is made by length.
                setCookies = response.Substring(0, end).Split(new[] { "\r\n" }, StringSplitOptions.None)
                    .Where(h => h.StartsWith("Set-Cookie: ", StringComparison.OrdinalIgnoreCase)).Select(h => h.Substring(12)).ToArray();
                return response.Substring(end + 4);
            }
        }

        private static string Pairs(string[] setCookies)
        {
            // Keeps only each cookie's name=value before the first semicolon, dropping path,
            // domain and expires, and joins the pairs as a Cookie header expects.
            return string.Join("; ", setCookies.Select(c => c.Split(';')[0]));
        }

        private static DateTime Expires(string setCookie)
        {
            // Single throws unless exactly one expires attribute is present; 8 skips "expires=".
            string part = setCookie.Split(';').Select(p => p.Trim()).Single(p => p.StartsWith("expires=", StringComparison.OrdinalIgnoreCase));
            return DateTime.Parse(part.Substring(8), System.Globalization.CultureInfo.InvariantCulture);
        }

        [Fact]
        public void SignInJob()
        {
            string[] setCookies;
            string body = Get("/Home/SignIn?id=7&name=Tester", null, out setCookies);
            Assert.Equal("{\"statusCode\":\"200\",\"message\":\"signed in: Tester,7\"}", body);
            // Either forms ticket cookie name is accepted, and the ticket should expire about
            // seven days out.
            string ticket = setCookies.Single(c => c.StartsWith(".MONOAUTH=") || c.StartsWith(".ASPXAUTH="));
            Assert.InRange(Expires(ticket), DateTime.Now.AddDays(6.9), DateTime.Now.AddDays(7.1));

            string[] ignored;
            Assert.StartsWith("{\"statusCode\":\"200\",\"message\":\"7|Tester|2|3|Tester|", Get("/Home/Me", Pairs(setCookies), out ignored));
            // Without the ticket, the same page reports an anonymous user as zeros and empty
            // fields.
            Assert.Equal("{\"statusCode\":\"200\",\"message\":\"0|0|0|0|0||\"}", Get("/Home/Me", null, out ignored));

            // A name containing an encoded pipe comes back with the pipe unescaped, which shifts
            // the pipe-separated fields of the message.
            Get("/Home/SignIn?id=7&name=Te%7Cster", null, out setCookies);
            Assert.StartsWith("{\"statusCode\":\"200\",\"message\":\"7|Te|ster|2|3|Te|ster|", Get("/Home/Me", Pairs(setCookies), out ignored));
        }

        [Fact]
        public void CookieHelperJob()
        {
            string[] setCookies;
            Get("/Home/SignIn?id=8&name=Cook", null, out setCookies);
            string prefs = setCookies.Single(c => c.StartsWith("prefs="));
            // The prefs value is sent URL-encoded, with its domain, its path and a 30-day expiry.
            Assert.Contains("prefs=city=%e5%8c%97%e4%ba%ac+%26+more;", prefs);
            Assert.Contains("domain=127.0.0.1", prefs);
            Assert.Contains("path=/", prefs);
            Assert.InRange(Expires(prefs), DateTime.Now.AddDays(29.9), DateTime.Now.AddDays(30.1));

            string[] ignored;
            // The page echoes the prefs value both decoded and as sent.
            Assert.EndsWith("|北京 & more|city=%e5%8c%97%e4%ba%ac+%26+more\"}", Get("/Home/Me", Pairs(setCookies), out ignored));

            string[] forgotten;
            Get("/Home/Forget", Pairs(setCookies), out forgotten);
            // Forget keeps the plain cookie and expires prefs by sending it again with a past
            // date.
            Assert.Contains("plain=kept; domain=127.0.0.1; path=/", forgotten);
            Assert.True(Expires(forgotten.Single(c => c.StartsWith("prefs="))) < DateTime.Now);
        }

        [Fact]
        public void ViewsRenderToStringsWithTheValidateImage()
        {
            string[] ignored;
            string body = Get("/Home/Code", null, out ignored);
            // In this regex pattern, the parentheses and the question mark are escaped, and t
            // accepts any digits; the tag must appear twice.
            const string tag = "<img alt=\"点击更换图片\" class=\"vcode\" name=\"code\" onclick=\"reloadVCode\\(this,4\\);\" src=\"/account/validate\\?length=4&amp;t=[0-9]+\" />";
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(body, tag).Count);
        }

        [Fact]
        public void ExampleCreatesAndPaysAnOrder()
        {
            string[] ignored;
            // The parentheses in the message are expected to be empty.
            Assert.Matches("^\\{\"statusCode\":\"200\",\"message\":\"order [0-9]+ \\(\\) paid\"\\}$", Get("/Home/Order", null, out ignored));
        }
    }
}
