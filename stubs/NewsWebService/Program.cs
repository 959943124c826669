// Stand-in of the remote news web service, for tests and local runs (see README.md beside this file).
// It answers the SOAP 1.2 requests of 002's BriraraWebServiceClient and 020's update and plug-in
// clients over HTTP on 127.0.0.1, computing every answer from a data folder and the request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;

namespace NewsWebService
{
    /// <summary>A SOAP fault to answer: HTTP 500 with the marker as subcode and reason prefix.</summary>
    internal class Fault : Exception
    {
        public readonly string Marker;

        public Fault(string marker, string explanation) : base(explanation)
        {
            Marker = marker;
        }
    }

    internal static class Program
    {
        private const string SoapNs = "http://www.w3.org/2003/05/soap-envelope";
        private const string Ns = "http://newswire.example/NewsWebService";
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        private static DataFolder data;
        private static readonly Dictionary<string, string> sessions = new Dictionary<string, string>(); // token -> login

        private static int Main(string[] args)
        {
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput(), Utf8) { AutoFlush = true });
            int port = 8090;
            if (args.Length < 1 || args.Length > 2 || !Directory.Exists(args[0]) || (args.Length == 2 && !int.TryParse(args[1], out port)))
            {
                Console.Error.WriteLine("usage: mono NewsWebService.exe <dataFolder> [port]   (the data folder must exist)");
                return 2;
            }

            data = new DataFolder(Path.GetFullPath(args[0]));
            string prefix = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            // The same loopback address by name, as the updates address of 020's settings has it.
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Console.WriteLine("listening on " + prefix);
            while (true)
            {
                try
                {
                    HttpListenerContext context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
                catch (Exception e)
                {
                    Console.WriteLine("listener error: " + e.Message);
                }
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            string method = "?", result, body;
            int status = 200;
            try
            {
                string text;
                using (var reader = new StreamReader(context.Request.InputStream, Utf8))
                    text = reader.ReadToEnd();
                XmlElement request = ParseRequest(text);
                method = request.LocalName;
                string newToken = null;
                body = Envelope(Dispatch(request, SessionToken(context.Request), ref newToken, out result));
                if (newToken != null)
                    context.Response.AddHeader("Set-Cookie", "session=" + newToken + "; path=/");
            }
            catch (Fault f)
            {
                status = 500;
                body = FaultEnvelope(f.Marker, f.Message);
                result = "fault " + f.Marker + " (" + f.Message + ")";
            }
            catch (Exception e)
            {
                status = 500;
                body = FaultEnvelope("BadRequest", e.GetType().Name + ": " + e.Message);
                result = "fault BadRequest (" + e.GetType().Name + ": " + e.Message + ")";
            }

            try
            {
                byte[] bytes = Utf8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/soap+xml; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception e)
            {
                result += " (answer not sent: " + e.Message + ")";
            }

            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + method + " -> " + status + " " + result);
        }

