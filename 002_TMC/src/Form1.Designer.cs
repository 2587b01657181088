namespace TMC {
    partial class Form1 {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора - не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent() {
            this.Database_textBox1 = new System.Windows.Forms.TextBox();
            this.Password_textBox1 = new System.Windows.Forms.TextBox();
            this.User_textBox1 = new System.Windows.Forms.TextBox();
            this.Port_textBox1 = new System.Windows.Forms.TextBox();
            this.Server_textBox1 = new System.Windows.Forms.TextBox();
            this.conn_button1 = new System.Windows.Forms.Button();
            this.Parse_file_button1 = new System.Windows.Forms.Button();
            this.Parse_file_textBox1 = new System.Windows.Forms.TextBox();
            this.Parse_file_button2 = new System.Windows.Forms.Button();
            this.Parse_file_richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.Show_RE_checkBox1 = new System.Windows.Forms.CheckBox();
            this.Refresh_log_button1 = new System.Windows.Forms.Button();
            this.Test_data_button1 = new System.Windows.Forms.Button();
            this.Test_data_richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.Get_EdIzId_button1 = new System.Windows.Forms.Button();
            this.Get_id1_button1 = new System.Windows.Forms.Button();
            this.kodSchet_textBox1 = new System.Windows.Forms.TextBox();
            this.kodSubSchet_textBox1 = new System.Windows.Forms.TextBox();
            this.Date_textBox1 = new System.Windows.Forms.TextBox();
            this.ID_p_textBox1 = new System.Windows.Forms.TextBox();
            this.ID_o_textBox1 = new System.Windows.Forms.TextBox();
            this.NDS_textBox1 = new System.Windows.Forms.TextBox();
            this.PrIznos_textBox1 = new System.Windows.Forms.TextBox();
            this.delete_button1 = new System.Windows.Forms.Button();
            this.Name_p_textBox1 = new System.Windows.Forms.TextBox();
            this.Ignore_FIO_checkBox1 = new System.Windows.Forms.CheckBox();
            this.Recalc_ItogoM_checkBox1 = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btn_GO_MOL = new System.Windows.Forms.Button();
            this.btn_GO_PRODUCTS = new System.Windows.Forms.Button();
            this.KodsklmPlusCheckBox = new System.Windows.Forms.CheckBox();
            this.textBoxOneDt = new System.Windows.Forms.TextBox();
            this.lblOneDt = new System.Windows.Forms.Label();
            this.anal_cbx = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // Database_textBox1
            // 
            this.Database_textBox1.Location = new System.Drawing.Point(12, 108);
            this.Database_textBox1.Name = "Database_textBox1";
            this.Database_textBox1.Size = new System.Drawing.Size(100, 20);
            this.Database_textBox1.TabIndex = 18;
            this.Database_textBox1.Text = "malocenka";
            // 
            // Password_textBox1
            // 
            this.Password_textBox1.Location = new System.Drawing.Point(12, 84);
            this.Password_textBox1.Name = "Password_textBox1";
            this.Password_textBox1.Size = new System.Drawing.Size(100, 20);
            this.Password_textBox1.TabIndex = 17;
            this.Password_textBox1.Text = "PASSWORD_PLACEHOLDER";
            // 
            // User_textBox1
            // 
            this.User_textBox1.Location = new System.Drawing.Point(12, 59);
            this.User_textBox1.Name = "User_textBox1";
            this.User_textBox1.Size = new System.Drawing.Size(100, 20);
            this.User_textBox1.TabIndex = 16;
            this.User_textBox1.Text = "dbuser";
            // 
            // Port_textBox1
            // 
            this.Port_textBox1.Location = new System.Drawing.Point(12, 35);
            this.Port_textBox1.Name = "Port_textBox1";
            this.Port_textBox1.Size = new System.Drawing.Size(100, 20);
            this.Port_textBox1.TabIndex = 15;
            this.Port_textBox1.Text = "1433";
            // 
            // Server_textBox1
            // 
            this.Server_textBox1.Location = new System.Drawing.Point(12, 11);
            this.Server_textBox1.Name = "Server_textBox1";
            this.Server_textBox1.Size = new System.Drawing.Size(100, 20);
            this.Server_textBox1.TabIndex = 14;
            this.Server_textBox1.Text = "192.168.66.15";
            // 
            // conn_button1
            // 
            this.conn_button1.Location = new System.Drawing.Point(12, 132);
            this.conn_button1.Name = "conn_button1";
            this.conn_button1.Size = new System.Drawing.Size(75, 21);
            this.conn_button1.TabIndex = 19;
            this.conn_button1.Text = "conn";
            this.conn_button1.UseVisualStyleBackColor = true;
            this.conn_button1.Click += new System.EventHandler(this.Conn_button1_Click);
            // 
            // Parse_file_button1
            // 
            this.Parse_file_button1.Location = new System.Drawing.Point(12, 191);
            this.Parse_file_button1.Name = "Parse_file_button1";
            this.Parse_file_button1.Size = new System.Drawing.Size(142, 23);
            this.Parse_file_button1.TabIndex = 22;
            this.Parse_file_button1.Text = "ВЫБРАТЬ ФАЙЛ";
            this.Parse_file_button1.UseVisualStyleBackColor = true;
            this.Parse_file_button1.Click += new System.EventHandler(this.Parse_file_button1_Click);
            // 
            // Parse_file_textBox1
            // 
            this.Parse_file_textBox1.Location = new System.Drawing.Point(12, 167);
            this.Parse_file_textBox1.Name = "Parse_file_textBox1";
            this.Parse_file_textBox1.ReadOnly = true;
            this.Parse_file_textBox1.Size = new System.Drawing.Size(142, 20);
            this.Parse_file_textBox1.TabIndex = 21;
            // 
            // Parse_file_button2
            // 
            this.Parse_file_button2.Location = new System.Drawing.Point(12, 220);
            this.Parse_file_button2.Name = "Parse_file_button2";
            this.Parse_file_button2.Size = new System.Drawing.Size(142, 23);
            this.Parse_file_button2.TabIndex = 20;
            this.Parse_file_button2.Text = "ЧИТАТЬ ФАЙЛ";
            this.Parse_file_button2.UseVisualStyleBackColor = true;
            this.Parse_file_button2.Click += new System.EventHandler(this.Parse_file_button2_Click);
            // 
            // Parse_file_richTextBox1
            // 
            this.Parse_file_richTextBox1.Location = new System.Drawing.Point(414, 11);
            this.Parse_file_richTextBox1.Name = "Parse_file_richTextBox1";
            this.Parse_file_richTextBox1.Size = new System.Drawing.Size(267, 311);
            this.Parse_file_richTextBox1.TabIndex = 23;
            this.Parse_file_richTextBox1.Text = "";
            // 
            // Show_RE_checkBox1
            // 
            this.Show_RE_checkBox1.AutoSize = true;
            this.Show_RE_checkBox1.Location = new System.Drawing.Point(414, 328);
            this.Show_RE_checkBox1.Name = "Show_RE_checkBox1";
            this.Show_RE_checkBox1.Size = new System.Drawing.Size(109, 17);
            this.Show_RE_checkBox1.TabIndex = 27;
            this.Show_RE_checkBox1.Text = "ПОКАЗАТЬ ЛОГ";
            this.Show_RE_checkBox1.UseVisualStyleBackColor = true;
            // 
            // Refresh_log_button1
            // 
            this.Refresh_log_button1.Location = new System.Drawing.Point(414, 350);
            this.Refresh_log_button1.Name = "Refresh_log_button1";
            this.Refresh_log_button1.Size = new System.Drawing.Size(142, 23);
            this.Refresh_log_button1.TabIndex = 28;
            this.Refresh_log_button1.Text = "ОБНОВИТЬ ЛОГ";
            this.Refresh_log_button1.UseVisualStyleBackColor = true;
            this.Refresh_log_button1.Click += new System.EventHandler(this.Refresh_log_button1_Click);
            // 
            // Test_data_button1
            // 
            this.Test_data_button1.ForeColor = System.Drawing.Color.Green;
            this.Test_data_button1.Location = new System.Drawing.Point(717, 359);
            this.Test_data_button1.Name = "Test_data_button1";
            this.Test_data_button1.Size = new System.Drawing.Size(75, 23);
            this.Test_data_button1.TabIndex = 29;
            this.Test_data_button1.Text = "GO";
            this.Test_data_button1.UseVisualStyleBackColor = true;
            this.Test_data_button1.Click += new System.EventHandler(this.Test_data_button1_Click);
            // 
            // Test_data_richTextBox1
            // 
            this.Test_data_richTextBox1.Location = new System.Drawing.Point(717, 11);
            this.Test_data_richTextBox1.Name = "Test_data_richTextBox1";
            this.Test_data_richTextBox1.Size = new System.Drawing.Size(312, 334);
            this.Test_data_richTextBox1.TabIndex = 30;
            this.Test_data_richTextBox1.Text = "";
            // 
            // Get_EdIzId_button1
            // 
            this.Get_EdIzId_button1.Location = new System.Drawing.Point(12, 286);
            this.Get_EdIzId_button1.Name = "Get_EdIzId_button1";
            this.Get_EdIzId_button1.Size = new System.Drawing.Size(184, 21);
            this.Get_EdIzId_button1.TabIndex = 31;
            this.Get_EdIzId_button1.Text = "СПИСОК Get_EdIzId";
            this.Get_EdIzId_button1.UseVisualStyleBackColor = true;
            this.Get_EdIzId_button1.Click += new System.EventHandler(this.Get_EdIzId_button1_Click);
            // 
            // Get_id1_button1
            // 
            this.Get_id1_button1.Location = new System.Drawing.Point(12, 313);
            this.Get_id1_button1.Name = "Get_id1_button1";
            this.Get_id1_button1.Size = new System.Drawing.Size(184, 21);
            this.Get_id1_button1.TabIndex = 32;
            this.Get_id1_button1.Text = "ПОЛУЧИТЬ АНАЛИТИКУ Get_id1";
            this.Get_id1_button1.UseVisualStyleBackColor = true;
            this.Get_id1_button1.Click += new System.EventHandler(this.Get_id1_button1_Click);
            // 
            // kodSchet_textBox1
            // 
            this.kodSchet_textBox1.Location = new System.Drawing.Point(12, 340);
            this.kodSchet_textBox1.Name = "kodSchet_textBox1";
            this.kodSchet_textBox1.Size = new System.Drawing.Size(100, 20);
            this.kodSchet_textBox1.TabIndex = 33;
            this.kodSchet_textBox1.Text = "СЧЁТ";
            // 
            // kodSubSchet_textBox1
            // 
            this.kodSubSchet_textBox1.Location = new System.Drawing.Point(12, 364);
            this.kodSubSchet_textBox1.Name = "kodSubSchet_textBox1";
            this.kodSubSchet_textBox1.Size = new System.Drawing.Size(100, 20);
            this.kodSubSchet_textBox1.TabIndex = 34;
            this.kodSubSchet_textBox1.Text = "СУБСЧЁТ";
            // 
            // Date_textBox1
            // 
            this.Date_textBox1.Location = new System.Drawing.Point(166, 11);
            this.Date_textBox1.Name = "Date_textBox1";
            this.Date_textBox1.Size = new System.Drawing.Size(100, 20);
            this.Date_textBox1.TabIndex = 35;
            // 
            // ID_p_textBox1
            // 
            this.ID_p_textBox1.Location = new System.Drawing.Point(198, 59);
            this.ID_p_textBox1.Name = "ID_p_textBox1";
            this.ID_p_textBox1.Size = new System.Drawing.Size(100, 20);
            this.ID_p_textBox1.TabIndex = 36;
            this.ID_p_textBox1.Text = "322";
            // 
            // ID_o_textBox1
            // 
            this.ID_o_textBox1.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.ID_o_textBox1.Location = new System.Drawing.Point(198, 35);
            this.ID_o_textBox1.Name = "ID_o_textBox1";
            this.ID_o_textBox1.Size = new System.Drawing.Size(100, 20);
            this.ID_o_textBox1.TabIndex = 37;
            this.ID_o_textBox1.Text = "ID OPER... -";
            // 
            // NDS_textBox1
            // 
            this.NDS_textBox1.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.NDS_textBox1.Location = new System.Drawing.Point(198, 84);
            this.NDS_textBox1.Name = "NDS_textBox1";
            this.NDS_textBox1.Size = new System.Drawing.Size(100, 20);
            this.NDS_textBox1.TabIndex = 38;
            this.NDS_textBox1.Text = "NDS... -";
            // 
            // PrIznos_textBox1
            // 
            this.PrIznos_textBox1.Location = new System.Drawing.Point(198, 108);
            this.PrIznos_textBox1.Name = "PrIznos_textBox1";
            this.PrIznos_textBox1.Size = new System.Drawing.Size(100, 20);
            this.PrIznos_textBox1.TabIndex = 39;
            this.PrIznos_textBox1.Text = "0";
            // 
            // delete_button1
            // 
            this.delete_button1.ForeColor = System.Drawing.Color.Red;
            this.delete_button1.Location = new System.Drawing.Point(788, 388);
            this.delete_button1.Name = "delete_button1";
            this.delete_button1.Size = new System.Drawing.Size(327, 21);
            this.delete_button1.TabIndex = 40;
            this.delete_button1.Text = "ОЧИСТКА МОЛ, ТОВАРОВ, ДОКУМЕНТОВ, tbGrOper";
            this.delete_button1.UseVisualStyleBackColor = true;
            this.delete_button1.Click += new System.EventHandler(this.Delete_button1_Click);
            // 
            // Name_p_textBox1
            // 
            this.Name_p_textBox1.Location = new System.Drawing.Point(198, 133);
            this.Name_p_textBox1.Name = "Name_p_textBox1";
            this.Name_p_textBox1.Size = new System.Drawing.Size(186, 20);
            this.Name_p_textBox1.TabIndex = 41;
            this.Name_p_textBox1.Text = "Образцовое предприятие";
            // 
            // Ignore_FIO_checkBox1
            // 
            this.Ignore_FIO_checkBox1.AutoSize = true;
            this.Ignore_FIO_checkBox1.Location = new System.Drawing.Point(198, 157);
            this.Ignore_FIO_checkBox1.Name = "Ignore_FIO_checkBox1";
            this.Ignore_FIO_checkBox1.Size = new System.Drawing.Size(190, 17);
            this.Ignore_FIO_checkBox1.TabIndex = 42;
            this.Ignore_FIO_checkBox1.Text = "Проверять МОЛ по КОД + ФИО";
            this.Ignore_FIO_checkBox1.UseVisualStyleBackColor = true;
            // 
            // Recalc_ItogoM_checkBox1
            // 
            this.Recalc_ItogoM_checkBox1.AutoSize = true;
            this.Recalc_ItogoM_checkBox1.Checked = true;
            this.Recalc_ItogoM_checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.Recalc_ItogoM_checkBox1.Location = new System.Drawing.Point(198, 179);
            this.Recalc_ItogoM_checkBox1.Name = "Recalc_ItogoM_checkBox1";
            this.Recalc_ItogoM_checkBox1.Size = new System.Drawing.Size(99, 17);
            this.Recalc_ItogoM_checkBox1.TabIndex = 43;
            this.Recalc_ItogoM_checkBox1.Text = "Recalc_ItogoM";
            this.Recalc_ItogoM_checkBox1.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(198, 231);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(148, 21);
            this.button1.TabIndex = 44;
            this.button1.Text = "prepare_bksa";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.Button1_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(272, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(139, 13);
            this.label1.TabIndex = 45;
            this.label1.Text = "ДАТА ВВОДА ОСТАТКОВ";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(304, 110);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 13);
            this.label2.TabIndex = 46;
            this.label2.Text = "PR_IZN";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(304, 62);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(47, 13);
            this.label3.TabIndex = 47;
            this.label3.Text = "IdPredpr";
            // 
            // btn_GO_MOL
            // 
            this.btn_GO_MOL.Location = new System.Drawing.Point(1040, 35);
            this.btn_GO_MOL.Name = "btn_GO_MOL";
            this.btn_GO_MOL.Size = new System.Drawing.Size(75, 21);
            this.btn_GO_MOL.TabIndex = 48;
            this.btn_GO_MOL.Text = "GO_MOL";
            this.btn_GO_MOL.UseVisualStyleBackColor = true;
            this.btn_GO_MOL.Click += new System.EventHandler(this.Btn_GO_MOL_Click);
            // 
            // btn_GO_PRODUCTS
            // 
            this.btn_GO_PRODUCTS.Location = new System.Drawing.Point(1040, 62);
            this.btn_GO_PRODUCTS.Name = "btn_GO_PRODUCTS";
            this.btn_GO_PRODUCTS.Size = new System.Drawing.Size(75, 21);
            this.btn_GO_PRODUCTS.TabIndex = 49;
            this.btn_GO_PRODUCTS.Text = "GO_PRODUCTS";
            this.btn_GO_PRODUCTS.UseVisualStyleBackColor = true;
            this.btn_GO_PRODUCTS.Click += new System.EventHandler(this.Btn_GO_PRODUCTS_Click);
            // 
            // KodsklmPlusCheckBox
            // 
            this.KodsklmPlusCheckBox.AutoSize = true;
            this.KodsklmPlusCheckBox.Location = new System.Drawing.Point(198, 197);
            this.KodsklmPlusCheckBox.Name = "KodsklmPlusCheckBox";
            this.KodsklmPlusCheckBox.Size = new System.Drawing.Size(104, 17);
            this.KodsklmPlusCheckBox.TabIndex = 50;
            this.KodsklmPlusCheckBox.Text = "KodSklm + 6666";
            this.KodsklmPlusCheckBox.UseVisualStyleBackColor = true;
            // 
            // textBoxOneDt
            // 
            this.textBoxOneDt.Location = new System.Drawing.Point(308, 302);
            this.textBoxOneDt.Name = "textBoxOneDt";
            this.textBoxOneDt.Size = new System.Drawing.Size(100, 20);
            this.textBoxOneDt.TabIndex = 51;
            // 
            // lblOneDt
            // 
            this.lblOneDt.AutoSize = true;
            this.lblOneDt.Location = new System.Drawing.Point(244, 309);
            this.lblOneDt.Name = "lblOneDt";
            this.lblOneDt.Size = new System.Drawing.Size(58, 13);
            this.lblOneDt.TabIndex = 52;
            this.lblOneDt.Text = "Один счёт";
            // 
            // anal_cbx
            // 
            this.anal_cbx.AutoSize = true;
            this.anal_cbx.Location = new System.Drawing.Point(328, 197);
            this.anal_cbx.Name = "anal_cbx";
            this.anal_cbx.Size = new System.Drawing.Size(69, 17);
            this.anal_cbx.TabIndex = 53;
            this.anal_cbx.Text = "anal_cbx";
            this.anal_cbx.UseVisualStyleBackColor = true;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1166, 418);
            this.Controls.Add(this.anal_cbx);
            this.Controls.Add(this.lblOneDt);
            this.Controls.Add(this.textBoxOneDt);
            this.Controls.Add(this.KodsklmPlusCheckBox);
            this.Controls.Add(this.btn_GO_PRODUCTS);
            this.Controls.Add(this.btn_GO_MOL);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.Recalc_ItogoM_checkBox1);
            this.Controls.Add(this.Ignore_FIO_checkBox1);
            this.Controls.Add(this.Name_p_textBox1);
            this.Controls.Add(this.delete_button1);
            this.Controls.Add(this.PrIznos_textBox1);
            this.Controls.Add(this.NDS_textBox1);
            this.Controls.Add(this.ID_o_textBox1);
            this.Controls.Add(this.ID_p_textBox1);
            this.Controls.Add(this.Date_textBox1);
            this.Controls.Add(this.kodSubSchet_textBox1);
            this.Controls.Add(this.kodSchet_textBox1);
            this.Controls.Add(this.Get_id1_button1);
            this.Controls.Add(this.Get_EdIzId_button1);
            this.Controls.Add(this.Test_data_richTextBox1);
            this.Controls.Add(this.Test_data_button1);
            this.Controls.Add(this.Refresh_log_button1);
            this.Controls.Add(this.Show_RE_checkBox1);
            this.Controls.Add(this.Parse_file_richTextBox1);
            this.Controls.Add(this.Parse_file_button1);
            this.Controls.Add(this.Parse_file_textBox1);
            this.Controls.Add(this.Parse_file_button2);
            this.Controls.Add(this.conn_button1);
            this.Controls.Add(this.Database_textBox1);
            this.Controls.Add(this.Password_textBox1);
            this.Controls.Add(this.User_textBox1);
            this.Controls.Add(this.Port_textBox1);
            this.Controls.Add(this.Server_textBox1);
            this.Name = "Form1";
            this.Text = "TMC";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox Database_textBox1;
        private System.Windows.Forms.TextBox Password_textBox1;
        private System.Windows.Forms.TextBox User_textBox1;
        private System.Windows.Forms.TextBox Port_textBox1;
        private System.Windows.Forms.TextBox Server_textBox1;
        private System.Windows.Forms.Button conn_button1;
        private System.Windows.Forms.Button Parse_file_button1;
        private System.Windows.Forms.TextBox Parse_file_textBox1;
        private System.Windows.Forms.Button Parse_file_button2;
        private System.Windows.Forms.RichTextBox Parse_file_richTextBox1;
        private System.Windows.Forms.CheckBox Show_RE_checkBox1;
        private System.Windows.Forms.Button Refresh_log_button1;
        private System.Windows.Forms.Button Test_data_button1;
        private System.Windows.Forms.RichTextBox Test_data_richTextBox1;
        private System.Windows.Forms.Button Get_EdIzId_button1;
        private System.Windows.Forms.Button Get_id1_button1;
        private System.Windows.Forms.TextBox kodSchet_textBox1;
        private System.Windows.Forms.TextBox kodSubSchet_textBox1;
        private System.Windows.Forms.TextBox Date_textBox1;
        private System.Windows.Forms.TextBox ID_p_textBox1;
        private System.Windows.Forms.TextBox ID_o_textBox1;
        private System.Windows.Forms.TextBox NDS_textBox1;
        private System.Windows.Forms.TextBox PrIznos_textBox1;
        private System.Windows.Forms.Button delete_button1;
        private System.Windows.Forms.TextBox Name_p_textBox1;
        private System.Windows.Forms.CheckBox Ignore_FIO_checkBox1;
        private System.Windows.Forms.CheckBox Recalc_ItogoM_checkBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btn_GO_MOL;
        private System.Windows.Forms.Button btn_GO_PRODUCTS;
        private System.Windows.Forms.CheckBox KodsklmPlusCheckBox;
        private System.Windows.Forms.TextBox textBoxOneDt;
        private System.Windows.Forms.Label lblOneDt;
        private System.Windows.Forms.CheckBox anal_cbx;
    }
}
