/*
 * Edits the till configuration lines read and written by FileHandler. Load parses each
 * colon-separated line into a ShopConfig, sorts the list by ShopNo, and fills the combo box with
 * till names, capped by Main.tillLicenses. ShopNo is the index shared by every handler, and it
 * picks the ShopConfig that the text boxes and weekday list show. Changing the combo selection
 * first writes the controls back into the till being left, then loads the new one, appending a
 * blank ShopConfig when the "------" entry is chosen. OK saves the shown till once more and
 * rewrites the whole file, one line per till in list order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using CloudReporter.Cloud;
using CloudReporter.Tools;
using CloudReporter.Views;
using CloudReporter.Language;

namespace CloudReporter.Views
{
    public partial class ShopPGM : Form
    {
        /// <summary>
        /// One till as held in one line of the config file. The seven flags are the checked
        /// weekdays, in the same Sunday-first order as the file fields and the check list items.
        /// </summary>
        public class ShopConfig
        {
            public int ShopNo { get; set; }
            public string ShopName { get; set; }
            public string IPAdress { get; set; }
            public string KeyID { get; set; }
            /// <summary>
            /// Read from field 4, but okButton_Click always writes the fixed text "-HIDDEN" in that
            /// place, so a value read here is never written back.
            /// </summary>
            public string Hidden { get; set; }
            public bool Sunday { get; set; }
            public bool Monday { get; set; }
            public bool Tuesday { get; set; }
            public bool Wednesday { get; set; }
            public bool Thursday { get; set; }
            public bool Friday { get; set; }
            public bool Saturday { get; set; }
        }

        /// <summary>
        /// Index into both ShopConfigs and tillComboBox.Items of the till now shown. It starts at
        /// 0, so Load shows the first till after sorting.
        /// </summary>
        int ShopNo = 0;
        private List<ShopConfig> ShopConfigs = new List<ShopConfig>();

        public ShopPGM()
        {
            InitializeComponent();
        }

        private void ShopPGM_Load(object sender, EventArgs e)
        {
            List<string> lines = FileHandler.ReadTillConfigFile();
            ShopConfigs.Clear();
            tillComboBox.Items.Clear();

            foreach (String line in lines)
            {
                string[] tokens = line.Split(':');
                ShopConfig shopConfig = new ShopConfig();
                // A non-numeric first field makes int.Parse throw, and a line with fewer than five
                // fields throws when indexing tokens.
                shopConfig.ShopNo = int.Parse(tokens[0]);
                shopConfig.ShopName = tokens[1];
                shopConfig.IPAdress = tokens[2];
                shopConfig.KeyID = tokens[3];
                shopConfig.Hidden = tokens[4];
                // A five-field line carries no weekday flags, so every day starts unchecked; any
                // longer line needs all twelve fields or the indexing below throws.
                if (tokens.Length == 5)
                {
                    shopConfig.Sunday = false;
                    shopConfig.Monday = false;
                    shopConfig.Tuesday = false;
                    shopConfig.Wednesday = false;
                    shopConfig.Thursday = false;
                    shopConfig.Friday = false;
                    shopConfig.Saturday = false;
                }
                else
                {
                    // Only the exact text "1" counts as checked; any other value reads as false.
                    shopConfig.Sunday = tokens[5] == "1" ? true : false;
                    shopConfig.Monday = tokens[6] == "1" ? true : false;
                    shopConfig.Tuesday = tokens[7] == "1" ? true : false;
                    shopConfig.Wednesday = tokens[8] == "1" ? true : false;
                    shopConfig.Thursday = tokens[9] == "1" ? true : false;
                    shopConfig.Friday = tokens[10] == "1" ? true : false;
                    shopConfig.Saturday = tokens[11] == "1" ? true : false;
                }

                ShopConfigs.Add(shopConfig);
                // Without a license only the first line of the file is kept, and that happens
                // before sorting.
                if (Main.hasLicense == false)
                {
                    break;
                }

            }
            // After sorting, list position, combo index and ShopNo rise together; a till added in
            // the change handler gets ShopNo = index + 1.
            ShopConfigs = ShopConfigs.OrderBy(o => o.ShopNo).ToList();
            int counter = 0;
            foreach (ShopConfig shopconfig in ShopConfigs)
            {
                tillComboBox.Items.Add(shopconfig.ShopName);
                counter++;
                // Only the first tillLicenses tills are listed; e.g. with 3 licenses and 5 lines
                // the combo shows three names, while ShopConfigs keeps all five and OK writes all
                // five.
                if (counter >= Main.tillLicenses)
                {
                    break;
                }
            }
            if (Main.hasLicense == true)
            {
                // The dash entry sits right after the listed tills, and choosing it is how the
                // change handler adds a new till.
                tillComboBox.Items.Add("------");
            }
            // Items[ShopNo] throws when no till line was read, so an empty file fails here.
            tillComboBox.SelectedItem = tillComboBox.Items[ShopNo].ToString();
            tillGroupBox.Text = tillComboBox.SelectedItem.ToString();
            tillNameTextBox.Text = tillComboBox.SelectedItem.ToString();
            ipEntryBox.Text = ShopConfigs[ShopNo].IPAdress;
            keyIDTextBox.Text = ShopConfigs[ShopNo].KeyID;
            tillComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // The handler is attached only after the first till is shown, so setting SelectedItem
            // above does not run it against half-filled controls.
            tillComboBox.SelectedIndexChanged += new EventHandler(tillComboBox_SelectedIndexChanged);

            checkedListBox.Items.Clear();
            // The designer's fixed day names are replaced by LangHandler strings for Sunday
            // through Saturday; the checked indexes 0 to 6 below rely on this giving seven items
            // in that order.
            checkedListBox.Items.AddRange(LangHandler.GetListFieldString(LangHandler.Sunday, LangHandler.Saturday).ToArray());
            checkedListBox.SetItemChecked(0, ShopConfigs[ShopNo].Sunday);
            checkedListBox.SetItemChecked(1, ShopConfigs[ShopNo].Monday);
            checkedListBox.SetItemChecked(2, ShopConfigs[ShopNo].Tuesday);
            checkedListBox.SetItemChecked(3, ShopConfigs[ShopNo].Wednesday);
            checkedListBox.SetItemChecked(4, ShopConfigs[ShopNo].Thursday);
            checkedListBox.SetItemChecked(5, ShopConfigs[ShopNo].Friday);
            checkedListBox.SetItemChecked(6, ShopConfigs[ShopNo].Saturday);
        }



        /// <summary>
        /// Renaming updates the combo entry and group caption at once, but ShopConfigs receives the
        /// name only when switching tills or pressing OK.
        /// </summary>
        private void tillNameTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            tillComboBox.Items[ShopNo] = tillNameTextBox.Text;
            tillGroupBox.Text = tillNameTextBox.Text;
        }

        private void ipEntryBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (ClientOnline.IsTextAValidIPAddress(ipEntryBox.Text) == false)
            {
                ipEntryBox.Text = "127.0.0.1";
            }
        }


        private void keyIDTextBox_Validating(object sender, CancelEventArgs e)
        {
            int keyID = 0;
            // TryParse leaves 0 on failure, so empty text, non-numeric text and an explicit 0 all
            // become "1"; negative numbers stay as typed.
            int.TryParse(keyIDTextBox.Text, out keyID);
            if (keyID == 0)
            {
                keyIDTextBox.Text = "1";
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The shown till is copied back first, because its edits live only in the controls
            // until now.
            ShopConfigs[ShopNo].ShopName = tillNameTextBox.Text;
            ShopConfigs[ShopNo].IPAdress = ipEntryBox.Text;
            ShopConfigs[ShopNo].KeyID = keyIDTextBox.Text;
            ShopConfigs[ShopNo].Sunday = checkedListBox.GetItemChecked(0);
            ShopConfigs[ShopNo].Monday = checkedListBox.GetItemChecked(1);
            ShopConfigs[ShopNo].Tuesday = checkedListBox.GetItemChecked(2);
            ShopConfigs[ShopNo].Wednesday = checkedListBox.GetItemChecked(3);
            ShopConfigs[ShopNo].Thursday = checkedListBox.GetItemChecked(4);
            ShopConfigs[ShopNo].Friday = checkedListBox.GetItemChecked(5);
            ShopConfigs[ShopNo].Saturday = checkedListBox.GetItemChecked(6);
            List<string> lines = new List<string>();
            int counter = 0;
            foreach (ShopConfig shopConfig in ShopConfigs)
            {
                lines.Add(shopConfig.ShopNo.ToString() 
                    + ":" + shopConfig.ShopName.Trim() 
                    + ":" + shopConfig.IPAdress.Trim() 
                    + ":" + shopConfig.KeyID.Trim() 
                    + ":" + "-HIDDEN" 
                    + ":" + (ShopConfigs[counter].Sunday == true ? "1" : "0")
                    + ":" + (ShopConfigs[counter].Monday == true ? "1" : "0")
                    + ":" + (ShopConfigs[counter].Tuesday == true ? "1" : "0")
                    + ":" + (ShopConfigs[counter].Wednesday == true ? "1" : "0")
                    + ":" + (ShopConfigs[counter].Thursday == true ? "1" : "0")
                    + ":" + (ShopConfigs[counter].Friday == true ? "1" : "0")
                    + ":" + (ShopConfigs[counter].Saturday == true ? "1" : "0")
                    );
                counter++;
            }
            
            // The whole file is replaced, including tills beyond the licensed count that were
            // never shown.
            FileHandler.WriteTillConfigFile(lines);

            // Setting DialogResult to OK lets a caller using ShowDialog see that the file was
            // saved.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void tillComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index at or past the license count is moved back by one; assigning SelectedIndex
            // here raises this handler again for the lower index before this call continues.
            if (tillComboBox.SelectedIndex >= Main.tillLicenses)
            {
                tillComboBox.SelectedIndex--;
            }
            // Runs before ShopNo moves, so the text boxes and day flags are saved into the till
            // being left.
            ShopConfigs[ShopNo].ShopName = tillNameTextBox.Text;
            ShopConfigs[ShopNo].IPAdress = ipEntryBox.Text;
            ShopConfigs[ShopNo].KeyID = keyIDTextBox.Text;
            ShopConfigs[ShopNo].Sunday = checkedListBox.GetItemChecked(0);
            ShopConfigs[ShopNo].Monday = checkedListBox.GetItemChecked(1);
            ShopConfigs[ShopNo].Tuesday = checkedListBox.GetItemChecked(2);
            ShopConfigs[ShopNo].Wednesday = checkedListBox.GetItemChecked(3);
            ShopConfigs[ShopNo].Thursday = checkedListBox.GetItemChecked(4);
            ShopConfigs[ShopNo].Friday = checkedListBox.GetItemChecked(5);
            ShopConfigs[ShopNo].Saturday = checkedListBox.GetItemChecked(6);
            // An index past the list means the dash entry: a blank ShopConfig is appended with
            // ShopNo one above its index, e.g. index 2 becomes ShopNo 3, and the boxes are
            // cleared.
            if (tillComboBox.SelectedIndex >= ShopConfigs.Count)
            {
                ShopConfigs.Add(new ShopConfig());
                ShopNo = tillComboBox.SelectedIndex;
                ShopConfigs[ShopNo].ShopNo = ShopNo + 1;
                tillNameTextBox.Text = "";
                ipEntryBox.Text = "";
                keyIDTextBox.Text = "";
                ShopConfigs[ShopNo].IPAdress = "";
                ShopConfigs[ShopNo].KeyID = "";
            }
            ShopNo = tillComboBox.SelectedIndex;

            // For a till just added, the selected item is "------", so that text becomes its
            // caption and name until the user types another.
            tillGroupBox.Text = tillComboBox.SelectedItem.ToString();
            tillNameTextBox.Text = tillComboBox.SelectedItem.ToString();
            ipEntryBox.Text = ShopConfigs[ShopNo].IPAdress;
            keyIDTextBox.Text = ShopConfigs[ShopNo].KeyID;
            // A fresh ShopConfig has all day flags false, so a new till starts with every day
            // unchecked.
            checkedListBox.SetItemChecked(0, ShopConfigs[ShopNo].Sunday);
            checkedListBox.SetItemChecked(1, ShopConfigs[ShopNo].Monday);
            checkedListBox.SetItemChecked(2, ShopConfigs[ShopNo].Tuesday);
            checkedListBox.SetItemChecked(3, ShopConfigs[ShopNo].Wednesday);
            checkedListBox.SetItemChecked(4, ShopConfigs[ShopNo].Thursday);
            checkedListBox.SetItemChecked(5, ShopConfigs[ShopNo].Friday);
            checkedListBox.SetItemChecked(6, ShopConfigs[ShopNo].Saturday);
        }
    }
}
