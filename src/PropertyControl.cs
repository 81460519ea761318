/*
 * A WinForms user control that shows read-only project properties from an Access database file.
 * LoadInitialValue opens the file named by FileName through the Jet OLE DB provider. It loads the
 * non-deleted single-project rows into m_dt, binds them to the drop-down, and fills the version
 * and project-level boxes. When the drop-down selection changes, the handler copies that row's
 * people, date and builder fields into the other boxes. FileName must be set before
 * LoadInitialValue runs.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;

namespace CyreRel
{
    internal sealed class PropertyControl : UserControl
    {
        private TextBox textBoxItem;
        private ComboBox comboBoxProject;
        private TextBox textBoxVer;
        private TextBox textBox设计单位;
        private TextBox textBox编制单位;
        private TextBox textBox负责人;
        private TextBox textBox设计人;
        private TextBox textBox审核人;
        private TextBox textBox编制人;
        private TextBox textBox编制时间;
        private TextBox textBox单项建设单位;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Rows bound to comboBoxProject; the selection handler indexes it by SelectedIndex, so its
        /// row order must match the drop-down's order.
        /// </summary>
        private DataTable m_dt;
        private string fileName;

        public PropertyControl()
        {
            m_dt = null;
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                if (m_dt != null)
                    m_dt.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.textBoxItem = new TextBox();
            this.comboBoxProject = new ComboBox();
            this.textBoxVer = new TextBox();
            this.textBox设计单位 = new TextBox();
            this.textBox编制单位 = new TextBox();
            this.textBox负责人 = new TextBox();
            this.textBox设计人 = new TextBox();
            this.textBox审核人 = new TextBox();
            this.textBox编制人 = new TextBox();
            this.textBox编制时间 = new TextBox();
            this.textBox单项建设单位 = new TextBox();
            Label label1 = new Label();
            Label label2 = new Label();
            Label label3 = new Label();
            Label label5 = new Label();
            Label label6 = new Label();
            Label label7 = new Label();
            Label label8 = new Label();
            Label label9 = new Label();
            Label label10 = new Label();
            Label label11 = new Label();
            Label label12 = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(3, 14);
            label1.Name = "label1";
            label1.Size = new Size(59, 12);
            label1.TabIndex = 0;
            label1.Text = "项目名称:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(3, 95);
            label2.Name = "label2";
            label2.Size = new Size(59, 12);
            label2.TabIndex = 6;
            label2.Text = "单项工程:";
            // 
            // label3
            // 
            label3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            label3.AutoSize = true;
            label3.Location = new Point(3, 423);
            label3.Name = "label3";
            label3.Size = new Size(59, 12);
            label3.TabIndex = 20;
            label3.Text = "工程版本:";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new Point(3, 41);
            label5.Name = "label5";
            label5.Size = new Size(59, 12);
            label5.TabIndex = 2;
            label5.Text = "设计单位:";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new Point(3, 68);
            label6.Name = "label6";
            label6.Size = new Size(59, 12);
            label6.TabIndex = 4;
            label6.Text = "编制单位:";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new Point(3, 121);
            label7.Name = "label7";
            label7.Size = new Size(47, 12);
            label7.TabIndex = 8;
            label7.Text = "负责人:";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new Point(3, 148);
            label8.Name = "label8";
            label8.Size = new Size(47, 12);
            label8.TabIndex = 10;
            label8.Text = "设计人:";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new Point(3, 175);
            label9.Name = "label9";
            label9.Size = new Size(47, 12);
            label9.TabIndex = 12;
            label9.Text = "审核人:";
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new Point(3, 202);
            label10.Name = "label10";
            label10.Size = new Size(47, 12);
            label10.TabIndex = 14;
            label10.Text = "编制人:";
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new Point(3, 229);
            label11.Name = "label11";
            label11.Size = new Size(59, 12);
            label11.TabIndex = 16;
            label11.Text = "编制日期:";
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Location = new Point(3, 256);
            label12.Name = "label12";
            label12.Size = new Size(59, 12);
            label12.TabIndex = 18;
            label12.Text = "建设单位:";
            // 
            // textBoxItem
            // 
            this.textBoxItem.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxItem.Location = new Point(68, 11);
            this.textBoxItem.Name = "textBoxItem";
            this.textBoxItem.ReadOnly = true;
            this.textBoxItem.Size = new Size(262, 21);
            this.textBoxItem.TabIndex = 1;
            // 
            // comboBoxProject
            // 
            this.comboBoxProject.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboBoxProject.DisplayMember = "工程名称";
            this.comboBoxProject.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxProject.FormattingEnabled = true;
            this.comboBoxProject.Location = new Point(68, 92);
            this.comboBoxProject.MaxDropDownItems = 100;
            this.comboBoxProject.Name = "comboBoxProject";
            this.comboBoxProject.Size = new Size(262, 20);
            this.comboBoxProject.TabIndex = 7;
            this.comboBoxProject.ValueMember = "单项工程ID";
            this.comboBoxProject.SelectedIndexChanged += new EventHandler(this.comboBoxProject_SelectedIndexChanged);
            // 
            // textBoxVer
            // 
            this.textBoxVer.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxVer.Location = new Point(68, 420);
            this.textBoxVer.Name = "textBoxVer";
            this.textBoxVer.ReadOnly = true;
            this.textBoxVer.Size = new Size(262, 21);
            this.textBoxVer.TabIndex = 21;
            // 
            // textBox设计单位
            // 
            this.textBox设计单位.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBox设计单位.Location = new Point(68, 38);
            this.textBox设计单位.Name = "textBox设计单位";
            this.textBox设计单位.ReadOnly = true;
            this.textBox设计单位.Size = new Size(262, 21);
            this.textBox设计单位.TabIndex = 3;
            // 
            // textBox编制单位
            // 
            this.textBox编制单位.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBox编制单位.Location = new Point(68, 65);
            this.textBox编制单位.Name = "textBox编制单位";
            this.textBox编制单位.ReadOnly = true;
            this.textBox编制单位.Size = new Size(262, 21);
            this.textBox编制单位.TabIndex = 5;
            // 
            // textBox负责人
            // 
            this.textBox负责人.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBox负责人.Location = new Point(68, 118);
            this.textBox负责人.Name = "textBox负责人";
            this.textBox负责人.ReadOnly = true;
            this.textBox负责人.Size = new Size(262, 21);
            this.textBox负责人.TabIndex = 9;
            // 
            // textBox设计人
            // 
            this.textBox设计人.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBox设计人.Location = new Point(68, 145);
            this.textBox设计人.Name = "textBox设计人";
            this.textBox设计人.ReadOnly = true;
            this.textBox设计人.Size = new Size(262, 21);
            this.textBox设计人.TabIndex = 11;
            // 
            // textBox审核人
            // 
            this.textBox审核人.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBox审核人.Location = new Point(68, 172);
            this.textBox审核人.Name = "textBox审核人";
            this.textBox审核人.ReadOnly = true;
            this.textBox审核人.Size = new Size(262, 21);
            this.textBox审核人.TabIndex = 13;
            // 
            // textBox编制人
            // 
            this.textBox编制人.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBox编制人.Location = new Point(68, 199);
            this.textBox编制人.Name = "textBox编制人";
            this.textBox编制人.ReadOnly = true;
            this.textBox编制人.Size = new Size(262, 21);
            this.textBox编制人.TabIndex = 15;
            // 
            // textBox编制时间
            // 
            this.textBox编制时间.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBox编制时间.Location = new Point(68, 226);
            this.textBox编制时间.Name = "textBox编制时间";
            this.textBox编制时间.ReadOnly = true;
            this.textBox编制时间.Size = new Size(262, 21);
            this.textBox编制时间.TabIndex = 17;
            // 
            // textBox单项建设单位
            // 
            this.textBox单项建设单位.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBox单项建设单位.Location = new Point(68, 253);
            this.textBox单项建设单位.Name = "textBox单项建设单位";
            this.textBox单项建设单位.ReadOnly = true;
            this.textBox单项建设单位.Size = new Size(262, 21);
            this.textBox单项建设单位.TabIndex = 19;
            // 
            // PropertyControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxProject);
            this.Controls.Add(this.textBoxVer);
            this.Controls.Add(this.textBox单项建设单位);
            this.Controls.Add(this.textBox编制时间);
            this.Controls.Add(this.textBox编制人);
            this.Controls.Add(label12);
            this.Controls.Add(this.textBox审核人);
            this.Controls.Add(label11);
            this.Controls.Add(this.textBox设计人);
            this.Controls.Add(label10);
            this.Controls.Add(this.textBox负责人);
            this.Controls.Add(label9);
            this.Controls.Add(this.textBox编制单位);
            this.Controls.Add(label8);
            this.Controls.Add(this.textBox设计单位);
            this.Controls.Add(label7);
            this.Controls.Add(label6);
            this.Controls.Add(this.textBoxItem);
            this.Controls.Add(label5);
            this.Controls.Add(label3);
            this.Controls.Add(label2);
            this.Controls.Add(label1);
            this.Name = "PropertyControl";
            this.Size = new Size(333, 444);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public void LoadInitialValue()
        {
            // FileName goes into Data Source as is; a null FileName formats as an empty string.
            string connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Password=;User ID=Admin;Data Source={0};Mode=Share Deny None;Extended Properties=;Jet OLEDB:System database=;Jet OLEDB:Registry Path=;Jet OLEDB:Database Password={1};Jet OLEDB:Engine Type=5;Jet OLEDB:Database Locking Mode=1;Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Global Bulk Transactions=1;Jet OLEDB:New Database Password=;Jet OLEDB:Create System Database=False;Jet OLEDB:Encrypt Database=False;Jet OLEDB:Don't Copy Locale on Compact=False;Jet OLEDB:Compact Without Replica Repair=False;Jet OLEDB:SFP=False", FileName, "");
            using (OleDbConnection cnn = new OleDbConnection(connectionString))
            {
                try
                {
                    cnn.Open();
                    // m_dt is assigned before binding so that the selection handler, which can run
                    // during binding, reads the new table.
                    m_dt = new DataTable();
                    using (OleDbDataAdapter da = new OleDbDataAdapter("Select * From B_单项工程基本信息表 Where 删除标记=0", cnn))
                    {
                        da.Fill(m_dt);
                        comboBoxProject.DataSource = m_dt;
                        // The adapter's command is reused on the same connection; since the
                        // connection was opened beforehand, Fill leaves it open for these later
                        // queries.
                        da.SelectCommand.CommandText = "Select 版本字串 From S_版本描述表 Where IID=1";
                        // Convert.ToString turns a null or DBNull scalar into an empty string
                        // rather than throwing.
                        textBoxVer.Text = Convert.ToString(da.SelectCommand.ExecuteScalar());
                        da.SelectCommand.CommandText = "Select * From B_工程项目信息表";
                        using (OleDbDataReader dr = da.SelectCommand.ExecuteReader())
                        {
                            // Only the first project-info row is used; with no rows, the three
                            // boxes keep their previous text.
                            if (dr.Read())
                            {
                                textBoxItem.Text = dr["项目名称"].ToString();
                                textBox设计单位.Text = dr["设计单位"].ToString();
                                textBox编制单位.Text = dr["编制单位"].ToString();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure in opening, querying or reading columns ends loading here,
                    // leaving the earlier boxes filled.
                    MessageBox.Show(this,e.Message ,"错误");
                }
            }
        }

        /// <summary>
        /// 设置应用属性值
        /// </summary>
        public void SetOnApply()
        {
            //无可设置项
        }

        /// <summary>
        /// 单项工程切换事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxProject_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                int n = comboBoxProject.SelectedIndex;
                // The index is -1 when nothing is selected, for example when the bound table has
                // no rows.
                if (n == -1)
                    return;
                DataRow dr = m_dt.Rows[n];
                textBox审核人.Text = dr["审核人"].ToString();
                textBox编制人.Text = dr["编制人"].ToString();
                textBox设计人.Text = dr["设计人"].ToString();
                // A null compile date leaves the box blank.
                textBox编制时间.Text = dr.IsNull("编制日期") ? "" : Convert.ToDateTime(dr["编制日期"]).ToString("yyyy年MM月dd日");
                // The 负责人 box is filled from the 设计负责人 column.
                textBox负责人.Text = dr["设计负责人"].ToString();
                textBox单项建设单位.Text = dr["建设单位"].ToString();
            }
            catch (Exception selectException)
            {
                // A missing column stops the copy partway, so the boxes set before it keep the new
                // row's values.
                MessageBox.Show(this, selectException.Message, "错误");
            }

        }
    }
}
