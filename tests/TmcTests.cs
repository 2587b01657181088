/*
 * Drives the TMC main window end to end. Each test shows Form1 on its own STA thread under ru-RU,
 * types into controls found by name and presses buttons. It then checks the message box texts, the
 * two rich text box logs and, where a database is used, the rows left in a SqlServerStub. Imports
 * follow the user's order: connect, read the stock file, run prepare_bksa, then an import button;
 * ReadAndPrepare wraps the first three steps. Tests that use a database start their own server, so
 * the counts they check start from that server's seed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class TmcTests
{
    /// <summary>
    /// Formatted like the date box's default and computed once, when the class loads.
    /// </summary>
    static readonly string Today = DateTime.Now.ToString("dd.MM.yyyy");

    /// <summary>Two people, two products (one priced in kopecks) and two accounts.</summary>
    static readonly string[] Stock =
    {
        "125\tИванов И.И.\tБолт\t10\t3\tшт\t01.02.2020\t10,99\t20",
        "125\tИванов И.И.\tГайка\t12,5\t0,5\tкг\t\t10,99\t20",
        "126\tПетров П.П.\tБолт\t10\t2\tшт\t01.02.2020\t41,01\t20",
    };

    static string Log(Form form, string name) => form.Get<RichTextBox>(name).Text;

    static SqlServerStub Server()
    {
        var server = new SqlServerStub();
        // Seeds the units that let imports turn шт and кг into codes, as the SprTovar check in the
        // full import shows.
        server.Execute("INSERT INTO maindatabase..SprEdiz(EdizId, Ediz) VALUES(@p0, @p1)", 796, "шт");
        server.Execute("INSERT INTO maindatabase..SprEdiz(EdizId, Ediz) VALUES(@p0, @p1)", 166, "кг");
        return server;
    }

    /// <summary>conn, ЧИТАТЬ ФАЙЛ and prepare_bksa, as the user does before an import.</summary>
    static void ReadAndPrepare(Form form, SqlServerStub server, string file)
    {
        form.Connect(server);
        form.Set("Parse_file_textBox1", file);
        // Reading and preparing must raise no message box; any box would make Assert.Empty fail.
        Assert.Empty(form.Press("Parse_file_button2"));
        // button1 runs prepare_bksa.
        Assert.Empty(form.Press("button1"));
    }

    [Fact]
    public void T1_StartOpensTheWindowWithDefaultsAndToday()
    {
        string[] shown = null;
        FormRunner.OnUiThread(() =>
        {
            // The real entry point blocks this thread in Application.Run. A timer on the same
            // message loop therefore inspects the window after 200 ms and closes it, which lets
            // Run return.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // Stopping first keeps the tick from running again while the form closes.
                timer.Stop();
                // Single also proves the entry point opened exactly one window.
                var form = (TMC.Form1)Application.OpenForms.Cast<Form>().Single();
                shown = new[] { form.Visible.ToString(), form.Text }.Concat(new[] { "Server_textBox1", "Port_textBox1", "User_textBox1", "Database_textBox1", "Date_textBox1" }.Select(n => form.Controls[n].Text)).ToArray();
                form.Close();
            };
            timer.Start();
            typeof(TMC.Form1).Assembly.EntryPoint.Invoke(null, null);
        });
        // Visibility, title and the default connection texts, with the date box holding today.
        Assert.Equal(new[] { "True", "TMC", "192.168.66.15", "1433", "dbuser", "malocenka", Today }, shown);
    }

    [Fact]
    public void T2_ConnectReportsSuccessOrTheError()
    {
        using (var server = new SqlServerStub())
            FormRunner.Run(form =>
            {
                form.Connect(server);
                // A database the server does not have keeps the connection shut, and the message
                // box carries the server's own error text.
                form.Set("Database_textBox1", "nodb");
                Assert.Contains("Cannot open database \"nodb\"", Assert.Single(form.Press("conn_button1")));
                form.Set("Database_textBox1", "malocenka");
                // A port that was free a moment ago has no listener, so the attempt fails with a
                // SqlException named in the message.
                form.Set("Port_textBox1", SqlServerStub.FreePort().ToString());
                Assert.Contains("SqlException", Assert.Single(form.Press("conn_button1")));
            });
    }

    [Fact]
    public void T3_ChooseFilePutsThePathInTheBox()
    {
        string file = FormRunner.StockFile(Stock);
        FormRunner.Run(form =>
        {
            // Parse_file_button1 opens a file dialog. Press hands it to this callback, which types
            // the path into the editable combo box and clicks Open; no message box is expected.
            var messages = form.Press("Parse_file_button1", dialog =>
            {
                var name = dialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                name.Text = file;
                dialog.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
            });
            Assert.Empty(messages);
            Assert.Equal(file, form.Controls["Parse_file_textBox1"].Text);
        });
    }

    [Fact]
    public void T4_ReadFileListsRowsOrTheBadLine()
    {
        FormRunner.Run(form =>
        {
            // With Show_RE checked, reading lists every row in the file log, numbered from 0.
            form.Check("Show_RE_checkBox1", true);
            form.Set("Parse_file_textBox1", FormRunner.StockFile(Stock));
            Assert.Empty(form.Press("Parse_file_button2"));
            string log = Log(form, "Parse_file_richTextBox1");
            Assert.Contains("----Row No: 0----", log);
            Assert.Contains("----Row No: 2----", log);
            Assert.Contains("FIO: Петров П.П.", log);
            // Under ru-RU the price keeps its decimal comma in the log.
            Assert.Contains("CenoM: 12,5", log);

            // An extra tenth field on the second data row breaks the read.
            form.Set("Parse_file_textBox1", FormRunner.StockFile(Stock[0], Stock[1] + "\tлишнее"));
            var messages = form.Press("Parse_file_button2");
            // Two boxes follow: the exception text first, then one naming the line.
            Assert.Equal(2, messages.Count);
            Assert.Contains("ArgumentException", messages[0]);
            Assert.Equal("СТРОКА: 2", messages[1]);
        });
    }

    [Fact]
    public void T5_RefreshLogNeedsAFile()
    {
        FormRunner.Run(form =>
        {
            // Before any file has been read, refresh raises a message naming
            // NullReferenceException.
            Assert.Contains("NullReferenceException", Assert.Single(form.Press("Refresh_log_button1")));
            form.Set("Parse_file_textBox1", FormRunner.StockFile(Stock));
            Assert.Empty(form.Press("Parse_file_button2"));
            // With Show_RE unchecked, reading leaves the log empty until refresh fills it from the
            // rows read.
            Assert.Equal("", Log(form, "Parse_file_richTextBox1"));
            Assert.Empty(form.Press("Refresh_log_button1"));
            Assert.Contains("----Row No: 2----", Log(form, "Parse_file_richTextBox1"));
            Assert.Contains("NamevidTovM: Гайка", Log(form, "Parse_file_richTextBox1"));
        });
    }

    [Fact]
    public void T6_PrepareNormalisesTheTable()
    {
        FormRunner.Run(form =>
        {
            // No server is connected, so prepare_bksa works only on the rows read. Row one has a
            // code of 0, a product, a unit and an account; row two lacks a product and an account
            // and uses a unit outside the known ones.
            form.Set("Parse_file_textBox1", FormRunner.StockFile("0\t\tБолт\t\t\tшт\t\t10,99\t", "7\tСидоров\t\t1\t1\tведро\t01.02.2020\t\t18"));
            Assert.Empty(form.Press("Parse_file_button2"));
            Assert.Empty(form.Press("button1"));
            // The unit prepare could not map is reported in the file log.
            Assert.Contains("EI: ведро", Log(form, "Parse_file_richTextBox1"));
            Assert.Equal("prepare_bksa -> OK!\n", Log(form, "Test_data_richTextBox1").Replace("\r", ""));
            Assert.Empty(form.Press("Refresh_log_button1"));
            string log = Log(form, "Parse_file_richTextBox1");
            // Each text only has to appear somewhere in the log. Empty names become ПУСТО and
            // empty numbers 0, шт becomes 796 even without a database, the account switches to a
            // decimal point, and the unmapped unit stays as text.
            foreach (string field in new[] { "TN: 56164", "FIO: ПУСТО", "CenoM: 0", "KolfM: 0", "EdIzId: 796", "DateVV: 06.08.1996", "IdgroperM: 10.99", "NDS: 0", "NamevidTovM: ПУСТО", "EdIzId: ведро", "NDS: 18" })
                Assert.Contains(field, log);
            // Exactly two lines carry that account, so the second row, which had none, ends up
            // with the same value as the first.
            Assert.Equal(2, log.Replace("\r", "").Split('\n').Count(l => l == "IdgroperM: 10.99"));
        });
    }

    [Fact]
    public void T7_GoImportsEverything()
    {
        using (var server = Server())
            FormRunner.Run(form =>
            {
                ReadAndPrepare(form, server, FormRunner.StockFile(Stock));
                // Test_data_button1 runs the three import steps in order and logs each one.
                Assert.Empty(form.Press("Test_data_button1"));
                Assert.Equal("Add_MOL -> OK!\nAdd_products -> OK!\nAdd_docStr -> OK!\n", Log(form, "Test_data_richTextBox1").Replace("\r", ""));
                // People are stored one per code.
                Assert.Equal(new[] { "125 Иванов И.И.", "126 Петров П.П." }, server.Rows("SELECT KodSklM, FIO FROM malocenka..SprMolM ORDER BY KodSklM").Select(r => r[0] + " " + r[1]));
                // The bolt appears in two rows but becomes one product. Unit names resolve through
                // the seeded SprEdiz codes, and the price is read back as a double.
                Assert.Equal(new[] { "Болт 10 796", "Гайка 12.5 166" }, server.Rows("SELECT NameT, Ceno, EdIzId FROM malocenka..SprTovar ORDER BY NameT").Select(r => r[0] + " " + ((double)r[1]).ToString(CultureInfo.InvariantCulture) + " " + r[2]));
                // Each account gets its own operation group.
                Assert.Equal(new[] { "ВВОД ОСТАТКОВ 10.99", "ВВОД ОСТАТКОВ 41.1" }, server.Rows("SELECT NameGrOper FROM malocenka..tbGrOper ORDER BY NameGrOper").Select(r => r[0]));
                // One document per person and account; ItogoM sums ROUND(CenoM*KolfM, 3): 30 + 6.25 and 20.
                Assert.Equal(new[] { "125 1099 36.25", "126 4101 20" }, server.Rows("SELECT KodSklM, IdschetsubshetDtM, ItogoM FROM malocenka..DocMaloc ORDER BY KodSklM").Select(r => r[0] + " " + r[1] + " " + ((double)r[2]).ToString(CultureInfo.InvariantCulture)));
                // One document line per stock row, keeping the unit names as text.
                Assert.Equal(new[] { "Болт шт", "Болт шт", "Гайка кг" }, server.Rows("SELECT NamevidTovM, Edizmer FROM malocenka..StringMaloc ORDER BY NamevidTovM").Select(r => r[0] + " " + r[1]));

                // A second run adds no people, products or documents, but the three document lines
                // are added again, giving six.
                Assert.Empty(form.Press("Test_data_button1"));
                Assert.Equal(2, server.Count("malocenka..SprMolM"));
                Assert.Equal(2, server.Count("malocenka..SprTovar"));
                Assert.Equal(2, server.Count("malocenka..DocMaloc"));
                Assert.Equal(6, server.Count("malocenka..StringMaloc"));
            });
    }

    [Fact]
    public void T7_KodSklmPlus6666ShiftsPeopleAndDocuments()
    {
        using (var server = Server())
            FormRunner.Run(form =>
            {
                // With the box checked, codes 125 and 126 come out as 6791 and 6792, 6666 higher,
                // in both the people table and the document table.
                form.Check("KodsklmPlusCheckBox", true);
                ReadAndPrepare(form, server, FormRunner.StockFile(Stock));
                Assert.Empty(form.Press("Test_data_button1"));
                Assert.Equal(new object[] { 6791, 6792 }, server.Rows("SELECT KodSklM FROM malocenka..SprMolM ORDER BY KodSklM").Select(r => r[0]));
                Assert.Equal(new object[] { 6791, 6792 }, server.Rows("SELECT KodSklM FROM malocenka..DocMaloc ORDER BY KodSklM").Select(r => r[0]));
            });
    }

    [Fact]
    public void T7_OneAccountImportsOnlyItsRows()
    {
        using (var server = Server())
            FormRunner.Run(form =>
            {
                // Only rows whose account matches this box are imported. The box takes a decimal
                // point while the file writes 41,01; just the third stock row matches, giving code
                // 126 a single line.
                form.Set("textBoxOneDt", "41.01");
                ReadAndPrepare(form, server, FormRunner.StockFile(Stock));
                Assert.Empty(form.Press("Test_data_button1"));
                Assert.Equal(new object[] { 126 }, server.Rows("SELECT KodSklM FROM malocenka..DocMaloc").Select(r => r[0]));
                Assert.Equal(1, server.Count("malocenka..StringMaloc"));
            });
    }

    [Fact]
    public void T7_CheckPersonByCodeAndName()
    {
        // Both rows share code 125 but differ in name.
        string[] twoNames = { Stock[0], "125\tИванова И.И.\tБолт\t10\t1\tшт\t01.02.2020\t10,99\t20" };
        // Each case gets its own server and form, so the count it checks starts from zero.
        foreach (bool codeOnly in new[] { false, true })
            using (var server = Server())
                FormRunner.Run(form =>
                {
                    form.Check("Ignore_FIO_checkBox1", codeOnly);
                    ReadAndPrepare(form, server, FormRunner.StockFile(twoNames));
                    Assert.Empty(form.Press("btn_GO_MOL"));
                    // When names are checked too, both rows stay separate people; with Ignore_FIO
                    // the code alone decides and one remains.
                    Assert.Equal(codeOnly ? 1 : 2, server.Count("malocenka..SprMolM"));
                });
    }

    [Fact]
    public void T7_AnalyticsAccountComesFromItsColumn()
    {
        using (var server = Server())
            FormRunner.Run(form =>
            {
                form.Check("anal_cbx", true);
                // anal_cbx takes the document account from an extra IdschetsubshetDtM column, so
                // the header is built by hand. Here 555 replaces the 1099 derived from 10,99.
                ReadAndPrepare(form, server, FormRunner.TextFile(FormRunner.Header + "\tIdschetsubshetDtM", Stock[0] + "\t555"));
                Assert.Empty(form.Press("Test_data_button1"));
                Assert.Equal(new object[] { 555 }, server.Rows("SELECT IdschetsubshetDtM FROM malocenka..DocMaloc").Select(r => r[0]));
            });
    }

    [Fact]
    public void T8_T9_GoMolAndGoProductsFillOnlyTheirTable()
    {
        using (var server = Server())
            FormRunner.Run(form =>
            {
                ReadAndPrepare(form, server, FormRunner.StockFile(Stock));
                // btn_GO_MOL adds people only.
                Assert.Empty(form.Press("btn_GO_MOL"));
                Assert.Equal(new[] { 2, 0, 0 }, new[] { "SprMolM", "SprTovar", "DocMaloc" }.Select(t => server.Count("malocenka.." + t)));
                // btn_GO_PRODUCTS adds products but, unlike the full run, no operation groups or
                // documents.
                Assert.Empty(form.Press("btn_GO_PRODUCTS"));
                Assert.Equal(new[] { 2, 2, 0, 0 }, new[] { "SprMolM", "SprTovar", "DocMaloc", "tbGrOper" }.Select(t => server.Count("malocenka.." + t)));
                // Once the prepare line is removed, exactly the two step lines remain, in order.
                Assert.Equal("Add_MOL -> OK!\nAdd_products -> OK!\n", Log(form, "Test_data_richTextBox1").Replace("\r", "").Replace("prepare_bksa -> OK!\n", ""));
            });
    }

    [Fact]
    public void T10_ListsUnits()
    {
        using (var server = Server())
            FormRunner.Run(form =>
            {
                form.Connect(server);
                // Units are listed as code, six spaces and name, in the order they were seeded.
                Assert.Empty(form.Press("Get_EdIzId_button1"));
                Assert.Equal("796      шт\n166      кг\n", Log(form, "Parse_file_richTextBox1").Replace("\r", ""));
            });
    }

    [Fact]
    public void T11_ListsAnalyticsOfAnAccount()
    {
        using (var server = Server())
        {
            // Account 7 has codes 10 and 99. Two analytics belong to it and a third belongs to
            // account 8, which must not be listed.
            server.Execute("INSERT INTO maindatabase..tbSprSchet(idSchetSubSchet, kodSchet, kodSubSchet) VALUES(@p0, @p1, @p2)", 7, 10, 99);
            server.Execute("INSERT INTO maindatabase..tbSprAPrizSchet(id1, nameAPrizSchet, idSchetSubSchet) VALUES(@p0, @p1, @p2)", 1, "Склад", 7);
            server.Execute("INSERT INTO maindatabase..tbSprAPrizSchet(id1, nameAPrizSchet, idSchetSubSchet) VALUES(@p0, @p1, @p2)", 2, "Цех", 7);
            server.Execute("INSERT INTO maindatabase..tbSprAPrizSchet(id1, nameAPrizSchet, idSchetSubSchet) VALUES(@p0, @p1, @p2)", 3, "Чужая", 8);
            FormRunner.Run(form =>
            {
                form.Connect(server);
                form.Set("kodSchet_textBox1", "10");
                form.Set("kodSubSchet_textBox1", "99");
                Assert.Empty(form.Press("Get_id1_button1"));
                Assert.Equal("1      Склад\n2      Цех\n", Log(form, "Parse_file_richTextBox1").Replace("\r", ""));
                // No account has code 41, and the empty log shows that the previous listing is
                // cleared.
                form.Set("kodSchet_textBox1", "41");
                Assert.Empty(form.Press("Get_id1_button1"));
                Assert.Equal("", Log(form, "Parse_file_richTextBox1"));
            });
        }
    }

    [Fact]
    public void T12_ClearEmptiesTheImportTables()
    {
        using (var server = Server())
            FormRunner.Run(form =>
            {
                ReadAndPrepare(form, server, FormRunner.StockFile(Stock));
                Assert.Empty(form.Press("Test_data_button1"));
                // Clearing reports Удалено! and empties the five import tables, while the unit
                // table in maindatabase keeps its rows.
                Assert.Equal(new[] { "Удалено!" }, form.Press("delete_button1"));
                Assert.All(new[] { "tbGrOper", "SprMolM", "SprTovar", "DocMaloc", "StringMaloc" }, t => Assert.Equal(0, server.Count("malocenka.." + t)));
                Assert.Equal(2, server.Count("maindatabase..SprEdiz"));
            });
    }
}
