/*
 * Stand-in for the game's stage server (its own program in stubs/StageServer; tests start it in
 * their process): a small HTTP server on a loopback port that answers the stage endpoints the
 * game's code calls, from the stage files in a folder (Stage.xml and Map_<chapter>_<stage>.xml),
 * in the formats their callers parse. Fields come from the form body or the query string.
 *   temp/getStage.php        stage_idx, stage_idx_sub -> that stage's map XML
 *   temp/getStageWeb.php     chapter, stage           -> the same
 *   temp/getStageCPR.php     chapter, stage           -> the stage's cpr, a number
 *   temp/getStageMission.php stage_idx, stage_idx_sub -> its missions, "type,value/type,value/..."
 *   temp/getStageInfo.php    chapter                  -> a Stage.xml of the stages of chapters up to it
 *   list.php                                          -> "idx|concept|title|date" for each map file
 *                                                        (idx counts them in chapter, stage order), joined by "<>"
 *   loadxml.php              idx                      -> the map XML of that record
 * A stage that has no file answers 404, a missing field 400.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;

public sealed class StageServer : IDisposable
{
    readonly HttpListener m_Listener = new HttpListener();
    readonly string m_Folder;

    /// <summary>The address it answers on, e.g. 127.0.0.1:5080 (the value for GAME_SERVER).</summary>
    public string Address { get; private set; }

    public StageServer(string stageFolder, int port)
    {
        m_Folder = stageFolder;
        Address = "127.0.0.1:" + port;
        m_Listener.Prefixes.Add("http://" + Address + "/");
        m_Listener.Start();
        Task.Run(Serve);
    }

    public void Dispose() { m_Listener.Close(); }

    async Task Serve()
    {
        while (m_Listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await m_Listener.GetContextAsync(); }
            catch (Exception) { return; }
            int status = 200;
            string body;
            try
            {
                string form = "";
                using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) form = r.ReadToEnd();
                body = Answer(ctx.Request.Url.AbsolutePath.Trim('/'), Fields(ctx.Request.Url.Query.TrimStart('?') + "&" + form));
            }
            catch (FileNotFoundException e) { status = 404; body = e.Message; }
            catch (KeyNotFoundException e) { status = 400; body = e.Message; }
            catch (Exception e) { status = 500; body = e.Message; }
            var bytes = new UTF8Encoding(false).GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = body.StartsWith("<") ? "text/xml; charset=utf-8" : "text/plain; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            try { ctx.Response.OutputStream.Write(bytes, 0, bytes.Length); ctx.Response.Close(); }
            catch (Exception) { }
        }
    }

    static Dictionary<string, string> Fields(string encoded)
    {
        var fields = new Dictionary<string, string>();
        foreach (var pair in encoded.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = eq < 0 ? pair : pair.Substring(0, eq), value = eq < 0 ? "" : pair.Substring(eq + 1);
            fields[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
        }
        return fields;
    }

    string Answer(string path, Dictionary<string, string> f)
    {
        switch (path)
        {
            case "temp/getStage.php": return Map(Int(f, "stage_idx"), Int(f, "stage_idx_sub"));
            case "temp/getStageWeb.php": return Map(Int(f, "chapter"), Int(f, "stage"));
            case "temp/getStageCPR.php": return Stage(Int(f, "chapter"), Int(f, "stage")).Attributes["cpr"].Value;
            case "temp/getStageMission.php":
                return string.Join("/", Stage(Int(f, "stage_idx"), Int(f, "stage_idx_sub")).ChildNodes.OfType<XmlElement>()
                    .Select(m => m.GetAttribute("text") + "," + m.GetAttribute("value")));
            case "temp/getStageInfo.php":
            {
                // The tool saves this as the game's whole Stage.xml, so it holds every chapter up to the one asked.
                var doc = Stages();
                int chapter = Int(f, "chapter");
                foreach (var s in doc.DocumentElement.ChildNodes.OfType<XmlElement>().ToList())
                    if (int.Parse(s.GetAttribute("chapter"), CultureInfo.InvariantCulture) > chapter) doc.DocumentElement.RemoveChild(s);
                return doc.OuterXml;
            }
            case "list.php":
                return string.Join("<>", MapFiles().Select((m, i) => i + "|" + Concept(m) + "|" + Path.GetFileNameWithoutExtension(m)
                    + "|" + File.GetLastWriteTime(m).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
            case "loadxml.php":
            {
                int idx = Int(f, "idx");
                var maps = MapFiles();
                if (idx < 0 || idx >= maps.Count) throw new FileNotFoundException("no map " + idx);
                return File.ReadAllText(maps[idx]);
            }
        }
        throw new FileNotFoundException("no such page: " + path);
    }

    static int Int(Dictionary<string, string> f, string name)
    {
        string v;
        if (!f.TryGetValue(name, out v)) throw new KeyNotFoundException("missing field " + name);
        return int.Parse(v, CultureInfo.InvariantCulture);
    }

    string Map(int chapter, int stage)
    {
        var file = Path.Combine(m_Folder, "Map_" + chapter + "_" + stage + ".xml");
        if (!File.Exists(file)) throw new FileNotFoundException("no stage " + chapter + "-" + stage);
        return File.ReadAllText(file);
    }

    XmlDocument Stages()
    {
        var doc = new XmlDocument();
        doc.LoadXml(File.ReadAllText(Path.Combine(m_Folder, "Stage.xml")));
        return doc;
    }

    XmlElement Stage(int chapter, int stage)
    {
        var s = Stages().DocumentElement.ChildNodes.OfType<XmlElement>().FirstOrDefault(e =>
            e.GetAttribute("chapter") == chapter.ToString(CultureInfo.InvariantCulture) && e.GetAttribute("stage") == stage.ToString(CultureInfo.InvariantCulture));
        if (s == null) throw new FileNotFoundException("no stage " + chapter + "-" + stage);
        return s;
    }

    List<string> MapFiles()
    {
        var re = new Regex(@"^Map_(\d+)_(\d+)\.xml$");
        return Directory.GetFiles(m_Folder).Select(p => new { p, m = re.Match(Path.GetFileName(p)) }).Where(x => x.m.Success)
            .OrderBy(x => int.Parse(x.m.Groups[1].Value)).ThenBy(x => int.Parse(x.m.Groups[2].Value)).Select(x => x.p).ToList();
    }

    static string Concept(string mapFile)
    {
        var doc = new XmlDocument();
        doc.LoadXml(File.ReadAllText(mapFile));
        var c = doc.DocumentElement.GetAttribute("concept");
        return c == "" ? "0" : c;
    }
}
