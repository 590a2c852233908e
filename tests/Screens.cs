using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CustomClass;
using Lib3;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the screens as the program's start builds them, against the sample database (db/lib3.sql).
public class Screens
{
    protected static readonly IC_IU IU;
    protected static readonly IC_IA IA;
    // The messages shown, and the answer each message box gets; OnDialog answers the screens' own dialogs.
    protected static readonly List<string> Said = new List<string>();
    protected static DialogResult Reply = DialogResult.Yes;
    protected static Action<Form> OnDialog;

    static Screens()
    {
        Program.Start();
        CustomModule.F.Show();
        IU = (IC_IU)CustomModule.GetChild("IC_IU", "IC_IU");
        IA = (IC_IA)CustomModule.GetChild("IC_IA", "IC_IA");
        var T = new Timer { Interval = 50 };
        T.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                var Text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (Text == null) { OnDialog(f); continue; }
                Said.Add((string)Text.GetValue(f));
                f.DialogResult = Reply;
            }
        };
        T.Start();
    }

    public Screens()
    {
        Said.Clear();
        Reply = DialogResult.Yes;
        CustomModule.UID = "admin";
    }

    protected static object Call(object o, string Method, params object[] Args)
    {
        return o.GetType().GetMethod(Method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, Args);
    }

    protected static object Db(string Table, string Field, params object[] Where)
    {
        return CustomModule.GetTable(Table, Field, null, Where, null, null).Rows[0][0];
    }

    protected static Control Button(CustomDataGridView G)
    {
        return G.Controls["BTN_GRID"];
    }

    // Picks the row whose first cell reads Key in the screen's open lookup, by a double click.
    protected static void Pick(Form Screen, string Key)
    {
        var G = (CustomDataGridView)Screen.Controls["SHOW"].Controls[0];
        var r = G.Rows.Cast<DataGridViewRow>().First(x => Convert.ToString(x.Cells[0].Value) == Key);
        r.Selected = true;
        Call(G, "OnCellDoubleClick", new DataGridViewCellEventArgs(0, r.Index));
    }

    // Enters the cell and types Text into it, as a user ends an edit.
    protected static void Type(CustomDataGridView G, int Row, int Col, string Text)
    {
        G.CurrentCell = G.Rows[Row].Cells[Col];
        G.BeginEdit(true);
        G.EditingControl.Text = Text;
        G.EndEdit();
    }

    protected static DataGridViewRow Row(CustomDataGridView G, params object[] Cells)
    {
        var r = G.Rows[G.Rows.Add()];
        for (int i = 0; i < Cells.Length; i += 2)
            r.Cells[(int)Cells[i]].Value = Cells[i + 1];
        return r;
    }

    // A new internal usage of the type, saved with a row per item: item, location, quantity (usage Consumption, account 6100).
    protected static string SaveIU(string Kind, params object[] Rows)
    {
        IU.Click_Copy_To();
        IU.DGV.Rows.Clear();
        IU.C_TYPE.Text = Kind;
        IU.D_DATE.Value = DateTime.Today;
        for (int i = 0; i < Rows.Length; i += 3)
            Row(IU.DGV, 0, Rows[i], 3, "Consumption", 4, Rows[i + 1], 7, Rows[i + 2], 8, "6100");
        IU.Click_Save();
        return IU.T_ID.Text;
    }

    protected static double Stock(int Batch)
    {
        return Convert.ToDouble(Db("ame_sl_ic_batch", "dbl_qty", "int_batch", "=", Batch));
    }
}
