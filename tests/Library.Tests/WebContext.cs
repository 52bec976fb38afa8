using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Web;
using System.Web.Hosting;

namespace Library.Tests
{
    /// <summary>
    /// A request from a client address, as the web host hands it to the libraries.
    /// </summary>
    public class HttpWorkerRequestStub : SimpleWorkerRequest
    {
        private readonly string _address;

        public HttpWorkerRequestStub(string address)
            : base("/", AppDomain.CurrentDomain.BaseDirectory, "default.aspx", string.Empty, TextWriter.Null)
        {
            _address = address;
        }

        public override string GetRemoteAddress()
        {
            return _address;
        }
    }

    /// <summary>
    /// Makes HttpContext.Current a request of the signed-in user "id|realname|groupid|classid", as the
    /// forms ticket carries it, or of an anonymous one when the name is null.
    /// </summary>
    public sealed class WebContext : IDisposable
    {
        public WebContext(string ticketName = "7|Tester|2|3", string address = "127.0.0.1")
        {
            var context = new HttpContext(new HttpWorkerRequestStub(address));
            var identity = ticketName == null ? new GenericIdentity(string.Empty) : new GenericIdentity(ticketName, "Forms");
            context.User = new GenericPrincipal(identity, new string[0]);
            HttpContext.Current = context;
            // Outside a hosted application Mono's System.Web swaps in a configuration system that looks
            // for the site's Web.config; the tests keep reading their own App.config.
            Type client = typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem");
            typeof(ConfigurationManager).GetMethod("ChangeConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new[] { Activator.CreateInstance(client, true) });
        }

        public void Dispose()
        {
            HttpContext.Current = null;
        }
    }
}
