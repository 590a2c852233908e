/*
 * A read-only journal view. B_N_Click reads one header row of ame_gl_je at position ARR_INDEX[31]
 * in int_jid order and fills the four boxes. It then loads that journal's lines joined with their
 * account names.
 */
using System;
using System.Data;
using System.Windows.Forms;
using CustomClass;
using Microsoft.VisualBasic.CompilerServices;

namespace Lib3
{
    // The journal screen: B_N shows the journal at position ARR_INDEX[31], header and lines.
    public class GL_JE : Form
    {
        public Button B_N = new Button { Text = "Reload" };
        internal TextBox T_ID = new TextBox { ReadOnly = true }, T_DATE = new TextBox { ReadOnly = true }, T_DOC = new TextBox { ReadOnly = true }, T_REM = new TextBox { ReadOnly = true };
        internal DataGridView DGV = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };

        public GL_JE()
        {
            Name = "GL_JE";
            Text = "Journal Entry";
            Size = new System.Drawing.Size(620, 320);
            var H = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34 };
            CustomModule.Field(H, "Journal", T_ID, 60);
            CustomModule.Field(H, "Date", T_DATE, 90);
            CustomModule.Field(H, "Document", T_DOC, 100);
            CustomModule.Field(H, "Remark", T_REM, 150);
            H.Controls.Add(B_N);
            // The fill grid is first in the collection, so the top header is docked first and the
            // grid takes the space that is left.
            Controls.AddRange(new Control[] { DGV, H });
            B_N.Click += B_N_Click;
        }

        private void B_N_Click(object sender, EventArgs e)
        {
            // Limit 1 with the stored position as offset picks one journal. The position must name
            // an existing row, since Rows[0] is read directly.
            DataRow h = CustomModule.GetTable("ame_gl_je", "*", "int_jid", null, 1, CustomModule.ARR_INDEX[31]).Rows[0];
            T_ID.Text = CustomModule.NullOK(h["int_jid"]);
            T_DATE.Text = Conversions.ToDate(h["dat_date"]).ToShortDateString();
            T_DOC.Text = h["var_module"] + " " + h["var_docid"];
            T_REM.Text = CustomModule.NullOK(h["var_desc"]);
            // The LEFT JOIN keeps lines whose account has no ame_gl_acc row, showing an empty
            // Name. The aliases become the grid's column headers.
            DGV.DataSource = CustomModule.GetTable("ame_gl_je_detail D LEFT JOIN ame_gl_acc A ON A.var_accid = D.var_accid", "D.var_accid Account, A.var_name Name, D.dbl_debit Debit, D.dbl_credit Credit", null, new object[] { "D.int_jid", "=", h["int_jid"] }, null, null);
        }
    }
}
