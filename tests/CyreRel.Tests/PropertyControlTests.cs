using System;
using System.IO;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Xunit;

namespace CyreRel.Tests
{
    public class PropertyControlTests
    {
        private const string Project = "INSERT INTO B_工程项目信息表 VALUES ('城南综合楼', '甲设计院', '乙造价所'), ('第二项目', '丙', '丁');";
        private const string Version = "INSERT INTO S_版本描述表 VALUES (2, '旧版'), (1, 'V3.2');";
        private const string SubProjects = "INSERT INTO B_单项工程基本信息表 VALUES"
            + " (1, '主楼', '张审', '李编', '王设', '2026-03-05', '赵负责', '甲建设', 0),"
            + " (2, '旧楼', '删审', '删编', '删设', '2020-01-01', '删负责', '删建设', 1),"
            + " (3, '附楼', '周审', '吴编', '郑设', '2025-11-20', '钱负责', '乙建设', 0);";

        /// <summary>
        /// Makes a project file from stubs/schema.sql and the given rows.
        /// </summary>
        private static string MakeDatabase(string rows)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mdb");
            string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/schema.sql"));
            using (SqliteConnection cnn = new SqliteConnection("Data Source=" + path))
            {
                cnn.Open();
                using (SqliteCommand cmd = new SqliteCommand(schema + rows, cnn))
                    cmd.ExecuteNonQuery();
            }
            return path;
        }

        /// <summary>
        /// Runs the action and closes any message box it shows; returns the last box's title, or null.
        /// </summary>
        private static string CloseBoxes(Action action)
        {
            string title = null;
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate(object sender, EventArgs e)
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Modal)
                    {
                        title = form.Text;
                        form.Close();
                        return;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return title;
        }

        private static PropertyControl Load(string path, out string boxTitle)
        {
            PropertyControl page = new PropertyControl();
            page.FileName = path;
            boxTitle = CloseBoxes(page.LoadInitialValue);
            return page;
        }

        private static string Text(Control page, string name)
        {
            return page.Controls[name].Text;
        }

        [Fact]
        public void LoadShowsProjectVersionAndFirstSubProject()
        {
            string boxTitle;
            PropertyControl page = Load(MakeDatabase(Project + Version + SubProjects), out boxTitle);
            Assert.Null(boxTitle);
            Assert.Equal("城南综合楼", Text(page, "textBoxItem"));
            Assert.Equal("甲设计院", Text(page, "textBox设计单位"));
            Assert.Equal("乙造价所", Text(page, "textBox编制单位"));
            Assert.Equal("V3.2", Text(page, "textBoxVer"));
            ComboBox combo = (ComboBox)page.Controls["comboBoxProject"];
            Assert.Equal(2, combo.Items.Count);
            Assert.Equal("主楼", combo.Text);
            Assert.Equal("张审", Text(page, "textBox审核人"));
            Assert.Equal("李编", Text(page, "textBox编制人"));
            Assert.Equal("王设", Text(page, "textBox设计人"));
            Assert.Equal("赵负责", Text(page, "textBox负责人"));
            Assert.Equal("甲建设", Text(page, "textBox单项建设单位"));
            Assert.Equal("2026年03月05日", Text(page, "textBox编制时间"));
        }

        [Fact]
        public void SwitchShowsTheChosenSubProject()
        {
            string boxTitle;
            PropertyControl page = Load(MakeDatabase(Project + Version + SubProjects), out boxTitle);
            ((ComboBox)page.Controls["comboBoxProject"]).SelectedIndex = 1;
            Assert.Equal("周审", Text(page, "textBox审核人"));
            Assert.Equal("吴编", Text(page, "textBox编制人"));
            Assert.Equal("郑设", Text(page, "textBox设计人"));
            Assert.Equal("钱负责", Text(page, "textBox负责人"));
            Assert.Equal("乙建设", Text(page, "textBox单项建设单位"));
            Assert.Equal("2025年11月20日", Text(page, "textBox编制时间"));
        }

        [Fact]
        public void MissingVersionLeavesVersionBlankAndShowsProject()
        {
            string boxTitle;
            PropertyControl page = Load(MakeDatabase(Project + SubProjects), out boxTitle);
            Assert.Null(boxTitle);
            Assert.Equal("", Text(page, "textBoxVer"));
            Assert.Equal("城南综合楼", Text(page, "textBoxItem"));
        }

        [Fact]
        public void SubProjectWithoutDateShowsItsOwnFields()
        {
            string boxTitle;
            PropertyControl page = Load(MakeDatabase(Project + Version + SubProjects
                + "UPDATE B_单项工程基本信息表 SET 编制日期 = NULL WHERE 单项工程ID = 3;"), out boxTitle);
            string switchTitle = CloseBoxes(delegate { ((ComboBox)page.Controls["comboBoxProject"]).SelectedIndex = 1; });
            Assert.Null(switchTitle);
            Assert.Equal("", Text(page, "textBox编制时间"));
            Assert.Equal("钱负责", Text(page, "textBox负责人"));
            Assert.Equal("乙建设", Text(page, "textBox单项建设单位"));
        }

        [Fact]
        public void MissingFileShowsErrorBoxAndMakesNoFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mdb");
            string boxTitle;
            Load(path, out boxTitle);
            Assert.Equal("错误", boxTitle);
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void StartLoadsTheFileAndOkCloses()
        {
            string path = MakeDatabase(Project + Version + SubProjects);
            string shownName = null;
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate(object sender, EventArgs e)
            {
                if (Application.OpenForms.Count == 0)
                    return;
                timer.Stop();
                Form form = Application.OpenForms[0];
                shownName = form.Controls[0].Controls["textBoxItem"].Text;
                foreach (Control control in form.Controls)
                {
                    if (control.Text == "确定")
                        ((Button)control).PerformClick();
                }
            };
            timer.Start();
            typeof(PropertyControl).Assembly.EntryPoint.Invoke(null, new object[] { new string[] { path } });
            timer.Dispose();
            Assert.Equal("城南综合楼", shownName);
            Assert.Empty(Application.OpenForms);
        }
    }
}
