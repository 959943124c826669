// Stand-in of the remote news web service, for tests and local runs (see README.md beside this file).
// Reads the data folder afresh on every call, so files added while the stand-in runs are served.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace NewsWebService
{
    internal class NewsItem
    {
        public string Id;
        public long Ticks;                 // last-write time of the file (UTC ticks): the update mark
        public DateTimeOffset Published;   // the item's pd, for the order of the list
        public List<string> Products;
    }

    internal class Issue
    {
        public string Id, Folder, ProductName, ProductLang, GlobalNumber, YearNumber;
        public long Ticks;                 // last-write time of issue.xml (UTC ticks): the update mark
        public DateTime PubDate;           // local time
        public bool Express;
    }

    internal class DataFolder
    {
        private readonly string root;

        public DataFolder(string root)
        {
            this.root = root;
        }

        private string P(params string[] parts)
        {
            return Path.Combine(new[] { root }.Concat(parts).ToArray());
        }

        /// <summary>The trimmed lines of a text file, without empty lines and # comments; none when it is missing.</summary>
        private static List<string> Lines(string path)
        {
            if (!File.Exists(path))
                return new List<string>();
            return File.ReadAllLines(path, Encoding.UTF8).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToList();
        }

        /// <summary>Lines split at '|' into exactly <paramref name="count"/> trimmed fields (missing ones empty).</summary>
        private static List<string[]> Fields(string path, int count)
        {
            return Lines(path).Select(l =>
            {
                string[] f = l.Split(new[] { '|' }, count);
                return Enumerable.Range(0, count).Select(i => i < f.Length ? f[i].Trim() : "").ToArray();
            }).ToList();
        }

        public static List<string> List(string commaSeparated)
        {
            return commaSeparated.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
        }

        /// <summary>The login as users.txt writes it when the password fits, else null.</summary>
        public string CheckUser(string login, string password)
        {
            foreach (string line in Lines(P("users.txt")))
            {
                int colon = line.IndexOf(':');
                string known = colon > 0 ? line.Substring(0, colon).Trim() : "";
                if (known.Length > 0 && string.Equals(known, login, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(colon + 1) == password ? known : null;
            }

            return null;
        }

        public List<string[]> Products()
        {
            return Fields(P("products.txt"), 2);     // id | name
        }

        public List<string[]> Selections()
        {
            return Fields(P("selections.txt"), 3);   // id | title | product ids
        }

        public List<string> Periodicals()
        {
            return Lines(P("periodicals.txt"));
        }

        // ---- news ----

        private string[] NewsFiles()
        {
            string dir = P("news");
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml") : new string[0];
        }

        public List<NewsItem> NewsItems()
        {
            var items = new List<NewsItem>();
            foreach (string file in NewsFiles())
            {
                try
                {
                    XmlElement mbn = Load(file, false).DocumentElement;
                    XmlElement p = mbn["p"], pd = mbn["pd"];
                    DateTimeOffset published;
                    DateTimeOffset.TryParse(pd == null ? "" : pd.InnerText.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out published);
                    items.Add(new NewsItem
                    {
                        Id = Path.GetFileNameWithoutExtension(file),
                        Ticks = File.GetLastWriteTimeUtc(file).Ticks,
                        Published = published,
                        Products = p == null ? new List<string>() : p.ChildNodes.OfType<XmlElement>().Select(e => e.InnerText.Trim()).ToList()
                    });
                }
                catch (Exception e)
                {
                    Console.WriteLine("skipped " + file + ": " + e.Message);
                }
            }

            return items;
        }

        /// <summary>The stored mbn element of an item, as written in its file, or null.</summary>
        public string NewsElement(string id)
        {
            string file = NewsFiles().FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == id);
            return file == null ? null : Load(file, true).DocumentElement.OuterXml;
        }

        // ---- periodical issues ----

        public List<Issue> Issues()
        {
            var issues = new List<Issue>();
            string dir = P("issues");
            if (!Directory.Exists(dir))
                return issues;
            foreach (string folder in Directory.GetDirectories(dir))
            {
                string file = Path.Combine(folder, "issue.xml");
                if (!File.Exists(file))
                    continue;
                try
                {
                    XmlElement e = Load(file, false).DocumentElement;
                    Func<string, string> v = name => e[name] == null ? "" : e[name].InnerText.Trim();
                    issues.Add(new Issue
                    {
                        Id = Path.GetFileName(folder),
                        Folder = folder,
                        Ticks = File.GetLastWriteTimeUtc(file).Ticks,
                        ProductName = v("productname"),
                        ProductLang = v("productlang"),
                        GlobalNumber = v("globalnumber"),
                        YearNumber = v("yearnumber"),
                        PubDate = v("pubdate").Length == 0 ? File.GetLastWriteTime(file) : DateTime.Parse(v("pubdate"), CultureInfo.InvariantCulture),
                        Express = string.Equals(v("express"), "true", StringComparison.OrdinalIgnoreCase)
                    });
                }
                catch (Exception ex)
                {
                    Console.WriteLine("skipped " + file + ": " + ex.Message);
                }
            }

            return issues;
        }

        /// <summary>The bytes of the issue's file named KEY.anything (KEY = Format or Format-Subformat), or null.</summary>
        public byte[] IssueFormat(Issue issue, string key)
        {
            string file = Directory.GetFiles(issue.Folder).FirstOrDefault(f =>
                Path.GetFileName(f) != "issue.xml" && string.Equals(Path.GetFileNameWithoutExtension(f), key, StringComparison.OrdinalIgnoreCase));
            return file == null ? null : File.ReadAllBytes(file);
        }

        // ---- settings ----

        public string StoreSettings(string login, string text)
        {
            string name = new string(login.Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == '\\' ? '_' : c).ToArray());
            Directory.CreateDirectory(P("settings"));
            File.WriteAllText(P("settings", name + ".xml"), text, new UTF8Encoding(false));
            return "settings/" + name + ".xml";
        }

        // ---- updates and plug-ins ----

        public string UpdateVersion()
        {
            string version = Lines(P("update", "version.txt")).FirstOrDefault();
            return string.IsNullOrEmpty(version) ? "0.0.0.0" : version;
        }

        /// <summary>Every file under update/files: { folder with backslashes and a trailing one (or ""), name, full path }.</summary>
        public List<string[]> UpdateFiles()
        {
            string dir = P("update", "files");
            if (!Directory.Exists(dir))
                return new List<string[]>();
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).Select(f =>
            {
                string folder = (Path.GetDirectoryName(f.Substring(dir.Length + 1)) ?? "").Replace('/', '\\');
                return new[] { folder.Length == 0 ? "" : folder + "\\", Path.GetFileName(f), f };
            }).ToList();
        }

        public byte[] UpdateFile(string path)
        {
            string[] file = UpdateFiles().FirstOrDefault(f => string.Equals(f[0] + f[1], path, StringComparison.OrdinalIgnoreCase));
            if (file == null)
                throw new Fault("FileNotFound", "the update has no file " + path);
            return File.ReadAllBytes(file[2]);
        }

        /// <summary>plugins/plugins.txt: { file, key, parent key, name, "true"|"false" }.</summary>
        public List<string[]> Plugins()
        {
            List<string[]> plugins = Fields(P("plugins", "plugins.txt"), 5);
            foreach (string[] p in plugins)
                p[4] = string.Equals(p[4], "true", StringComparison.OrdinalIgnoreCase) ? "true" : "false";
            return plugins;
        }

        public byte[] PluginFile(string file)
        {
            string[] plugin = Plugins().FirstOrDefault(p => string.Equals(p[0], file, StringComparison.OrdinalIgnoreCase));
            if (plugin == null || !File.Exists(P("plugins", plugin[0])))
                throw new Fault("FileNotFound", "there is no plug-in file " + file);
            return File.ReadAllBytes(P("plugins", plugin[0]));
        }

        private static XmlDocument Load(string file, bool preserveWhitespace)
        {
            var doc = new XmlDocument { XmlResolver = null, PreserveWhitespace = preserveWhitespace };
            doc.Load(file);
            return doc;
        }
    }
}