        /// <summary>The first element inside the envelope's Body.</summary>
        private static XmlElement ParseRequest(string text)
        {
            var doc = new XmlDocument { XmlResolver = null };
            try
            {
                doc.LoadXml(text);
            }
            catch (XmlException e)
            {
                throw new Fault("BadRequest", "the request is not a SOAP envelope: " + e.Message);
            }

            XmlElement soapBody = doc.DocumentElement != null && doc.DocumentElement.LocalName == "Envelope"
                ? doc.DocumentElement.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "Body")
                : null;
            XmlElement request = soapBody == null ? null : soapBody.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            if (request == null)
                throw new Fault("BadRequest", "no request element inside a SOAP Envelope/Body");
            return request;
        }

        private static string Dispatch(XmlElement req, string token, ref string newToken, out string result)
        {
            switch (req.LocalName)
            {
                case "osmreq":
                {
                    string login = data.CheckUser(Value(req, "mbl"), Value(req, "mbp"));
                    if (login == null)
                        throw new Fault("AccessDenied", "wrong login or password for '" + Value(req, "mbl") + "'");
                    newToken = NewToken();
                    lock (sessions)
                        sessions[newToken] = login;
                    result = "session opened for " + login;
                    return Answer("osmresp", "<mbr>true</mbr>");
                }
                case "CloseSession":
                {
                    bool dropped;
                    lock (sessions)
                        dropped = token != null && sessions.Remove(token);
                    result = dropped ? "session closed" : "no session to close";
                    return Answer("CloseSessionResponse", "");
                }
                case "grnmreq":
                    return NewsList(req, SessionUser(token), out result);
                case "gnmreq":
                {
                    SessionUser(token);
                    string id = Value(req, "mbni");
                    string mbn = data.NewsElement(id);
                    result = mbn == null ? "no news item " + id : "news item " + id;
                    return Answer("gnmresp", mbn ?? "");
                }
                case "gasmreq":
                {
                    SessionUser(token);
                    List<string[]> selections = data.Selections();
                    result = selections.Count + " selections";
                    return Answer("gasmresp",
                        "<mbs>" + Join(selections, s => "<mbsl><i>" + X(s[0]) + "</i><t>" + X(s[1]) + "</t></mbsl>") + "</mbs>");
                }
                case "gpmreq":
                {
                    SessionUser(token);
                    List<string[]> products = data.Products();
                    result = products.Count + " products";
                    return Answer("gpmresp",
                        "<mbpl>" + Join(products, p => "<mbp><i>" + X(p[0]) + "</i><n>" + X(p[1]) + "</n></mbp>") + "</mbpl>");
                }
                case "periodicgetproductlistreq":
                {
                    SessionUser(token);
                    List<string> ids = data.Periodicals();
                    result = ids.Count + " periodical products";
                    return Answer("periodicgetproductlistresp", Join(ids, id => "<id>" + X(id) + "</id>"));
                }
                case "periodicgetissuelistreq":
                    return IssueList(req, SessionUser(token), out result);
                case "periodicgetissuereq":
                    return GetIssue(req, SessionUser(token), out result);
                case "scasreq":
                {
                    string login = SessionUser(token);
                    string text = Utf8.GetString(Convert.FromBase64String(Value(req, "settings")));
                    string path = data.StoreSettings(login, text);
                    result = "settings stored in " + path;
                    return Answer("scasresp", "<mbr>true</mbr>");
                }
                case "getupdateinforeq":
                {
                    List<string[]> files = data.UpdateFiles();
                    string version = data.UpdateVersion();
                    result = "version " + version + ", " + files.Count + " files";
                    return Answer("getupdateinforesp", "<version>" + X(version) + "</version><files>" +
                        Join(files, f => "<file><name>" + X(f[1]) + "</name><path>" + X(f[0]) + "</path></file>") + "</files>");
                }
                case "getupdatefilereq":
                {
                    string path = Value(req, "path");
                    result = "update file " + path;
                    return Answer("getupdatefileresp", "<content>" + Convert.ToBase64String(data.UpdateFile(path)) + "</content>");
                }
                case "getpluginslistreq":
                {
                    List<string[]> plugins = data.Plugins();
                    result = plugins.Count + " plug-ins";
                    return Answer("getpluginslistresp", "<plugins>" + Join(plugins, p =>
                        "<plugin><key>" + X(p[1]) + "</key><parentkey>" + X(p[2]) + "</parentkey><name>" + X(p[3]) +
                        "</name><file>" + X(p[0]) + "</file><datasource>" + p[4] + "</datasource></plugin>") + "</plugins>");
                }
                case "getpluginfilereq":
                {
                    string file = Value(req, "file");
                    result = "plug-in file " + file;
                    return Answer("getpluginfileresp", "<content>" + Convert.ToBase64String(data.PluginFile(file)) + "</content>");
                }
                default:
                    throw new Fault("BadRequest", "unknown request " + req.LocalName);
            }
        }

        private static string NewsList(XmlElement req, string login, out string result)
        {
            string oldMark = Value(req, "mbnup");
            long mark = ParseMark(oldMark);
            var asked = new HashSet<string>(Values(req, "mbsid"));
            List<string[]> selections = data.Selections();
            List<NewsItem> items = data.NewsItems().Where(n => n.Ticks > mark)
                .OrderBy(n => n.Published).ThenBy(n => n.Id, StringComparer.Ordinal).ToList();

            var sb = new StringBuilder("<mbnl>");
            foreach (NewsItem item in items)
            {
                sb.Append("<mbni><i>").Append(X(item.Id)).Append("</i><sids>");
                foreach (string[] s in selections)
                    if (asked.Contains(s[0]) && DataFolder.List(s[2]).Intersect(item.Products).Any())
                        sb.Append("<sid>").Append(X(s[0])).Append("</sid>");
                sb.Append("</sids></mbni>");
            }

            string newMark = items.Count > 0 ? items.Max(n => n.Ticks).ToString() : oldMark;
            sb.Append("</mbnl><mbnup>").Append(X(newMark)).Append("</mbnup>");
            result = items.Count + " news items for " + login + ", mark " + newMark;
            return Answer("grnmresp", sb.ToString());
        }

        private static string IssueList(XmlElement req, string login, out string result)
        {
            string oldMark = Value(req, "updatemark");
            long mark = ParseMark(oldMark);
            DateTime from = ParseTime(Value(req, "from"), DateTime.MinValue), to = ParseTime(Value(req, "to"), DateTime.MaxValue);
            List<Issue> issues = data.Issues().Where(i => i.Ticks > mark && i.PubDate >= from && i.PubDate <= to)
                .OrderBy(i => i.PubDate).ThenBy(i => i.Id, StringComparer.Ordinal).ToList();
            string newMark = issues.Count > 0 ? issues.Max(i => i.Ticks).ToString() : oldMark;
            result = issues.Count + " issues for " + login + ", mark " + newMark;
            return Answer("periodicgetissuelistresp",
                "<issues>" + Join(issues, i => "<id>" + X(i.Id) + "</id>") + "</issues><updatemark>" + X(newMark) + "</updatemark>");
        }

        private static string GetIssue(XmlElement req, string login, out string result)
        {
            string id = Value(req, "id"), format = Value(req, "format");
            Issue issue = data.Issues().FirstOrDefault(i => i.Id == id);
            if (issue == null)
                throw new Fault("IssueNotFound", "there is no issue " + id);

            string content = "";
            result = "issue " + id;
            if (format.Length > 0)
            {
                string key = string.Join("-", new[] { format }.Concat(Values(req, "subformat")));
                byte[] bytes = data.IssueFormat(issue, key);
                if (bytes == null)
                    throw new Fault("IssueFormatNotFound", "issue " + id + " has no format " + key);
                content = "<content>" + Convert.ToBase64String(bytes) + "</content>";
                result += " as " + key + " (" + bytes.Length + " bytes)";
            }

            return Answer("periodicgetissueresp",
                "<productname>" + X(issue.ProductName) + "</productname><productlang>" + X(issue.ProductLang) + "</productlang>" +
                "<globalnumber>" + X(issue.GlobalNumber) + "</globalnumber><yearnumber>" + X(issue.YearNumber) + "</yearnumber>" +
                "<pubdate>" + issue.PubDate.ToString("yyyy-MM-ddTHH:mm:ss") + "</pubdate><express>" + (issue.Express ? "true" : "false") + "</express>" +
                content);
        }

        // ---- helpers ----

        private static string SessionUser(string token)
        {
            lock (sessions)
            {
                string login;
                if (token != null && sessions.TryGetValue(token, out login))
                    return login;
            }

            throw new Fault("SessionInvalid", token == null ? "no session cookie" : "unknown session " + token);
        }

        private static string SessionToken(HttpListenerRequest request)
        {
            string header = request.Headers["Cookie"] ?? "";
            foreach (string part in header.Split(';', ','))
            {
                string p = part.Trim();
                if (p.StartsWith("session=", StringComparison.Ordinal))
                    return p.Substring("session=".Length).Trim('"');
            }

            return null;
        }

        private static string NewToken()
        {
            var bytes = new byte[16];
            using (var rng = new RNGCryptoServiceProvider())
                rng.GetBytes(bytes);
            return string.Concat(bytes.Select(b => b.ToString("x2")));
        }

        /// <summary>Text of the first descendant element with that local name, or "".</summary>
        private static string Value(XmlElement e, string localName)
        {
            return Values(e, localName).FirstOrDefault() ?? "";
        }

        private static IEnumerable<string> Values(XmlElement e, string localName)
        {
            return e.GetElementsByTagName("*").OfType<XmlElement>().Where(c => c.LocalName == localName).Select(c => c.InnerText.Trim()).ToList();
        }

        private static long ParseMark(string mark)
        {
            long ticks;
            return long.TryParse(mark, out ticks) ? ticks : 0; // an empty (or unreadable) mark asks for everything
        }

        private static DateTime ParseTime(string text, DateTime whenEmpty)
        {
            return text.Length == 0 ? whenEmpty : DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static string Join<T>(IEnumerable<T> items, Func<T, string> render)
        {
            return string.Concat(items.Select(render));
        }

        private static string X(string text)
        {
            return System.Security.SecurityElement.Escape(text ?? "");
        }

        private static string Answer(string name, string inner)
        {
            return "<" + name + " xmlns=\"" + Ns + "\">" + inner + "</" + name + ">";
        }

        private static string Envelope(string inner)
        {
            return "<s:Envelope xmlns:s=\"" + SoapNs + "\"><s:Body>" + inner + "</s:Body></s:Envelope>";
        }

        private static string FaultEnvelope(string marker, string explanation)
        {
            return Envelope("<s:Fault><s:Code><s:Value>s:Sender</s:Value><s:Subcode><s:Value>" + X(marker) +
                            "</s:Value></s:Subcode></s:Code><s:Reason><s:Text xml:lang=\"en\">" + X(marker + ": " + explanation) +
                            "</s:Text></s:Reason></s:Fault>");
        }
    }
}
