/*
 * A small dialog that asks whether a seed update is forced and, if so, for a seed age of 0 to 7
 * days. The caller reads both values through the two read-only properties after the dialog closes.
 */
using System;
using System.Windows.Forms;

namespace Alteza
{
    public partial class SetSeedAge : Form
    {
        public SetSeedAge()
        {
            InitializeComponent();
            // Selects "0" so that seedAge always has a number to convert. The list is a drop-down
            // list, so Text is always one of "0" to "7".
            comboBoxSeedAge.SelectedIndex = 0;
            // Starts as Cancel, so closing the window any way other than OK reports Cancel.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
        // Whether the seed update is forced
        public Boolean UpdateSeed { get { return checkBoxForceSeedUpdate.Checked; } }
        // The age of the seeds
        public Int16 seedAge { get { return Convert.ToInt16(comboBoxSeedAge.Text); } }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // When the form is shown with ShowDialog, setting DialogResult closes it.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void checkBoxForceSeedUpdate_CheckStateChanged(object sender, EventArgs e)
        {
            // Unticking the box only greys out the list; seedAge still returns the chosen value.
            comboBoxSeedAge.Enabled = checkBoxForceSeedUpdate.Checked;
        }
    }
}
