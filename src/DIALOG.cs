/*
 * A modal picker that turns Pro_Param into the pairs P1, x, P2, y and so on when it loads, then
 * fills the grid from the first table of CustomModule.GetProcedure.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CustomClass;

namespace Lib3
{
    // Lists the rows of the procedure Pro_ProcedureName, called with Pro_Param as P1, P2, ...; OK returns the selection.
    public class DIALOG : Form
    {
        public string Pro_ProcedureName;
        public List<object> Pro_Param = new List<object>();
        public DataGridView dgv = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, MultiSelect = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };

        public DIALOG()
        {
            Text = "Select";
            Size = new System.Drawing.Size(600, 360);
            // OK closes the dialog with DialogResult.OK, and the caller then reads dgv's
            // selection.
            var B_OK = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.AddRange(new Control[] { dgv, B_OK });
            AcceptButton = B_OK;
            // Load runs at the first show, so Pro_ProcedureName and Pro_Param must be set before
            // ShowDialog.
            Load += (s, e) =>
            {
                var P = new List<object>();
                for (int i = 0; i < Pro_Param.Count; i++)
                    P.AddRange(new[] { "P" + (i + 1), Pro_Param[i] });
                dgv.DataSource = CustomModule.GetProcedure(Pro_ProcedureName, P.ToArray()).Tables[0];
            };
        }
    }
}
