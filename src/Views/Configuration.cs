/*
 * Shows a dialog for choosing the interface language, the report code for each of six display
 * slots and whether 2, 4 or 6 fields are shown. The constructor fills every label and list from
 * LangHandler and preselects each list from the shared code array and Main's settings. OK writes
 * the chosen language and codes back. The radio handlers write the field count to
 * Main.TempReportDisplay as soon as a button is checked, not when OK is pressed.
 */
using CloudReporter.Language;
using System;
using System.Linq;
using System.Windows.Forms;

namespace CloudReporter.Views
{
    /// <summary>
    /// configuration of reporting fields
    /// </summary>
    public partial class Configuration : System.Windows.Forms.Form
    {
        /// <summary>
        /// After construction this holds the same array object as Main.ReportNum, so writes made in
        /// OK show up there. Only indices 0 to 5 are read or written in this class.
        /// </summary>
        public static int[] ReportNum = new int[8];
        /// <summary>
        /// Report codes in list order: item i of every report box stands for ReportCounter[i]. The
        /// 35 codes match the 35 strings added to each box, so the two lists must grow or shrink
        /// together.
        /// </summary>
        private int[] ReportCounter = new int[] { 11, 111, 211, 311, 12, 112, 14, 114, 1014, 1114, 2014, 2114, 3014, 3114, 214, 1214, 314, 1314, 414, 1414, 514, 1514, 15, 115, 215, 16, 116, 216, 17, 117, 25, 125, 1025, 1125, 64 };

        public Configuration()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Runs after InitializeComponent because it writes to the controls that call creates.
            SetTextLanguage();
        }

        /// <summary>
        /// OK button action
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            //Set language
            LangHandler.CurLanguagdeID = languageBox.SelectedIndex;
            //set Report numbers; a box with no selection keeps its stored code
            ReportNum[0] = reportBox1.SelectedIndex < 0 ? ReportNum[0] : ReportCounter[reportBox1.SelectedIndex];
            // Slot numbering follows the box names, so reportBox2 writes index 1 even though it
            // sits in the right-hand column.
            ReportNum[1] = reportBox2.SelectedIndex < 0 ? ReportNum[1] : ReportCounter[reportBox2.SelectedIndex];
            ReportNum[2] = reportBox3.SelectedIndex < 0 ? ReportNum[2] : ReportCounter[reportBox3.SelectedIndex];
            ReportNum[3] = reportBox4.SelectedIndex < 0 ? ReportNum[3] : ReportCounter[reportBox4.SelectedIndex];
            ReportNum[4] = reportBox5.SelectedIndex < 0 ? ReportNum[4] : ReportCounter[reportBox5.SelectedIndex];
            ReportNum[5] = reportBox6.SelectedIndex < 0 ? ReportNum[5] : ReportCounter[reportBox6.SelectedIndex];

            //close Dialogbox
            DialogResult = DialogResult.OK;
            // Setting DialogResult before Close lets a caller of ShowDialog see OK rather than
            // Cancel.
            Close();
        }

        /// <summary>
        /// initialize text field for different languages
        /// </summary>
        private void SetTextLanguage()

        {
            // The string IDs run in a fixed sequence: 14 is the title, 15 the language label, 16
            // to 21 the six box labels, 22 the OK button, 23 to 25 the languages and 26 to 60 the
            // report names. Reordering any of these calls shifts every later text.
            int LangID = 14;
            // Replaces the array reference instead of copying its values, so later edits affect
            // Main's array directly.
            ReportNum = Main.ReportNum;
            this.Text = LangHandler.GetFieldString(LangID++);
            languageLabel.Text = LangHandler.GetFieldString(LangID++);
            boxLabel1.Text = LangHandler.GetFieldString(LangID++);
            boxLabel2.Text = LangHandler.GetFieldString(LangID++);
            boxLabel3.Text = LangHandler.GetFieldString(LangID++);
            boxLabel4.Text = LangHandler.GetFieldString(LangID++);
            boxLabel5.Text = LangHandler.GetFieldString(LangID++);
            boxLabel6.Text = LangHandler.GetFieldString(LangID++);
            oKButton.Text = LangHandler.GetFieldString(LangID++);

            languageBox.Items.Insert(0, LangHandler.GetFieldString(LangID++));

            languageBox.Items.Insert(1, LangHandler.GetFieldString(LangID++));
            languageBox.Items.Insert(2, LangHandler.GetFieldString(LangID++));
            // CurLanguagdeID must be -1, 0 or 1 or 2, because the box holds exactly the three
            // items inserted above.
            languageBox.SelectedIndex = LangHandler.CurLanguagdeID;

            // Worked example: the first entry uses ID 26 and maps to code 11, and the last uses ID
            // 60 and maps to code 64.
            var reports = new System.Collections.Generic.List<string>
            {
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++)),
                (LangHandler.GetFieldString(LangID++))
            };
            // Each box gets a new object array built from the same strings, so the item lists are
            // separate per box.
            reportBox1.Items.AddRange(reports.Cast<object>().ToArray());
            // A code that is not in ReportCounter gives -1, which leaves the box with no
            // selection, and OK keeps the code.
            reportBox1.SelectedIndex = Array.IndexOf(ReportCounter, ReportNum[0]);

            reportBox2.Items.AddRange(reports.Cast<object>().ToArray());
            reportBox2.SelectedIndex = Array.IndexOf(ReportCounter, ReportNum[1]);

            reportBox3.Items.AddRange(reports.Cast<object>().ToArray());
            reportBox3.SelectedIndex = Array.IndexOf(ReportCounter, ReportNum[2]);

            reportBox4.Items.AddRange(reports.Cast<object>().ToArray());
            reportBox4.SelectedIndex = Array.IndexOf(ReportCounter, ReportNum[3]);

            reportBox5.Items.AddRange(reports.Cast<object>().ToArray());
            reportBox5.SelectedIndex = Array.IndexOf(ReportCounter, ReportNum[4]);

            reportBox6.Items.AddRange(reports.Cast<object>().ToArray());
            reportBox6.SelectedIndex = Array.IndexOf(ReportCounter, ReportNum[5]);

            // Setting Checked here fires the CheckedChanged handler, which writes the value back
            // to Main.TempReportDisplay.
            switch (Main.TempReportDisplay)
            {
                case 2:
                    radioButton2.Checked = true;
                    break;

                case 4:
                    radioButton4.Checked = true;
                    break;

                // Any value other than 2 or 4 selects six fields. For example, 0 checks
                // radioButton6, and its handler then stores 6.
                default:
                    radioButton6.Checked = true;
                    break;
            }
        }

        private void radioButton6_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking a button also raises this event, so the guard limits the update to the
            // button that became checked.
            if (radioButton6.Checked)
            {
                // All three buttons share groupBox1, so WinForms already unchecks the others.
                // These lines keep that state explicit.
                radioButton2.Checked = false;
                radioButton4.Checked = false;
                Main.TempReportDisplay = 6;
            }
        }

        private void radioButton4_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton4.Checked)
            {
                radioButton6.Checked = false;
                radioButton2.Checked = false;
                Main.TempReportDisplay = 4;
            }
        }

        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton2.Checked)
            {
                radioButton6.Checked = false;
                radioButton4.Checked = false;
                Main.TempReportDisplay = 2;
            }
        }
    }
}
