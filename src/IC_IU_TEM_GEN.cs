/*
 * A dialog built whole in its constructor. It lists the IC-IU templates of ame_ic_tem with a tick
 * column and offers class, location, job and task boxes, which the caller reads after OK.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using CustomClass;
using Microsoft.VisualBasic.CompilerServices;

namespace Lib3
{
    // Picks the templates of module IC-IU (column 0 the id, column 1 the tick) and the class, location, job and task they are loaded with.
    public class IC_IU_TEM_GEN : Form
    {
        internal TextBox T_CLA = new TextBox(), T_CLA_NAME = new TextBox { ReadOnly = true }, T_LOC = new TextBox(), T_JOB = new TextBox(), T_TASK = new TextBox();
        internal DataGridView DGV = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false };

        public IC_IU_TEM_GEN()
        {
            Text = "Template";
            Size = new System.Drawing.Size(560, 340);
            var H = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 62 };
            CustomModule.Field(H, "Class", T_CLA, 50);
            H.Controls.Add(T_CLA_NAME);
            CustomModule.Field(H, "Location", T_LOC, 60);
            CustomModule.Field(H, "Job", T_JOB, 50);
            CustomModule.Field(H, "Task", T_TASK, 50);
            // Leaving the class box looks up its trimmed id in ame_sys_class, and an unknown id
            // empties the name.
            T_CLA.Leave += (s, e) => T_CLA_NAME.Text = Conversions.ToString(CustomModule.GetTable("ame_sys_class", "var_name", null, new object[] { "var_claid", "=", T_CLA.Text.Trim() }, null, null).AsEnumerable().Select(r => r[0]).FirstOrDefault());
            var B_OK = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.AddRange(new Control[] { DGV, H, B_OK });
            DataTable t = CustomModule.GetTable("ame_ic_tem", "var_temid Id, var_name Name", "var_temid", new object[] { "var_module", "=", "IC-IU" }, null, null);
            DataColumn Tick = t.Columns.Add("Use", typeof(bool));
            // The tick is moved to ordinal 1, so column 1 is the tick and column 0 stays the id.
            Tick.SetOrdinal(1);
            foreach (DataRow r in t.Rows)
                r[Tick] = false;
            DGV.DataSource = t;
        }
    }
}
