/*
 * Builds throwaway SQLite project files from stubs/schema.sql, loads them into a PropertyControl
 * and checks its child text boxes by control name. Any modal form shown while loading or switching
 * sub-projects is closed by a WinForms timer, and its title is returned so a test can assert that
 * no error box appeared. The last test starts the program's entry point on a file and presses OK
 * from a timer.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Xunit;

namespace CyreRel.Tests
{
    public class PropertyControlTests
    {
        /// <summary>
        /// Makes a project file from stubs/schema.sql with two projects, a version of IID 2 (and of IID 1
        /// when asked), and the sub-projects 主楼, a deleted 旧楼 and 附楼 with the given 编制日期.
        /// </summary>
        private static string MakeDatabase(bool withVersion, object 附楼编制日期)
        {
            // A fresh name per call keeps tests from sharing a database; the .mdb extension does
            // not change the SQLite format.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mdb");
            // The path climbs five folders from the test output directory, so it depends on the
            // binaries sitting that deep below the repository root.
            string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/schema.sql"));
            using (SqliteConnection cnn = new SqliteConnection("Data Source=" + path))
            {
                cnn.Open();
                using (SqliteCommand cmd = new SqliteCommand(schema, cnn))
                    cmd.ExecuteNonQuery();
                Insert(cnn, "B_工程项目信息表", "城南综合楼", "甲设计院", "乙造价所");
                Insert(cnn, "B_工程项目信息表", "第二项目", "丙", "丁");
                // The IID 2 row is always present; the tests expect textBoxVer to show the IID 1
                // row's text and to stay empty when only IID 2 exists.
                Insert(cnn, "S_版本描述表", 2, "旧版");
                if (withVersion)
                    Insert(cnn, "S_版本描述表", 1, "V3.2");
                // Values follow the table's column order, since Insert names no columns; the last
                // value marks the row deleted, and a row with 1 is left out of the combo box.
                Insert(cnn, "B_单项工程基本信息表", 1, "主楼", "张审", "李编", "王设", new DateTime(2026, 3, 5), "赵负责", "甲建设", 0);
                Insert(cnn, "B_单项工程基本信息表", 2, "旧楼", "删审", "删编", "删设", new DateTime(2020, 1, 1), "删负责", "删建设", 1);
                // Passing DBNull.Value leaves this sub-project's date column null.
                Insert(cnn, "B_单项工程基本信息表", 3, "附楼", "周审", "吴编", "郑设", 附楼编制日期, "钱负责", "乙建设", 0);
            }
            return path;
        }

        private static void Insert(SqliteConnection cnn, string table, params object[] values)
        {
            using (SqliteCommand cmd = new SqliteCommand(cnn))
            {
                string[] names = new string[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    names[i] = "@p" + i;
                    cmd.Parameters.AddWithValue(names[i], values[i]);
                }
                cmd.CommandText = "INSERT INTO " + table + " VALUES (" + string.Join(", ", names) + ")";
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs the action and closes any message box it shows; returns the last box's title, or null.
        /// </summary>
        private static string CloseBoxes(Action action)
        {
            string title = null;
            Timer timer = new Timer();
            timer.Interval = 100;
            // Ticks run on the UI thread, so they fire only while the action pumps messages, as in
            // a modal box's loop; if none is shown, no tick fires and the title stays null.
            timer.Tick += delegate(object sender, EventArgs e)
            {
                foreach (Form form in Application.OpenForms)
                {
                    // Closes one modal form per tick, so when several boxes appear in turn, the
                    // last one's title is kept.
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
                // Disposing the timer stops it, so it cannot close windows during a later test.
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
            // Controls[name] searches only direct children and gives null otherwise, so the
            // checked text boxes must sit directly on the page.
            return page.Controls[name].Text;
        }

        private static void AssertSubProject(Control page, string 审核人, string 编制人, string 设计人, string 负责人, string 建设单位, string 编制时间)
        {
            Assert.Equal(审核人, Text(page, "textBox审核人"));
            Assert.Equal(编制人, Text(page, "textBox编制人"));
            Assert.Equal(设计人, Text(page, "textBox设计人"));
            Assert.Equal(负责人, Text(page, "textBox负责人"));
            Assert.Equal(建设单位, Text(page, "textBox单项建设单位"));
            Assert.Equal(编制时间, Text(page, "textBox编制时间"));
        }

        [Fact]
        public void LoadShowsProjectVersionAndFirstSubProject()
        {
            string boxTitle;
            PropertyControl page = Load(MakeDatabase(true, new DateTime(2025, 11, 20)), out boxTitle);
            Assert.Null(boxTitle);
            Assert.Equal("城南综合楼", Text(page, "textBoxItem"));
            Assert.Equal("甲设计院", Text(page, "textBox设计单位"));
            Assert.Equal("乙造价所", Text(page, "textBox编制单位"));
            Assert.Equal("V3.2", Text(page, "textBoxVer"));
            ComboBox combo = (ComboBox)page.Controls["comboBoxProject"];
            // Two items, because the deleted 旧楼 is skipped.
            Assert.Equal(2, combo.Items.Count);
            Assert.Equal("主楼", combo.Text);
            // The date is zero-padded: 5 March 2026 shows as 2026年03月05日.
            AssertSubProject(page, "张审", "李编", "王设", "赵负责", "甲建设", "2026年03月05日");
        }

        [Fact]
        public void SwitchShowsTheChosenSubProject()
        {
            string boxTitle;
            PropertyControl page = Load(MakeDatabase(true, new DateTime(2025, 11, 20)), out boxTitle);
            ((ComboBox)page.Controls["comboBoxProject"]).SelectedIndex = 1;
            AssertSubProject(page, "周审", "吴编", "郑设", "钱负责", "乙建设", "2025年11月20日");
        }

        [Fact]
        public void MissingVersionLeavesVersionBlankAndShowsProject()
        {
            string boxTitle;
            PropertyControl page = Load(MakeDatabase(false, new DateTime(2025, 11, 20)), out boxTitle);
            Assert.Null(boxTitle);
            Assert.Equal("", Text(page, "textBoxVer"));
            Assert.Equal("城南综合楼", Text(page, "textBoxItem"));
        }

        [Fact]
        public void SubProjectWithoutDateShowsItsOwnFields()
        {
            string boxTitle;
            PropertyControl page = Load(MakeDatabase(true, DBNull.Value), out boxTitle);
            // The switch runs inside CloseBoxes, so a box raised by the null date is closed and
            // reported rather than blocking the test.
            string switchTitle = CloseBoxes(delegate { ((ComboBox)page.Controls["comboBoxProject"]).SelectedIndex = 1; });
            Assert.Null(switchTitle);
            AssertSubProject(page, "周审", "吴编", "郑设", "钱负责", "乙建设", "");
        }

        [Fact]
        public void MissingFileShowsErrorBoxAndMakesNoFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mdb");
            string boxTitle;
            // The path is never created, so loading must fail and show a box titled 错误.
            Load(path, out boxTitle);
            Assert.Equal("错误", boxTitle);
            // Confirms that the failed open did not leave an empty database behind.
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void StartLoadsTheFileAndOkCloses()
        {
            string path = MakeDatabase(true, new DateTime(2025, 11, 20));
            string shownName = null;
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate(object sender, EventArgs e)
            {
                // Waits until Main's form exists; the timer stops first so OK is pressed only
                // once.
                if (Application.OpenForms.Count == 0)
                    return;
                timer.Stop();
                Form form = Application.OpenForms[0];
                // Controls[0] is the PropertyControl, because Main adds it before the button.
                shownName = form.Controls[0].Controls["textBoxItem"].Text;
                foreach (Control control in form.Controls)
                {
                    if (control.Text == "确定")
                        ((Button)control).PerformClick();
                }
            };
            timer.Start();
            // Invoking Main blocks in Application.Run until the form closes, which the timer's
            // click brings about.
            typeof(PropertyControl).Assembly.EntryPoint.Invoke(null, new object[] { new string[] { path } });
            timer.Dispose();
            Assert.Equal("城南综合楼", shownName);
            // No open forms proves that OK closed the window.
            Assert.Empty(Application.OpenForms);
        }
    }
}
