/*
 * Checks IC_IU's Click_Template through the template dialog, which the Screens timer hands to
 * OnDialog.
 */
using System.Linq;
using System.Windows.Forms;
using Lib3;
using Xunit;

public class TemplateTests : Screens
{
    private static Form Shown;

    private static void Answer(params string[] Ticked)
    {
        // The handler sets class PRD and location WS, ticks the templates named by their id in
        // column 0, and closes with OK.
        OnDialog = f =>
        {
            Shown = f;
            var T = (IC_IU_TEM_GEN)f;
            T.T_CLA.Text = "PRD";
            T.T_CLA_NAME.Text = "Production";
            T.T_LOC.Text = "WS";
            foreach (DataGridViewRow r in T.DGV.Rows)
                r.Cells[1].Value = Ticked.Contains(r.Cells[0].Value);
            f.DialogResult = DialogResult.OK;
        };
    }

    [Fact]
    public void TickedTemplatesReplaceTheRows()
    {
        IU.Click_Copy_To();
        Row(IU.DGV, 0, "STEEL");
        Answer("OFFICE", "REPAIR");
        IU.Click_Template();
        var Rows = IU.DGV.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).ToList();
        // Ticking OFFICE and REPAIR gives PAPER and GLUE, followed by the STEEL row already there.
        Assert.Equal(new[] { "PAPER", "GLUE", "STEEL" }, Rows.Select(r => r.Cells["Item Id"].Value));
        Assert.All(Rows, r => Assert.Equal(new object[] { "WS", "PRD" }, new[] { r.Cells["Location Id"].Value, r.Cells["Class Id"].Value }));
        Assert.Equal("Production", IU.T_CLA_NAME.Text);
        Assert.True(Shown.IsDisposed);
    }

    [Fact]
    public void NoTickRemovesOnlyTheRowsThatHaveAnItem()
    {
        IU.Click_Copy_To();
        IU.DGV.Rows.Clear();
        Row(IU.DGV, 0, "STEEL");
        // A row with only a note and no item survives at index 0, while the STEEL row goes.
        Row(IU.DGV, 19, "note");
        Answer();
        IU.Click_Template();
        Assert.Equal("note", IU.DGV.Rows[0].Cells[19].Value);
        Assert.Equal(2, IU.DGV.RowCount);
    }
}
