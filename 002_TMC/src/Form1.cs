/*
 * Reads a tab-separated text file in code page 1251 into a DataTable, can rewrite its cells into
 * the forms the database columns need, and then writes the rows into the SprMolM, SprTovar,
 * tbGrOper, DocMaloc and StringMaloc tables of the catalog named on the form. Each database button
 * handler opens the one shared SqlConnection, runs its commands and closes it again, and the small
 * query helpers near the end run on it only while Add_docStr holds it open. The table and the
 * entry date are set only by the read-file button, so that step has to run before normalization,
 * any insert step or the log refresh. Document lines look up their product id in SprTovar, so
 * products must be inserted before documents; the GO button runs the three insert steps in that
 * order. The remaining buttons list lookup data from maindatabase or empty the five target tables.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace TMC
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// One connection object serves every database operation on the form. Each handler opens it
        /// and closes it on both the success and the failure path, and the helper queries further
        /// down use it only while Add_docStr has it open. Opening it while it is already open, or
        /// assigning ConnectionString while it is open, would throw, so every new handler has to
        /// keep this open-then-close pattern.
        /// </summary>
        SqlConnection conn = new SqlConnection();
        /// <summary>
        /// Rows of the chosen file, one string column per header field. It stays null until the
        /// read-file button gets past its date parse. The log refresh, the normalization step and
        /// all three insert steps read this same table, and normalization rewrites its cells in
        /// place, so the insert steps see whatever normalization left.
        /// </summary>
        DataTable dataTable;
        /// <summary>
        /// Entry date taken from Date_textBox1 when the file is read, and written into
        /// SprMolM.MesInv and into the DocMaloc and StringMaloc date columns. Until a file has been
        /// read it holds DateTime's default value, which is what the insert steps would then write.
        /// </summary>
        DateTime myDateTime;
        /// <summary>
        /// Database name from the form as a bracket-delimited identifier, with every "]" doubled so
        /// that a bracket inside the name stays part of it: "malo]c" becomes "[malo]]c]". Callers
        /// append "..Table", which names the table in that database under the default schema.
        /// </summary>
        private string Db => "[" + Database_textBox1.Text.Replace("]", "]]") + "]";
        public Form1()
        {
            // The designer sets the default server, port, database, user and date-box contents
            // before the connection string below is built from them.
            InitializeComponent();
            // Built from the designer defaults at startup. The button rebuilds it from whatever is
            // typed at that moment. "host,port" is the SQL Server form for an explicit port, and
            // "tcp:" selects TCP/IP.
            conn.ConnectionString = "Data Source=tcp:" + Server_textBox1.Text + "," + Port_textBox1.Text + ";Initial Catalog=" + Database_textBox1.Text + ";User ID =" + User_textBox1.Text + ";Password=" + Password_textBox1.Text + ";";
            // Fills the entry date with today in day.month.year form; the read-file step converts
            // this box back with Convert.ToDateTime using the current culture.
            Date_textBox1.Text = DateTime.Now.ToString("dd.MM.yyyy");
        }
        /// <summary>
        /// Rebuilds the connection string from the five boxes and opens and closes the connection
        /// once, to report whether the settings work. The string set here stays for all later
        /// operations, so edits made in the boxes take effect only after this button is pressed.
        /// </summary>
        private void Conn_button1_Click(object sender, EventArgs e)
        {
            try
            {
                // "tcp:" selects the TCP/IP protocol and "host,port" is the SQL Server form for an
                // explicit port. ConnectionString may be assigned only while the connection is
                // closed, which every path in this form leaves it.
                conn.ConnectionString = "Data Source=tcp:" + Server_textBox1.Text + "," + Port_textBox1.Text + ";Initial Catalog=" + Database_textBox1.Text + ";User ID =" + User_textBox1.Text + ";Password=" + Password_textBox1.Text + ";";
                // Open is the actual test; a wrong host, port, login or database name throws here
                // and lands in the catch.
                conn.Open();
                MessageBox.Show("Соединение установлено!");
                // Closed straight away, because every other handler calls Open itself and would
                // throw on an open connection.
                conn.Close();
            }
            catch (Exception ex)
            {
                // SqlConnection.Close does nothing on a connection that is not open, so this also
                // covers the case where Open failed; the whole exception text, stack included,
                // goes into the message box.
                conn.Close();
                MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Lets the user pick a file and puts its full path into the read-only box; nothing is read
        /// from the file at this point.
        /// </summary>
        private void Parse_file_button1_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog is disposed by the using block once the choice is made.
                using (OpenFileDialog ofd = new OpenFileDialog())
                {
                    ofd.Filter = "*.txt | *.txt";
                    // Only a confirmed choice changes the path. After a cancel the box keeps its
                    // previous value, so the read button would read the earlier file again.
                    if (ofd.ShowDialog() == DialogResult.OK) Parse_file_textBox1.Text = ofd.FileName;
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.ToString()); }
        }
        /// <summary>
        /// Reads the chosen file into a new table: the first line gives the column names, each
        /// further line becomes one row of strings. Column names are kept exactly as written in the
        /// header, and later steps find columns only by exact names such as TN, FIO, CenoM or
        /// IdgroperM, so a header spelled differently is silently ignored by them.
        /// </summary>
        private void Parse_file_button2_Click(object sender, EventArgs e)
        {
            int err_i = 1;
            StreamReader sr = null;
            try
            {
                // Converted first, using the current culture. If this throws, nothing else runs
                // and the table from the previous read stays loaded.
                myDateTime = Convert.ToDateTime(Date_textBox1.Text);
                // The old table is replaced before the file is opened, so any failure from here on
                // leaves a new, partial table (the header columns plus the rows read before the
                // error), which the other buttons will then use.
                dataTable = new DataTable();
                // Bytes are decoded as code page 1251 (Windows Cyrillic); a file saved in another
                // encoding gives wrong Cyrillic text but no error.
                sr = new StreamReader(Parse_file_textBox1.Text, Encoding.GetEncoding(1251));
                char[] ch = new char[] { '\t' };//Символ разделитель для Split
                // The header is split on tabs only. An empty file makes ReadLine return null and
                // Split throw, and two equal header names make Columns.Add throw; both reach the
                // catch with the counter still at 1.
                string[] sArray = sr.ReadLine().Split(ch);
                foreach (string s in sArray)
                {
                    // Every column is created with the default type, string, so all later code
                    // reads cells as text and converts them itself.
                    dataTable.Columns.Add(s);
                }
                // Peek returns -1 at the end of the stream, which ends the loop. A blank line in
                // the middle still becomes a row whose first cell is empty.
                while (sr.Peek() > 0)
                {
                    // NewRow creates the row with this table's columns but does not add it;
                    // Rows.Add below attaches it.
                    DataRow temp_row = dataTable.NewRow();
                    // Double and single quotes are stripped everywhere before the split, so no
                    // value can contain them. A line with fewer fields than columns leaves the
                    // remaining cells as DBNull, whose ToString gives ""; a line with more fields
                    // than columns makes this ItemArray assignment throw.
                    temp_row.ItemArray = sr.ReadLine().Replace("\"", "").Replace("'", "").Split(ch);
                    dataTable.Rows.Add(temp_row);
                    // Advanced only after the row has been added, so the counter reflects
                    // completed lines.
                    err_i = err_i + 1;
                }
                // Emptied on every read, even with the checkbox off, so output of an earlier file
                // never stays next to a new table.
                Parse_file_richTextBox1.Clear();
                // The dump is optional; the refresh button produces the same layout on demand.
                if (Show_RE_checkBox1.Checked)
                {
                    // Rows appear in file order; IndexOf gives each row's 0-based position, which
                    // is what the header line shows.
                    foreach (DataRow row in dataTable.Rows)
                    {
                        // The first row's header is written without a leading line break so the
                        // box does not begin with an empty line; all later headers start on a new
                        // line.
                        if (dataTable.Rows.IndexOf(row) == 0) Parse_file_richTextBox1.AppendText("                                ----Row No: " + dataTable.Rows.IndexOf(row).ToString() + "----");
                        else Parse_file_richTextBox1.AppendText("\r\n" + "                               ----Row No: " + dataTable.Rows.IndexOf(row).ToString() + "----");
                        // Columns are listed in header order for every row.
                        foreach (DataColumn col in dataTable.Columns)
                        {
                            // One line per cell as "name: value"; DBNull cells print as an empty
                            // value.
                            Parse_file_richTextBox1.AppendText("\r\n" + col.ColumnName + ": " + row[col].ToString());
                        }
                    }
                }
                // The reader is closed only here on success; the catch closes it on failure.
                sr.Close();
            }
            catch (Exception exp)
            {
                // The reader exists only if the date parsed and the file opened, hence the null
                // check; closing it releases the file so it can be edited and read again.
                if (sr != null) sr.Close();
                MessageBox.Show(exp.ToString());
                // The line counter described above, to locate the line that broke the read.
                MessageBox.Show("СТРОКА: " + err_i.ToString());
            }
        }
        /// <summary>
        /// Redraws the log from the current table regardless of the Show_RE checkbox, so after the
        /// normalization button it shows the rewritten values. Before any file has been read the
        /// table is null and the resulting exception is shown.
        /// </summary>
        private void Refresh_log_button1_Click(object sender, EventArgs e)
        {
            try
            {
                // Old text is cleared first so the dump replaces rather than extends it.
                Parse_file_richTextBox1.Clear();
                // Same layout as the dump in the read handler: a numbered header per row, then one
                // "name: value" line per column.
                foreach (DataRow row in dataTable.Rows)
                {
                    if (dataTable.Rows.IndexOf(row) == 0) Parse_file_richTextBox1.AppendText("                                ----Row No: " + dataTable.Rows.IndexOf(row).ToString() + "----");
                    else Parse_file_richTextBox1.AppendText("\r\n" + "                               ----Row No: " + dataTable.Rows.IndexOf(row).ToString() + "----");
                    foreach (DataColumn col in dataTable.Columns)
                    {
                        Parse_file_richTextBox1.AppendText("\r\n" + col.ColumnName + ": " + row[col].ToString());
                    }
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.ToString()); }
        }
        /// <summary>
        /// Runs the three insert steps in the order they depend on. Add_docStr looks up each line's
        /// product id in SprTovar and fails if Add_products has not created that product. Each step
        /// catches its own errors and closes the connection, so a failure in one still lets the
        /// next run. Normalization is not part of this chain; a table still holding unit words such
        /// as "шт" makes Convert.ToInt32 throw inside the insert steps.
        /// </summary>
        private void Test_data_button1_Click(object sender, EventArgs e)
        {
            // The status box gets one "-> OK!" line per step that finishes; a failed step shows
            // message boxes instead.
            Test_data_richTextBox1.Clear();
            // Adds the SprMolM rows for the codes and names in the table.
            Add_MOL();
            // Must precede the next call, which reads back the products created here.
            Add_products();
            // Creates documents and their lines and, if its checkbox is ticked, recalculates
            // document totals.
            Add_docStr();
        }
        /// <summary>
        /// Lists every unit from maindatabase..SprEdiz as "id   name" lines in the log box;
        /// Get_Edizmer reads unit names from this same table. The catalog name is fixed here and
        /// does not follow the database box.
        /// </summary>
        private void Get_EdIzId_button1_Click(object sender, EventArgs e)
        {
            try
            {
                // Opened here and closed on both paths; the reader is disposed by its using block
                // before Close runs.
                conn.Open();
                Parse_file_richTextBox1.Clear();
                // The database part of this name is fixed and does not follow the Database box,
                // unlike the target tables that go through Db.
                SqlCommand cmd = new SqlCommand("SELECT EdizId, Ediz FROM maindatabase..SprEdiz", conn);
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Id and name are separated by spaces, one unit per line.
                        Parse_file_richTextBox1.AppendText(reader["EdizId"].ToString() + "      " + reader["Ediz"] + "\r\n");
                    }
                }
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Shows the analytic entries of one account in the log box. It first finds idSchetSubSchet
        /// in maindatabase..tbSprSchet from the account and sub-account boxes, then lists id1 and
        /// nameAPrizSchet from maindatabase..tbSprAPrizSchet for that id.
        /// </summary>
        private void Get_id1_button1_Click(object sender, EventArgs e)
        {
            try
            {
                conn.Open();
                Parse_file_richTextBox1.Clear();
                // Both box values are sent as parameters, not pasted into the SQL text.
                SqlCommand cmd = new SqlCommand("SELECT idSchetSubSchet FROM maindatabase..tbSprSchet WHERE kodSchet = @kodSchet AND kodSubSchet = @kodSubSchet", conn);
                cmd.Parameters.AddWithValue("@kodSchet", kodSchet_textBox1.Text);
                cmd.Parameters.AddWithValue("@kodSubSchet", kodSubSchet_textBox1.Text);
                // Kept when no account matches, and the second query then searches for this value
                // instead; when several rows match, only the first one read is used.
                string idSchetSubSchet = "-666";
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    // Read at most once; further rows of the result are ignored.
                    if (reader.Read()) idSchetSubSchet = reader["idSchetSubSchet"].ToString();
                }
                // Runs on the same open connection. The first reader is already disposed at this
                // point, which is needed because a connection carries one open reader at a time
                // unless multiple active result sets are enabled.
                cmd = new SqlCommand("SELECT id1, nameAPrizSchet FROM maindatabase..tbSprAPrizSchet WHERE idSchetSubSchet = @idSchetSubSchet", conn);
                cmd.Parameters.AddWithValue("@idSchetSubSchet", idSchetSubSchet);
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // One "id1   name" line per analytic entry; no rows leaves the box empty.
                        Parse_file_richTextBox1.AppendText(reader["id1"].ToString() + "      " + reader["nameAPrizSchet"] + "\r\n");
                    }
                }
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Deletes every row of tbGrOper, SprMolM, SprTovar, DocMaloc and StringMaloc in the
        /// database named in the box, with no confirmation prompt. The five statements run one
        /// after another without a transaction: if one fails, the tables before it are already
        /// empty and the ones after it keep their rows. A later GO run can refill all five from the
        /// loaded file, because Get_IdgroperM recreates any group it does not find.
        /// </summary>
        private void Delete_button1_Click(object sender, EventArgs e)
        {
            try
            {
                conn.Open();
                // The table name comes from Db, so the database box decides which catalog is
                // emptied.
                SqlCommand cmd = new SqlCommand("DELETE FROM " + Db + "..tbGrOper", conn);
                cmd.ExecuteNonQuery();
                cmd = new SqlCommand("DELETE FROM " + Db + "..SprMolM", conn);
                cmd.ExecuteNonQuery();
                cmd = new SqlCommand("DELETE FROM " + Db + "..SprTovar", conn);
                cmd.ExecuteNonQuery();
                cmd = new SqlCommand("DELETE FROM " + Db + "..DocMaloc", conn);
                cmd.ExecuteNonQuery();
                // Last statement; the success message is shown only after all five have run.
                cmd = new SqlCommand("DELETE FROM " + Db + "..StringMaloc", conn);
                cmd.ExecuteNonQuery();
                conn.Close();
                MessageBox.Show("Удалено!");
            }
            catch (Exception ex)
            {
                conn.Close();
                MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Normalizes the loaded table in place so the insert steps can convert its cells. It fills
        /// empty text, price, quantity, date, group and VAT cells with defaults, replaces TN "0"
        /// and turns unit words into numeric unit id strings. Cells are handled by column name, and
        /// columns with other names are left alone. A second run is not neutral: several labels
        /// become "18" on the first run, and "18" is itself a label, mapped on the next run.
        /// </summary>
        private void prepare_data_from_bksa()
        {
            try
            {
                // Every row and every column are visited; the column checks below are independent
                // ifs, so each cell matches at most one of them by name.
                foreach (DataRow row in dataTable.Rows)
                {
                    foreach (DataColumn col in dataTable.Columns)
                    {
                        // Only the exact text "0" is replaced; "00" or " 0" stay as they are.
                        // Add_MOL and Add_docStr then read the replacement like any other TN,
                        // adding 6666 when that box is ticked.
                        if (col.ColumnName == "TN")
                        {
                            if (row[col].ToString() == "0")
                            {
                                // After this, every former "0" row carries the same fixed code, so
                                // those rows end up under one SprMolM code and share documents.
                                row[col] = "56164";
                            }
                        }
                        // Empty names become the placeholder text, and that text is what Add_MOL
                        // stores and compares for such rows.
                        if (col.ColumnName == "FIO")
                        {
                            if (row[col].ToString() == "")
                            {
                                row[col] = "ПУСТО";
                            }
                        }
                        // Empty product names get the same placeholder, so all unnamed products
                        // with the same price, unit and VAT merge into one SprTovar row.
                        if (col.ColumnName == "NamevidTovM")
                        {
                            if (row[col].ToString() == "")
                            {
                                row[col] = "ПУСТО";
                            }
                        }
                        if (col.ColumnName == "CenoM")
                        {
                            if (row[col].ToString() == "")
                            {
                                row[col] = "0";
                            }
                        }
                        // Same default for quantity; a line with quantity 0 adds nothing to the
                        // recalculated total.
                        if (col.ColumnName == "KolfM")
                        {
                            if (row[col].ToString() == "")
                            {
                                row[col] = "0";
                            }
                        }
                        // Unit column: the text is compared exactly, including case, spaces and
                        // dots, against one label per branch, and the first hit replaces it with
                        // the id string given there. Anything unmatched, including an id that is
                        // already numeric, is printed to the log as "EI: value" and kept
                        // unchanged.
                        if (col.ColumnName == "EdIzId")
                        {
                            // An empty unit gets the same id as "шт", "штук" and "шт.".
                            if (row[col].ToString() == "") { row[col] = "796"; }
                            else
                            {
                                if (row[col].ToString() == "шт") { row[col] = "796"; }
                                else
                                {
                                    // Only the exact spellings listed in this chain are
                                    // recognized; " шт" with a leading space, for example, falls
                                    // through to the log.
                                    if (row[col].ToString() == "штук") { row[col] = "796"; }
                                    else
                                    {
                                        // "упак." here and "упак" further down are separate labels
                                        // mapped to the same id; because matching is exact, every
                                        // spelling in the file needs its own branch.
                                        if (row[col].ToString() == "упак.") { row[col] = "778"; }
                                        else
                                        {
                                            // "метр" and the later "м" map to the same id.
                                            if (row[col].ToString() == "метр") { row[col] = "6"; }
                                            else
                                            {
                                                // "л" and "литр" share an id, while "л." further
                                                // down maps to the same id as "лист".
                                                if (row[col].ToString() == "л") { row[col] = "112"; }
                                                else
                                                {
                                                    if (row[col].ToString() == "м3") { row[col] = "113"; }
                                                    else
                                                    {
                                                        // "мл", "г", "грамм" and "Мл." share one id; because
                                                        // the comparison is case-sensitive, "мл." further
                                                        // down is a separate label with a different id.
                                                        if (row[col].ToString() == "мл") { row[col] = "163"; }
                                                        else
                                                        {
                                                            if (row[col].ToString() == "кг") { row[col] = "166"; }
                                                            else
                                                            {
                                                                // "куб.метр" and the later "куб. метр" differ only
                                                                // by a space and both map to the same id as "м3".
                                                                if (row[col].ToString() == "куб.метр") { row[col] = "113"; }
                                                                else
                                                                {
                                                                    if (row[col].ToString() == "м") { row[col] = "6"; }
                                                                    else
                                                                    {
                                                                        // Rows with "пог м", "м.п.", "м.п", "пог.м.", "м/п"
                                                                        // or "М/п" all become "18". That string is itself a
                                                                        // label further down, so a second run of this method
                                                                        // turns those rows into the id that "18" maps to.
                                                                        if (row[col].ToString() == "пог м") { row[col] = "18"; }
                                                                        else
                                                                        {
                                                                            if (row[col].ToString() == "м2") { row[col] = "55"; }
                                                                            else
                                                                            {
                                                                                if (row[col].ToString() == "л.") { row[col] = "625"; }
                                                                                else
                                                                                {
                                                                                    if (row[col].ToString() == "рул") { row[col] = "736"; }
                                                                                    else
                                                                                    {
                                                                                        if (row[col].ToString() == "упак") { row[col] = "778"; }
                                                                                        else
                                                                                        {
                                                                                            if (row[col].ToString() == "пар") { row[col] = "715"; }
                                                                                            else
                                                                                            {
                                                                                                // "т" and "тонна" share an id.
                                                                                                if (row[col].ToString() == "т") { row[col] = "168"; }
                                                                                                else
                                                                                                {
                                                                                                    if (row[col].ToString() == "млн м3") { row[col] = "159"; }
                                                                                                    else
                                                                                                    {
                                                                                                        if (row[col].ToString() == "компл") { row[col] = "839"; }
                                                                                                        else
                                                                                                        {
                                                                                                            if (row[col].ToString() == "бан") { row[col] = "996"; }
                                                                                                            else
                                                                                                            {
                                                                                                                // Multiples are separate units with their own ids:
                                                                                                                // "100 шт" and "т. шт" here, "тыс.шт.", "тыс.шт" and
                                                                                                                // "тшт" further down.
                                                                                                                if (row[col].ToString() == "100 шт") { row[col] = "797"; }
                                                                                                                else
                                                                                                                {
                                                                                                                    if (row[col].ToString() == "т. шт") { row[col] = "798"; }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        if (row[col].ToString() == "г") { row[col] = "163"; }
                                                                                                                        else
                                                                                                                        {
                                                                                                                            // A numeric label: "20" is matched as text. "у м"
                                                                                                                            // further down becomes "20", so a row with "у м"
                                                                                                                            // changes again on a second run.
                                                                                                                            if (row[col].ToString() == "20") { row[col] = "796"; }
                                                                                                                            else
                                                                                                                            {
                                                                                                                                if (row[col].ToString() == "дм2") { row[col] = "53"; }
                                                                                                                                else
                                                                                                                                {
                                                                                                                                    if (row[col].ToString() == "кв.метр") { row[col] = "55"; }
                                                                                                                                    else
                                                                                                                                    {
                                                                                                                                        if (row[col].ToString() == "тонна") { row[col] = "168"; }
                                                                                                                                        else
                                                                                                                                        {
                                                                                                                                            if (row[col].ToString() == "пачк.") { row[col] = "998"; }
                                                                                                                                            else
                                                                                                                                            {
                                                                                                                                                if (row[col].ToString() == "рулон") { row[col] = "736"; }
                                                                                                                                                else
                                                                                                                                                {
                                                                                                                                                    if (row[col].ToString() == "литр") { row[col] = "112"; }
                                                                                                                                                    else
                                                                                                                                                    {
                                                                                                                                                        if (row[col].ToString() == "лист") { row[col] = "625"; }
                                                                                                                                                        else
                                                                                                                                                        {
                                                                                                                                                            if (row[col].ToString() == "балон") { row[col] = "796"; }
                                                                                                                                                            else
                                                                                                                                                            {
                                                                                                                                                                if (row[col].ToString() == "боб") { row[col] = "616"; }
                                                                                                                                                                else
                                                                                                                                                                {
                                                                                                                                                                    if (row[col].ToString() == "бут") { row[col] = "868"; }
                                                                                                                                                                    else
                                                                                                                                                                    {
                                                                                                                                                                        if (row[col].ToString() == "грамм") { row[col] = "163"; }
                                                                                                                                                                        else
                                                                                                                                                                        {
                                                                                                                                                                            if (row[col].ToString() == "ед") { row[col] = "642"; }
                                                                                                                                                                            else
                                                                                                                                                                            {
                                                                                                                                                                                // "км.п." and the later "км" both map to the same id
                                                                                                                                                                                // as "шт".
                                                                                                                                                                                if (row[col].ToString() == "км.п.") { row[col] = "796"; }
                                                                                                                                                                                else
                                                                                                                                                                                {
                                                                                                                                                                                    if (row[col].ToString() == "комплект") { row[col] = "839"; }
                                                                                                                                                                                    else
                                                                                                                                                                                    {
                                                                                                                                                                                        // The chain's single else-if; it behaves the same as
                                                                                                                                                                                        // the nested else blocks around it.
                                                                                                                                                                                        if (row[col].ToString() == "м.п.") { row[col] = "18"; }
                                                                                                                                                                                        else if (row[col].ToString() == "Мл.") { row[col] = "163"; }
                                                                                                                                                                                        else
                                                                                                                                                                                        {
                                                                                                                                                                                            if (row[col].ToString() == "пач") { row[col] = "998"; }
                                                                                                                                                                                            else
                                                                                                                                                                                            {
                                                                                                                                                                                                if (row[col].ToString() == "См") { row[col] = "4"; }
                                                                                                                                                                                                else
                                                                                                                                                                                                {
                                                                                                                                                                                                    if (row[col].ToString() == "т. пог м") { row[col] = "19"; }
                                                                                                                                                                                                    else
                                                                                                                                                                                                    {
                                                                                                                                                                                                        if (row[col].ToString() == "т. у шт") { row[col] = "880"; }
                                                                                                                                                                                                        else
                                                                                                                                                                                                        {
                                                                                                                                                                                                            if (row[col].ToString() == "труб.") { row[col] = "796"; }
                                                                                                                                                                                                            else
                                                                                                                                                                                                            {
                                                                                                                                                                                                                if (row[col].ToString() == "тыс.шт.") { row[col] = "798"; }
                                                                                                                                                                                                                else
                                                                                                                                                                                                                {
                                                                                                                                                                                                                    if (row[col].ToString() == "усл.") { row[col] = "796"; }
                                                                                                                                                                                                                    else
                                                                                                                                                                                                                    {
                                                                                                                                                                                                                        // A numeric label matched as text; this is the
                                                                                                                                                                                                                        // branch that the "18" produced by the linear-metre
                                                                                                                                                                                                                        // labels above reaches on a repeated run.
                                                                                                                                                                                                                        if (row[col].ToString() == "18") { row[col] = "796"; }
                                                                                                                                                                                                                        else
                                                                                                                                                                                                                        {
                                                                                                                                                                                                                            if (row[col].ToString() == "бут") { row[col] = "868"; }
                                                                                                                                                                                                                            else
                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                if (row[col].ToString() == "наб") { row[col] = "704"; }
                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                    if (row[col].ToString() == "пач") { row[col] = "998"; }
                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                        if (row[col].ToString() == "пакет") { row[col] = "994"; }
                                                                                                                                                                                                                                        else
                                                                                                                                                                                                                                        {
                                                                                                                                                                                                                                            if (row[col].ToString() == "мес") { row[col] = "796"; }
                                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                                if (row[col].ToString() == "м.п") { row[col] = "18"; }
                                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                                    if (row[col].ToString() == "пог.м.") { row[col] = "18"; }
                                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                                        if (row[col].ToString() == "тыс.шт") { row[col] = "798"; }
                                                                                                                                                                                                                                                        else
                                                                                                                                                                                                                                                        {
                                                                                                                                                                                                                                                            if (row[col].ToString() == "банк.") { row[col] = "996"; }
                                                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                                                if (row[col].ToString() == "дес") { row[col] = "999"; }
                                                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                                                    if (row[col].ToString() == "дм") { row[col] = "5"; }
                                                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                                                        if (row[col].ToString() == "короб") { row[col] = "997"; }
                                                                                                                                                                                                                                                                        else
                                                                                                                                                                                                                                                                        {
                                                                                                                                                                                                                                                                            if (row[col].ToString() == "м/п") { row[col] = "18"; }
                                                                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                                                                // A unit with a length in its text gets the same id
                                                                                                                                                                                                                                                                                // as plain "рул" and "рулон".
                                                                                                                                                                                                                                                                                if (row[col].ToString() == "рул10м") { row[col] = "736"; }
                                                                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                                                                    if (row[col].ToString() == "куб. метр") { row[col] = "113"; }
                                                                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                                                                        if (row[col].ToString() == "у м") { row[col] = "20"; }
                                                                                                                                                                                                                                                                                        else
                                                                                                                                                                                                                                                                                        {
                                                                                                                                                                                                                                                                                            if (row[col].ToString() == "набор") { row[col] = "704"; }
                                                                                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                                                                                if (row[col].ToString() == "ящ") { row[col] = "812"; }
                                                                                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                                                                                    if (row[col].ToString() == "номер") { row[col] = "796"; }
                                                                                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                                                                                        // "10 пар" has its own id, distinct from "пар".
                                                                                                                                                                                                                                                                                                        if (row[col].ToString() == "10 пар") { row[col] = "732"; }
                                                                                                                                                                                                                                                                                                        else
                                                                                                                                                                                                                                                                                                        {
                                                                                                                                                                                                                                                                                                            if (row[col].ToString() == "бут.") { row[col] = "868"; }
                                                                                                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                                                                                                if (row[col].ToString() == "блакнот") { row[col] = "796"; }
                                                                                                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                                                                                                    if (row[col].ToString() == "флакон") { row[col] = "796"; }
                                                                                                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                                                                                                        if (row[col].ToString() == "шт.") { row[col] = "796"; }
                                                                                                                                                                                                                                                                                                                        else
                                                                                                                                                                                                                                                                                                                        {
                                                                                                                                                                                                                                                                                                                            if (row[col].ToString() == "дал") { row[col] = "116"; }
                                                                                                                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                                                                                                                if (row[col].ToString() == "у м3") { row[col] = "123"; }
                                                                                                                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                                                                                                                    if (row[col].ToString() == "т. дал") { row[col] = "119"; }
                                                                                                                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                                                                                                                        if (row[col].ToString() == "т. м3") { row[col] = "114"; }
                                                                                                                                                                                                                                                                                                                                        else
                                                                                                                                                                                                                                                                                                                                        {
                                                                                                                                                                                                                                                                                                                                            // Case-sensitive counterpart of "Мл." above, mapped
                                                                                                                                                                                                                                                                                                                                            // to a different id.
                                                                                                                                                                                                                                                                                                                                            if (row[col].ToString() == "мл.") { row[col] = "796"; }
                                                                                                                                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                                                                                                                                if (row[col].ToString() == "кв.дм") { row[col] = "53"; }
                                                                                                                                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                                                                                                                                    if (row[col].ToString() == "т. у м") { row[col] = "48"; }
                                                                                                                                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                                                                                                                                        if (row[col].ToString() == "М/п") { row[col] = "18"; }
                                                                                                                                                                                                                                                                                                                                                        else
                                                                                                                                                                                                                                                                                                                                                        {
                                                                                                                                                                                                                                                                                                                                                            if (row[col].ToString() == "т. м") { row[col] = "8"; }
                                                                                                                                                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                                                                                                                                                if (row[col].ToString() == "тшт") { row[col] = "798"; }
                                                                                                                                                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                                                                                                                                                    if (row[col].ToString() == "кан") { row[col] = "796"; }
                                                                                                                                                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                                                                                                                                                        // Reached only after every label above has failed to
                                                                                                                                                                                                                                                                                                                                                                        // match, so its order among the others does not
                                                                                                                                                                                                                                                                                                                                                                        // change the result.
                                                                                                                                                                                                                                                                                                                                                                        if (row[col].ToString() == "км") { row[col] = "796"; }
                                                                                                                                                                                                                                                                                                                                                                        else
                                                                                                                                                                                                                                                                                                                                                                        {
                                                                                                                                                                                                                                                                                                                                                                            if (row[col].ToString() == "100 упак") { row[col] = "781"; }
                                                                                                                                                                                                                                                                                                                                                                            else
                                                                                                                                                                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                                                                                                                                                                if (row[col].ToString() == "т. ед") { row[col] = "643"; }
                                                                                                                                                                                                                                                                                                                                                                                else
                                                                                                                                                                                                                                                                                                                                                                                {
                                                                                                                                                                                                                                                                                                                                                                                    if (row[col].ToString() == "т. у ед") { row[col] = "877"; }
                                                                                                                                                                                                                                                                                                                                                                                    else
                                                                                                                                                                                                                                                                                                                                                                                    {
                                                                                                                                                                                                                                                                                                                                                                                        if (row[col].ToString() == "т. у ед") { row[col] = "877"; }
                                                                                                                                                                                                                                                                                                                                                                                        else
                                                                                                                                                                                                                                                                                                                                                                                        {
                                                                                                                                                                                                                                                                                                                                                                                            // Unmatched labels are logged and kept. Add_products
                                                                                                                                                                                                                                                                                                                                                                                            // later converts this cell with Convert.ToInt32, so
                                                                                                                                                                                                                                                                                                                                                                                            // a leftover word throws there while a numeric id
                                                                                                                                                                                                                                                                                                                                                                                            // passes through.
                                                                                                                                                                                                                                                                                                                                                                                            Parse_file_richTextBox1.AppendText("\r\n" + "EI: " + row[col].ToString());
                                                                                                                                                                                                                                                                                                                                                                                        }
                                                                                                                                                                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                                                                                                                                                                }
                                                                                                                                                                                                                                                                                                                                                                            }
                                                                                                                                                                                                                                                                                                                                                                        }
                                                                                                                                                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                                                                                                                                                }
                                                                                                                                                                                                                                                                                                                                                            }
                                                                                                                                                                                                                                                                                                                                                        }
                                                                                                                                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                                                                                                                                }
                                                                                                                                                                                                                                                                                                                                            }
                                                                                                                                                                                                                                                                                                                                        }
                                                                                                                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                                                                                                                }
                                                                                                                                                                                                                                                                                                                            }
                                                                                                                                                                                                                                                                                                                        }
                                                                                                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                                                                                                }
                                                                                                                                                                                                                                                                                                            }
                                                                                                                                                                                                                                                                                                        }
                                                                                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                                                                                }
                                                                                                                                                                                                                                                                                            }
                                                                                                                                                                                                                                                                                        }
                                                                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                                                                }
                                                                                                                                                                                                                                                                            }
                                                                                                                                                                                                                                                                        }
                                                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                                                }
                                                                                                                                                                                                                                                            }
                                                                                                                                                                                                                                                        }
                                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                                }
                                                                                                                                                                                                                                            }
                                                                                                                                                                                                                                        }
                                                                                                                                                                                                                                    }
                                                                                                                                                                                                                                }
                                                                                                                                                                                                                            }
                                                                                                                                                                                                                        }
                                                                                                                                                                                                                    }
                                                                                                                                                                                                                }
                                                                                                                                                                                                            }
                                                                                                                                                                                                        }
                                                                                                                                                                                                    }
                                                                                                                                                                                                }
                                                                                                                                                                                            }
                                                                                                                                                                                        }
                                                                                                                                                                                    }
                                                                                                                                                                                }
                                                                                                                                                                            }
                                                                                                                                                                        }
                                                                                                                                                                    }
                                                                                                                                                                }
                                                                                                                                                            }
                                                                                                                                                        }
                                                                                                                                                    }
                                                                                                                                                }
                                                                                                                                            }
                                                                                                                                        }
                                                                                                                                    }
                                                                                                                                }
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Empty entry dates get a fixed date written in day.month.year form, which
                        // Add_docStr reads back with Convert.ToDateTime.
                        if (col.ColumnName == "DateVV")
                        {
                            if (row[col].ToString() == "")
                            {
                                row[col] = "06.08.1996";
                            }
                        }
                        if (col.ColumnName == "IdgroperM")
                        {
                            // A decimal comma becomes a point before the empty check, so "10,99"
                            // becomes "10.99", the form Get_IdgroperM splits on "."; cells that
                            // are still empty then get "10.99".
                            row[col] = row[col].ToString().Replace(",", ".");
                            if (row[col].ToString() == "")
                            {
                                row[col] = "10.99";
                            }
                        }
                        // Empty VAT becomes "0" for the Convert.ToInt32 calls in the insert steps.
                        if (col.ColumnName == "NDS")
                        {
                            if (row[col].ToString() == "")
                            {
                                row[col] = "0";
                            }
                        }
                    }
                }
                // Reported only after every row has been handled; an exception leaves the rows
                // changed so far as they are.
                Test_data_richTextBox1.AppendText("prepare_bksa -> OK!\r\n");
            }
            catch (Exception ex) { 
                // Nothing in this method opens the connection, and Close on a closed connection
                // does nothing.
                conn.Close(); 
                MessageBox.Show("ERR prepare_bksa!!!      " + ex.ToString());
            }
        }
        /// <summary>
        /// Adds one SprMolM row per code found in the TN column, and per name too unless Ignore_FIO
        /// is ticked. A COUNT query checks for an existing row first, so running it again adds
        /// nothing new. Rows already inserted stay when a later row fails, as there is no
        /// transaction.
        /// </summary>
        private void Add_MOL() 
        {
            // Holds the raw TN text of the row being handled, so the error message can show the
            // value that failed to convert.
            String currentField = "-666";
            // -666 and "-666" mark "not read yet". A real code that comes out as -666 (TN -666, or
            // TN -7332 with the +6666 option) is taken as missing, and that row adds nothing.
            int kodSklm = -666;
            string fio = "-666";
            try
            {
                conn.Open();
                // The connection is already open, so the existence check and the insert for every
                // row run on it.
                foreach (DataRow row in dataTable.Rows)
                {
                    // Reset for every row so values never carry over from the previous row.
                    kodSklm = -666;
                    fio = "-666";
                    foreach (DataColumn col in dataTable.Columns)
                    {
                        if (col.ColumnName == "TN")
                        {
                            // Stored before conversion so a failing value can be reported.
                            currentField = row[col].ToString();
                            if (!KodsklmPlusCheckBox.Checked)
                            {
                                // Convert.ToInt32 rejects empty, text or fractional values; the
                                // exception ends the whole step at this row.
                                kodSklm = Convert.ToInt32(row[col].ToString());
                            }
                            else
                            {
                                // TN 15 becomes KodSklM 6681. Add_docStr applies the same shift
                                // when this box is ticked, so its documents carry the same codes.
                                kodSklm = Convert.ToInt32(row[col].ToString()) + 6666;
                            }
                        }
                        // Names are cut to 44 characters before both the lookup and the insert, so
                        // a longer name matches its already stored shortened form; Add_docStr cuts
                        // the same way.
                        if (col.ColumnName == "FIO") fio = row[col].ToString().Substring(0, Math.Min(row[col].ToString().Length, 44));
                        // Tested after every column, so it fires at whichever of TN and FIO comes
                        // later in the header; the reset at the end keeps it from firing again for
                        // the same row.
                        if (kodSklm != -666 && fio != "-666")
                        {
                            SqlCommand cmd;
                            // With the box unticked an existing row must match both code and name,
                            // so one code under two spellings of a name gives two rows; ticked,
                            // the code alone decides.
                            if (!Ignore_FIO_checkBox1.Checked)
                            {
                                // The code is an int built by this method and appended as a
                                // number; the name goes as a parameter.
                                cmd = new SqlCommand("SELECT COUNT(*) FROM " + Db + "..SprMolM WHERE KodSklM =" + kodSklm.ToString() + " AND FIO = @fio", conn);
                                cmd.Parameters.AddWithValue("@fio", fio);
                            }
                            else
                            {
                                // Code-only lookup used when the box is ticked.
                                cmd = new SqlCommand("SELECT COUNT(*) FROM " + Db + "..SprMolM WHERE KodSklM =" + kodSklm.ToString(), conn);
                            }
                            // COUNT(*) comes back as an int, so the direct cast holds.
                            int RecCount = (int)cmd.ExecuteScalar();
                            if (!(RecCount > 0))
                            {
                                // TABN is fixed at 0; idpredpr, PrIznos and NamePredpr come from
                                // ID_p_textBox1, PrIznos_textBox1 and Name_p_textBox1 as string
                                // parameters, converted by the server to the column types. MesInv
                                // gets the entry date as yyyy-MM-dd HH:mm:ss text.
                                cmd = new SqlCommand("INSERT INTO " + Db + "..SprMolM(idpredpr, TABN, FIO, PrIznos, KodSklM, MesInv, NamePredpr) VALUES(@idpredpr,0,@fio,@prIznos," + kodSklm.ToString() + ",'" + myDateTime.ToString("yyyy-MM-dd HH:mm:ss") + "',@namePredpr)", conn);
                                cmd.Parameters.AddWithValue("@idpredpr", ID_p_textBox1.Text);
                                cmd.Parameters.AddWithValue("@fio", fio);
                                cmd.Parameters.AddWithValue("@prIznos", PrIznos_textBox1.Text);
                                cmd.Parameters.AddWithValue("@namePredpr", Name_p_textBox1.Text);
                                cmd.ExecuteNonQuery();
                            }
                            // Clearing both after the check keeps later columns of this row from
                            // triggering a second lookup.
                            kodSklm = -666;
                            fio = "-666";
                        }
                    }
                }
                // Reached only after every row; an exception skips to the catch, which closes
                // instead.
                conn.Close();
                Test_data_richTextBox1.AppendText("Add_MOL -> OK!\r\n");
            }
            catch (Exception ex)
            {
                conn.Close();
                // First message: the exception and the TN text being handled; second: the
                // converted code and name at that moment.
                MessageBox.Show("Add_MOL!!!      " + ex.ToString() + "      " + currentField);
                MessageBox.Show("Add_MOL!!!      " + kodSklm.ToString() + ":" + fio);
            }
        }
        /// <summary>
        /// Creates one product per distinct name, price, unit id and VAT. Rows lacking any of the
        /// four columns add nothing, and an existing match blocks the insert, so a second run adds
        /// nothing.
        /// </summary>
        private void Add_products() 
        {
            // Same sentinel scheme as Add_MOL: each of the four holds -666 until its column is
            // read in the current row, so a price or VAT of exactly -666 reads as missing.
            String NamevidTovM = "-666";
            double CenoM = -666;
            int EdIzId = -666;
            int NDS = -666;
            try
            {
                // Opened once for the whole loop and closed after it or in the catch.
                conn.Open();
                // Rows are handled in file order; a failure stops the loop, and products inserted
                // before it remain.
                foreach (DataRow row in dataTable.Rows)
                {
                    // Reset per row so a row without one of the four columns never borrows a value
                    // from the previous row.
                    NamevidTovM = "-666";
                    CenoM = -666;
                    EdIzId = -666;
                    NDS = -666;
                    foreach (DataColumn col in dataTable.Columns)
                    {
                        // Names are used in full; no length cut applies here, unlike FIO.
                        if (col.ColumnName == "NamevidTovM") NamevidTovM = row[col].ToString();
                        // Parsed with the current culture, while the SQL text below writes it with
                        // the invariant culture, so the statement always uses "." as decimal
                        // separator: 12.5 appears as 12.5 whatever the interface culture.
                        if (col.ColumnName == "CenoM") CenoM = Convert.ToDouble(row[col].ToString());
                        // Unit ids must be numeric by now, which normalization provides for every
                        // known unit word.
                        if (col.ColumnName == "EdIzId") EdIzId = Convert.ToInt32(row[col].ToString());
                        // VAT must be a whole number; "20.5" or an empty cell throws.
                        if (col.ColumnName == "NDS") NDS = Convert.ToInt32(row[col].ToString());
                        // Fires at whichever of the four columns comes last in the header, then
                        // the reset below stops a second check for the row.
                        if (NamevidTovM != "-666" && CenoM != -666 && EdIzId != -666 && NDS != -666)
                        {
                            // Exact equality on the floating-point price; Get_PNTM later repeats
                            // this same filter to find the product's PNT, so both must be changed
                            // together.
                            SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM " + Db + "..SprTovar WHERE NameT = @nameT AND Ceno =" + CenoM.ToString(CultureInfo.InvariantCulture) + " AND EdIzId =" + EdIzId.ToString() + " AND NDS =" + NDS.ToString(), conn);
                            cmd.Parameters.AddWithValue("@nameT", NamevidTovM);
                            int RecCount = (int)cmd.ExecuteScalar();
                            // Inserted only when no match exists.
                            if (!(RecCount > 0))
                            {
                                // KodGr 1, an empty Art and IdPrizlog 5 are fixed for every
                                // product. PNT, which Get_PNTM reads back, is not set here.
                                cmd = new SqlCommand("INSERT INTO " + Db + "..SprTovar(NameT, Ceno, EdIzId, NDS, KodGr, Art, IdPrizlog) VALUES(@nameT," + CenoM.ToString(CultureInfo.InvariantCulture) + "," + EdIzId.ToString() + "," + NDS.ToString() + ",1,'',5)", conn);
                                cmd.Parameters.AddWithValue("@nameT", NamevidTovM);
                                cmd.ExecuteNonQuery();
                            }
                            // Cleared so later columns of the same row cannot repeat the insert.
                            NamevidTovM = "-666";
                            CenoM = -666;
                            EdIzId = -666;
                            NDS = -666;
                        }
                    }
                }
                conn.Close();
                Test_data_richTextBox1.AppendText("Add_products -> OK!\r\n");
            }
            catch (Exception ex)
            {
                conn.Close();
                MessageBox.Show("Add_products!!!      " + ex.ToString());
                // The second message shows the name and price being handled when the error
                // happened.
                MessageBox.Show("Add_products!!!      " + NamevidTovM + ":" + CenoM.ToString());
            }
        }
        /// <summary>
        /// Returns the idGrOper of the incoming group for an account given as "account.subaccount",
        /// creating it in tbGrOper when it is not found exactly once. The connection must already
        /// be open; only Add_docStr calls it, once for each row that reaches the group column.
        /// </summary>
        private int Get_IdgroperM(string IdgroperM)
        {
            // Empty parts are dropped, so "10..99" also yields 10 and 99; fewer than two parts
            // makes ars[1] throw, and parts after the second are ignored.
            string[] ars = IdgroperM.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            string KodSchetDT = ars[0];
            string KodSubSchetDt = ars[1];
            // Convert.ToInt32 both validates each part and drops leading zeros: "010.05" is
            // searched as 10 and 5.
            SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM " + Db + "..tbGrOper WHERE Priznok = 'Приход' AND GrOper = 3 AND KodSchetDT =" + Convert.ToInt32(KodSchetDT).ToString() + " AND KodSubSchetDt =" + Convert.ToInt32(KodSubSchetDt).ToString(), conn);
            int RecCount = (int)cmd.ExecuteScalar();
            // Exactly one match is reused. Zero matches, and also two or more, go to the insert
            // branch.
            if (RecCount == 1)
            {
                // Same filter as the count, now reading the id.
                cmd = new SqlCommand("SELECT idGrOper FROM " + Db + "..tbGrOper WHERE Priznok = 'Приход' AND GrOper = 3 AND KodSchetDT =" + Convert.ToInt32(KodSchetDT).ToString() + " AND KodSubSchetDt =" + Convert.ToInt32(KodSubSchetDt).ToString(), conn);
                return (int)cmd.ExecuteScalar();
            }
            else
            {
                // The new group is named after the account ("ВВОД ОСТАТКОВ 10.99" for "10.99"),
                // with idBuh 1, IdN 0 and the same account and sub-account on both the debit and
                // the credit side.
                cmd = new SqlCommand("INSERT INTO " + Db + "..tbGrOper(NameGrOper, idBuh, KodSchetDT, KodSubSchetDt, KodSchetKt, KodSubSchetKt, IdN, Priznok, GrOper) VALUES('ВВОД ОСТАТКОВ " + Convert.ToInt32(KodSchetDT).ToString() + "." + Convert.ToInt32(KodSubSchetDt).ToString() + "',1," + Convert.ToInt32(KodSchetDT).ToString() + "," + Convert.ToInt32(KodSubSchetDt).ToString() + "," + Convert.ToInt32(KodSchetDT).ToString() + "," + Convert.ToInt32(KodSubSchetDt).ToString() + ",0,'Приход',3)", conn);
                cmd.ExecuteNonQuery();
                // Reads the id back with the same filter; when several rows match, ExecuteScalar
                // returns the first column of the first row the server yields.
                cmd = new SqlCommand("SELECT idGrOper FROM " + Db + "..tbGrOper WHERE Priznok = 'Приход' AND GrOper = 3 AND KodSchetDT =" + Convert.ToInt32(KodSchetDT).ToString() + " AND KodSubSchetDt =" + Convert.ToInt32(KodSubSchetDt).ToString(), conn);
                return (int)cmd.ExecuteScalar();
            }
        }
        /// <summary>
        /// Turns each complete row into one StringMaloc line, grouped into DocMaloc documents by
        /// code, group id and account id. If exactly one such document exists the line is added to
        /// it; otherwise a new document with a random unused number is created first. The
        /// connection stays open for the whole run, including the helper lookups and the optional
        /// total recalculation.
        /// </summary>
        private void Add_docStr()
        {
            int TN = -666;
            string FIO = "-666";
            string NamevidTovM = "-666";
            double CenoM = -666;
            double KolfM = -666;
            int EdIzId = -666;
            // Reset per row only and not part of the completeness check; if the DateVV column
            // comes after the column that completes a row, that line gets the current time.
            DateTime DateVV = DateTime.Now;
            int IdgroperM = -666;
            int IdschetsubshetDtM = -666;
            int NDS = -666;
            // One Random for the whole run; its draws pick the numbers of new documents.
            Random rnd = new Random();
            try
            {
                // Must be open before the loop, since Get_IdgroperM, Get_PNTM, Get_Edizmer,
                // Check_NumDocM, Get_idDocM and RecalcItog do not open it.
                conn.Open();
                foreach (DataRow row in dataTable.Rows)
                {
                    // All nine required values start as -666 or "-666" for every row.
                    TN = -666;
                    FIO = "-666";
                    NamevidTovM = "-666";
                    CenoM = -666;
                    KolfM = -666;
                    EdIzId = -666;
                    DateVV = DateTime.Now;
                    IdgroperM = -666;
                    IdschetsubshetDtM = -666;
                    NDS = -666;
                    foreach (DataColumn col in dataTable.Columns)
                    {
                        if (col.ColumnName == "TN") {
                        // Same conversion and +6666 shift as Add_MOL, so a document's KodSklM
                        // equals the SprMolM code for that row.
                        if (!KodsklmPlusCheckBox.Checked)
                            {
                                TN = Convert.ToInt32(row[col].ToString());
                            }
                            else
                            {
                                TN = Convert.ToInt32(row[col].ToString()) + 6666;
                            }
                        }
                        // FIO only has to be present; nothing from it is written below.
                        if (col.ColumnName == "FIO") FIO = row[col].ToString().Substring(0, Math.Min(row[col].ToString().Length, 44));
                        if (col.ColumnName == "NamevidTovM") NamevidTovM = row[col].ToString();
                        // Price and quantity are read with the current culture and written with
                        // the invariant one.
                        if (col.ColumnName == "CenoM") CenoM = Convert.ToDouble(row[col].ToString());
                        if (col.ColumnName == "KolfM") KolfM = Convert.ToDouble(row[col].ToString());
                        // Unit id as number; it feeds both the product lookup and the unit-name
                        // lookup.
                        if (col.ColumnName == "EdIzId") EdIzId = Convert.ToInt32(row[col].ToString());
                        if (col.ColumnName == "DateVV")
                        {
                            // Converted with the current culture; an empty cell throws unless
                            // normalization filled it.
                            DateVV = Convert.ToDateTime(row[col].ToString());
                        }
                        if (col.ColumnName == "IdgroperM")
                        {
                            // With the single-account box empty, every row is processed.
                            if (textBoxOneDt.Text == "")
                            {
                                // May insert a new group into tbGrOper before this row's document
                                // exists.
                                IdgroperM = Get_IdgroperM(row[col].ToString());
                                // The account id is the group text without dots, cut to 9
                                // characters and converted: "10.99" gives 1099 and "10.01.5" gives
                                // 10015. The cut keeps the number below int.MaxValue;
                                // "12345.67890" becomes "123456789".
                                if (!anal_cbx.Checked)
                                { IdschetsubshetDtM = Convert.ToInt32(row[col].ToString().Replace(".", "").Substring(0, Math.Min(row[col].ToString().Replace(".", "").Length, 9))); }

                            }
                            else
                            {
                                // With the box filled, a row whose group text differs leaves the
                                // column loop here, before IdgroperM is set, so it adds nothing.
                                // The comparison is exact on the text after normalization, so the
                                // box must hold e.g. "10.99", not "10,99".
                                if (row[col].ToString() != textBoxOneDt.Text) break;
                                IdgroperM = Get_IdgroperM(row[col].ToString());
                                if (!anal_cbx.Checked)
                                {
                                    // Same derivation of the account id as in the branch above.
                                    IdschetsubshetDtM = Convert.ToInt32(row[col].ToString().Replace(".", "").Substring(0, Math.Min(row[col].ToString().Replace(".", "").Length, 9)));
                                }
                            }
                        }
                        // An explicit IdschetsubshetDtM column also sets the account id, and with
                        // anal_cbx ticked it is the only source. Whichever of the two writes last
                        // before all nine values are present is used.
                        if (col.ColumnName == "IdschetsubshetDtM")
                        {
                            IdschetsubshetDtM = Convert.ToInt32(row[col].ToString());
                        }
                        if (col.ColumnName == "NDS")
                        {
                            // VAT takes part only in the product lookup; the line's NDSM is
                            // written as 0.
                            NDS = Convert.ToInt32(row[col].ToString());
                        }
                        // Fires at the column that completes the nine values; the reset at the end
                        // of the block prevents a second insert from the same row.
                        if (TN != -666 && FIO != "-666" && NamevidTovM != "-666" && CenoM != -666 && KolfM != -666 && EdIzId != -666 && IdgroperM != -666 && IdschetsubshetDtM != -666 && NDS != -666)
                        {
                            // Documents are identified by code, group id and account id.
                            SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM " + Db + "..DocMaloc WHERE KodSklM =" + TN.ToString() + " AND IdgroperM =" + IdgroperM.ToString() + " AND IdschetsubshetDtM =" + IdschetsubshetDtM.ToString(), conn);
                            int RecCount = (int)cmd.ExecuteScalar();
                            // Exactly one existing document gets the new line; zero or several
                            // lead to a new document.
                            if (RecCount == 1)
                            {
                                // From here RecCount holds the document id, not a count.
                                RecCount = Get_idDocM(TN, IdgroperM, IdschetsubshetDtM);
                                // The price goes into both CenoM and CenoMOtpusk; DateVV is the
                                // row's date, while DateOI, DateM and DateDocM take the entry
                                // date. idIznos 1 and Idprizlog 5 are fixed, the other sums are 0,
                                // and PNTM is the product's PNT from Get_PNTM.
                                cmd = new SqlCommand("INSERT INTO " + Db + "..StringMaloc(CenoM, KolfM, DateVV, idIznos, KolMIzn, NDSM, DateOI, PNTM, CenoMOtpusk, idDocM, DateM, Idprizlog, Edizmer, SumNDSM, Artm, SumIzn, DateDocM, NamevidTovM) VALUES(" + CenoM.ToString(CultureInfo.InvariantCulture) + "," + KolfM.ToString(CultureInfo.InvariantCulture) + ",'" + DateVV.ToString("yyyy-MM-dd HH:mm:ss") + "',1,0,0,'" + myDateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'," + Get_PNTM(NamevidTovM, CenoM, EdIzId, NDS).ToString() + "," + CenoM.ToString(CultureInfo.InvariantCulture) + "," + RecCount.ToString() + ",'" + myDateTime.ToString("yyyy-MM-dd HH:mm:ss") + "',5,@edizmer,0,'',0,'" + myDateTime.ToString("yyyy-MM-dd HH:mm:ss") + "',@namevidTovM)", conn);
                                // Unit name looked up by id; a missing unit gives null, stored as
                                // an empty string.
                                cmd.Parameters.AddWithValue("@edizmer", Get_Edizmer(EdIzId) ?? "");
                                cmd.Parameters.AddWithValue("@namevidTovM", NamevidTovM);
                                cmd.ExecuteNonQuery();
                            }
                            else
                            {
                                // Next(23000) yields 0 to 22999; the loop below draws again while
                                // Check_NumDocM reports the number taken.
                                int NumDocM = rnd.Next(23000);
                                bool IsNumber = true;
                                while (IsNumber)
                                {
                                    // One COUNT query per draw, against the documents already in
                                    // the target database.
                                    IsNumber = Check_NumDocM(NumDocM);
                                    if (IsNumber) NumDocM = rnd.Next(23000);
                                }
                                // VidDocM 1, zero totals (RecalcItog may fill ItogoM later) and
                                // IdsklM 2 are fixed. The form's ID_p value goes into both
                                // IdPredprM and IdPredprMKor, and the code into both KodSklM and
                                // KodsklMKor.
                                cmd = new SqlCommand("INSERT INTO " + Db + "..DocMaloc(NumDocM, DateDocM, VidDocM, ItogoM, SumNDSM, ItogoIznos, idGrOperM, KodSklM, IdschetsubshetDtM, IdPredprM, IdPredprMKor, KodsklMKor, IdsklM) VALUES(" + NumDocM.ToString() + ",'" + myDateTime.ToString("yyyy-MM-dd HH:mm:ss") + "',1,0,0,0," + IdgroperM.ToString() + "," + TN.ToString() + "," + IdschetsubshetDtM.ToString() + ",@idPredpr,@idPredpr," + TN.ToString() + ",2)", conn);
                                cmd.Parameters.AddWithValue("@idPredpr", ID_p_textBox1.Text);
                                cmd.ExecuteNonQuery();
                                // The new document's id is read back by the same three keys.
                                RecCount = Get_idDocM(TN, IdgroperM, IdschetsubshetDtM);
                                // Same line insert as in the branch above, now pointing at the new
                                // document.
                                cmd = new SqlCommand("INSERT INTO " + Db + "..StringMaloc(CenoM, KolfM, DateVV, idIznos, KolMIzn, NDSM, DateOI, PNTM, CenoMOtpusk, idDocM, DateM, Idprizlog, Edizmer, SumNDSM, Artm, SumIzn, DateDocM, NamevidTovM) VALUES(" + CenoM.ToString(CultureInfo.InvariantCulture) + "," + KolfM.ToString(CultureInfo.InvariantCulture) + ",'" + DateVV.ToString("yyyy-MM-dd HH:mm:ss") + "',1,0,0,'" + myDateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'," + Get_PNTM(NamevidTovM, CenoM, EdIzId, NDS).ToString() + "," + CenoM.ToString(CultureInfo.InvariantCulture) + "," + RecCount.ToString() + ",'" + myDateTime.ToString("yyyy-MM-dd HH:mm:ss") + "',5,@edizmer,0,'',0,'" + myDateTime.ToString("yyyy-MM-dd HH:mm:ss") + "',@namevidTovM)", conn);
                                cmd.Parameters.AddWithValue("@edizmer", Get_Edizmer(EdIzId) ?? "");
                                cmd.Parameters.AddWithValue("@namevidTovM", NamevidTovM);
                                cmd.ExecuteNonQuery();
                            }
                            // All nine are cleared so later columns of this row cannot add a
                            // second line.
                            TN = -666;
                            FIO = "-666";
                            NamevidTovM = "-666";
                            CenoM = -666;
                            KolfM = -666;
                            EdIzId = -666;
                            IdgroperM = -666;
                            IdschetsubshetDtM = -666;
                            NDS = -666;
                        }
                    }
                }
                // Run once after all rows, while the connection is still open, and only when the
                // box is ticked.
                if (Recalc_ItogoM_checkBox1.Checked) RecalcItog();
                conn.Close();
                Test_data_richTextBox1.AppendText("Add_docStr -> OK!\r\n");
            }
            catch (Exception ex)
            {
                conn.Close();
                MessageBox.Show("Add_docStr!!!      " + ex.ToString());
                // Shows the product values being handled when the error happened.
                MessageBox.Show("Add_docStr!!!      " + NamevidTovM + ":" + CenoM.ToString() + ":" + EdIzId.ToString() + ":" + NDS.ToString());
            }
        }
        /// <summary>
        /// Returns PNT of the SprTovar product with exactly this name, price, unit and VAT, the
        /// same filter Add_products uses. Without a match ExecuteScalar returns null, the unboxing
        /// cast throws, and Add_docStr stops at that row.
        /// </summary>
        private int Get_PNTM(string NamevidTovM, double CenoM, int EdIzId, int NDS)
        {
            SqlCommand cmd = new SqlCommand("SELECT PNT FROM " + Db + "..SprTovar WHERE NameT = @nameT AND Ceno =" + CenoM.ToString(CultureInfo.InvariantCulture) + " AND EdIzId =" + EdIzId.ToString() + " AND NDS =" + NDS.ToString(), conn);
            cmd.Parameters.AddWithValue("@nameT", NamevidTovM);
            // When several products match, the first row the server yields is used.
            return (int)cmd.ExecuteScalar();
        }
        /// <summary>
        /// Returns the unit name for an id from the fixed maindatabase catalog, or null when no
        /// unit has that id; the caller turns null into an empty string.
        /// </summary>
        private string Get_Edizmer(int EdIzId)
        {
            SqlCommand cmd = new SqlCommand("SELECT Ediz FROM maindatabase..SprEdiz WHERE EdizId =" + EdIzId.ToString(), conn);
            return (string)cmd.ExecuteScalar();
        }
        /// <summary>
        /// Reports whether any document in the target database already uses this number; the
        /// connection must be open.
        /// </summary>
        private bool Check_NumDocM(int NumDocM)
        {
            SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM " + Db + "..DocMaloc WHERE NumDocM =" + NumDocM.ToString(), conn);
            int RecCount = (int)cmd.ExecuteScalar();
            // Any count above zero means taken.
            if (RecCount == 0) return false;
            else return true;
        }
        /// <summary>
        /// Returns the id of the document with this code, group and account. Several matches give
        /// the first row the server yields; none makes the unboxing cast throw.
        /// </summary>
        private int Get_idDocM(int TN, int IdgroperM, int IdschetsubshetDtM)
        {
            SqlCommand cmd = new SqlCommand("SELECT idDocM FROM " + Db + "..DocMaloc WHERE KodSklM =" + TN.ToString() + " AND IdgroperM =" + IdgroperM.ToString() + " AND IdschetsubshetDtM =" + IdschetsubshetDtM.ToString(), conn);
            return (int)cmd.ExecuteScalar();
        }
        private void RecalcItog()
        {
            // The correlated subquery sums the lines whose IdDocM equals the outer document's
            // IdDocM; IsNull turns the NULL sum of a document without lines into 0.
            SqlCommand cmd = new SqlCommand("UPDATE " + Db + "..DocMaloc SET ItogoM = IsNull((SELECT SUM(ROUND(CenoM * KolfM, 3)) FROM " + Db + "..StringMaloc WHERE " + Db + "..StringMaloc.IdDocM =" + Db + "..DocMaloc.IdDocM), 0)", conn);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Runs only normalization; the refresh button shows its result, and GO is still needed to
        /// write anything.
        /// </summary>
        private void Button1_Click(object sender, EventArgs e)
        {
            prepare_data_from_bksa();
        }
        /// <summary>
        /// Runs the SprMolM step alone, opening and closing the connection itself.
        /// </summary>
        private void Btn_GO_MOL_Click(object sender, EventArgs e)
        {
            Add_MOL();
        }
        /// <summary>
        /// Runs the product step alone; documents can be added later through GO.
        /// </summary>
        private void Btn_GO_PRODUCTS_Click(object sender, EventArgs e)
        {
            Add_products();
        }
    }
}
