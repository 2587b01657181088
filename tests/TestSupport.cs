using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Windows Forms and the working directory are shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Folders
{
    public static string New()
    {
        string path = Path.Combine(Path.GetTempPath(), "tmc-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    public static string Root()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs", "sqlserver.py"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }
}

/// <summary>Starts stubs/sqlserver.py on a free port of its own, with a fresh data folder.</summary>
sealed class SqlServerStub : IDisposable
{
    public readonly int Port;
    readonly string folder = Folders.New();
    readonly Process process;

    public static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public SqlServerStub()
    {
        Port = FreePort();
        string script = Path.Combine(Folders.Root(), "stubs", "sqlserver.py");
        process = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" \"" + Path.Combine(folder, "data") + "\" " + Port) { UseShellExecute = false });
        for (int i = 0; i < 200; i++)
        {
            try { using (new TcpClient("127.0.0.1", Port)) return; }
            catch (SocketException) { Thread.Sleep(50); }
        }
        throw new InvalidOperationException("sqlserver.py did not start");
    }

    SqlConnection Open()
    {
        var conn = new SqlConnection("Data Source=tcp:127.0.0.1," + Port + ";Initial Catalog=malocenka;User ID=dbuser;Password=x;");
        conn.Open();
        return conn;
    }

    /// <summary>Runs a statement with its values as @p0, @p1 ...</summary>
    public void Execute(string sql, params object[] values)
    {
        using (var conn = Open())
        {
            var cmd = new SqlCommand(sql, conn);
            for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
            cmd.ExecuteNonQuery();
        }
    }

    public List<object[]> Rows(string sql)
    {
        var rows = new List<object[]>();
        using (var conn = Open())
        using (var reader = new SqlCommand(sql, conn).ExecuteReader())
        {
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
        }
        return rows;
    }

    public int Count(string table) => (int)Rows("SELECT COUNT(*) FROM " + table)[0][0];

    public void Dispose()
    {
        if (!process.HasExited) process.Kill();
        process.WaitForExit();
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }
}

/// <summary>Runs Form1 shown on a thread of its own, under the Russian culture of its users.</summary>
static class FormRunner
{
    /// <summary>Runs the body on an STA thread of its own under ru-RU, and rethrows what it threw.</summary>
    public static void OnUiThread(Action body)
    {
        Exception failure = null;
        var thread = new Thread(() =>
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
            try { body(); }
            catch (Exception ex) { failure = ex; }
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        thread.Join();
        if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
    }

    public static void Run(Action<TMC.Form1> body) => OnUiThread(() =>
    {
        using (var form = new TMC.Form1())
        {
            form.Show();
            body(form);
        }
    });

    public static T Get<T>(this Form form, string name) where T : Control => (T)form.Controls[name];

    public static void Set(this Form form, string name, string text) => form.Controls[name].Text = text;

    public static void Check(this Form form, string name, bool value) => form.Get<CheckBox>(name).Checked = value;

    /// <summary>
    /// Presses a button. A timer started before the click closes each modal window that opens,
    /// after handing it to onWindow, and the texts of the message boxes are returned.
    /// </summary>
    public static List<string> Press(this Form form, string button, Action<Form> onWindow = null)
    {
        var shown = new List<string>();
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            foreach (Form window in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
            {
                var text = window.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null) shown.Add((string)text.GetValue(window));
                if (onWindow != null) onWindow(window);
                if (!window.IsDisposed) window.Close();
            }
        };
        timer.Start();
        form.Get<Button>(button).PerformClick();
        timer.Stop();
        timer.Dispose();
        return shown;
    }

    /// <summary>Connects the form to the stand-in as the user does.</summary>
    public static void Connect(this Form form, SqlServerStub server)
    {
        form.Set("Server_textBox1", "127.0.0.1");
        form.Set("Port_textBox1", server.Port.ToString());
        Assert.Equal(new[] { "Соединение установлено!" }, form.Press("conn_button1"));
    }

    public const string Header = "TN\tFIO\tNamevidTovM\tCenoM\tKolfM\tEdIzId\tDateVV\tIdgroperM\tNDS";

    /// <summary>Writes a Windows-1251 text file, as the stock files come.</summary>
    public static string TextFile(params string[] lines)
    {
        string path = Path.Combine(Folders.New(), "stock.txt");
        File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n", Encoding.GetEncoding(1251));
        return path;
    }

    /// <summary>A tab-separated stock file with the usual header.</summary>
    public static string StockFile(params string[] rows) => TextFile(new[] { Header }.Concat(rows).ToArray());
}
