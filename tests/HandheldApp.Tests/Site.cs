using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;

/// <summary>
/// A copy of the built site with its own store file, served by the start script on a free
/// loopback port until disposed.
/// </summary>
public sealed class Site : IDisposable
{
    public static readonly string Root = FindRoot();
    private readonly string folder = Path.Combine(Path.GetTempPath(), "handheld-" + Guid.NewGuid().ToString("N"));
    private readonly Process host;
    public readonly string Url;

    /// <param name="editStore">Changes the shipped store before the host starts.</param>
    /// <param name="editConfig">Changes the copy's web.config before the host starts.</param>
    public Site(Action<XDocument> editStore = null, Action<XDocument> editConfig = null)
    {
        string src = Path.Combine(Root, "src");
        Directory.CreateDirectory(Path.Combine(folder, "bin"));
        Directory.CreateDirectory(Path.Combine(folder, "App_Data"));
        foreach (string file in Directory.GetFiles(src).Where(f => !f.EndsWith(".cs") && !f.EndsWith(".csproj")))
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        foreach (string file in Directory.GetFiles(Path.Combine(src, "bin")))
            File.Copy(file, Path.Combine(folder, "bin", Path.GetFileName(file)));
        XDocument store = XDocument.Load(Path.Combine(src, "App_Data", "Retail.xml"));
        editStore?.Invoke(store);
        store.Save(StorePath);
        if (editConfig != null)
        {
            XDocument config = XDocument.Load(Path.Combine(folder, "web.config"));
            editConfig(config);
            config.Save(Path.Combine(folder, "web.config"));
        }

        int port = FreePort();
        Url = "http://127.0.0.1:" + port + "/";
        ProcessStartInfo start = new ProcessStartInfo("bash", "\"" + Path.Combine(Root, "serve.sh") + "\"")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.EnvironmentVariables["PORT"] = port.ToString();
        start.EnvironmentVariables["SITE"] = folder;
        start.EnvironmentVariables["BUILD"] = "0";
        host = Process.Start(start);
        host.BeginOutputReadLine();
        host.BeginErrorReadLine();
        WaitUntilServing();
    }

    public string StorePath { get { return Path.Combine(folder, "App_Data", "Retail.xml"); } }

    /// <summary>The store file's rows of one table, each a column name to its text.</summary>
    public List<Dictionary<string, string>> Rows(string table)
    {
        return XDocument.Load(StorePath).Root.Elements(table)
            .Select(row => row.Elements().ToDictionary(c => c.Name.LocalName, c => c.Value)).ToList();
    }

    /// <summary>The one row of the table that holds each value in its column: column, value, column, value...</summary>
    public Dictionary<string, string> Row(string table, params string[] columnsAndValues)
    {
        return Rows(table).Single(r => Enumerable.Range(0, columnsAndValues.Length / 2)
            .All(i => r.ContainsKey(columnsAndValues[2 * i]) && r[columnsAndValues[2 * i]] == columnsAndValues[2 * i + 1]));
    }

    public Browser Browser()
    {
        return new Browser(Url);
    }

    private void WaitUntilServing()
    {
        using (HttpClient client = new HttpClient())
        {
            for (int i = 0; i < 300; i++)
            {
                if (host.HasExited)
                    throw new InvalidOperationException("The host stopped at start.");
                try
                {
                    // nginx answers 502 until Mono listens behind it.
                    HttpResponseMessage answer = client.GetAsync(Url + "ready.aspx").Result;
                    if (answer.StatusCode != HttpStatusCode.BadGateway)
                        return;
                }
                catch (AggregateException)
                {
                }
                Thread.Sleep(100);
            }
        }
        throw new TimeoutException("The host did not start.");
    }

    private static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static string FindRoot()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "serve.sh")))
            dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        return dir;
    }

    public void Dispose()
    {
        // TERM lets the start script stop nginx and Mono with it.
        if (!host.HasExited)
            Process.Start("kill", "-TERM " + host.Id).WaitForExit();
        host.WaitForExit(20000);
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }
}
