/*
 * Tests the usage screen's record handling: find, lookups, column locking, cell dependencies, lot
 * checks, saving, and copying to or from a record. Lookups are driven by pressing a find button
 * and answering the picker with Pick. Grid cells are filled with Row and Type, and stored results
 * are checked through Db. The "***NEW***" id marks a record that has not been stored.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CustomClass;
using Xunit;

public class UsageRecordTests : Screens
{
    [Fact]
    public void FindLoadsThePickedRecordOpenForPosting()
    {
        IU.B_FIND.PerformClick();
        Pick(IU, "000001");
        Assert.Equal("000001", IU.T_ID.Text);
        Assert.Equal("Open", IU.L_STATUS.Text);
        // Only rows that are not the grid's new-entry row are compared, so the blank trailing row
        // does not break the sequence check.
        Assert.Equal(new[] { "PAPER", "GLUE" }, IU.DGV.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells[0].Value));
        Assert.Equal("LOT-A", IU.DGV.Rows[1].Cells["Lot Number"].Value);
        Assert.Equal("POST", IU.M_ACTION_1.Tag);
        Assert.False(IU.M_ACTION_2.Enabled);
        // The loaded record must not show a control named "SHOW".
        Assert.Null(IU.Controls["SHOW"]);
    }

    [Fact]
    public void LookupsFillTheCellsTheyName()
    {
        IU.Click_Copy_To();
        IU.DGV.Rows.Clear();
        IU.DGV.CurrentCell = IU.DGV.Rows[0].Cells[0];
        ((Button)Button(IU.DGV)).PerformClick();
        Pick(IU, "GLUE");
        var r = IU.DGV.Rows[0];
        Assert.Equal(new object[] { "GLUE", "Glue", "PCS" }, new[] { r.Cells[0].Value, r.Cells[1].Value, r.Cells[2].Value });
        // A lookup started from the name cell 9 fills both the account code in cell 8 and its
        // name.
        IU.DGV.CurrentCell = r.Cells[9];
        ((Button)Button(IU.DGV)).PerformClick();
        Pick(IU, "6200");
        Assert.Equal(new object[] { "6200", "Repairs" }, new[] { r.Cells[8].Value, r.Cells[9].Value });
        IU.B_CLA.PerformClick();
        Pick(IU, "PRD");
        Assert.Equal("Production", IU.T_CLA_NAME.Text);
    }

    [Fact]
    public void ApplyColumnsOpenOnlyForApplyToItemCostingAndStockShowsOnEntry()
    {
        IU.Click_Copy_To();
        IU.DGV.Rows.Clear();
        var r = Row(IU.DGV, 0, "GLUE", 3, "Consumption", 4, "MAIN", 2, "PCS");
        IU.DGV.CurrentCell = r.Cells[12];
        // For a "Consumption" line, apply column 12 is read-only and its lookup button is hidden.
        Assert.True(r.Cells[12].ReadOnly);
        Assert.False(Button(IU.DGV).Visible);
        Assert.Equal(Stock(2) + " PCS", IU.T_QOH.Text);
        // With Glue at 40 in MAIN and 15 in WS, the entry shows "40 PCS" for the row's location
        // and "55 PCS" across both.
        Assert.Equal(Stock(2) + Stock(3) + " PCS", IU.T_QOH_ALL.Text);
        r.Cells[3].Value = "Apply to Item Costing";
        IU.DGV.CurrentCell = r.Cells[14];
        Assert.False(r.Cells[14].ReadOnly);
        Assert.True(Button(IU.DGV).Visible);
    }

    [Fact]
    public void ClearingACellClearsTheCellsThatDependOnIt()
    {
        IU.Click_Copy_To();
        IU.DGV.Rows.Clear();
        var r = Row(IU.DGV, 0, "GLUE", 1, "Glue", 3, "Apply to Item Costing", 8, "6100", 9, "Office", 10, "STEEL", 11, "Steel bar", 12, "1310", 13, "WIP", 14, 4, 15, "WS");
        // Clearing apply item cell 10 must also clear its name, batch and location cells, 11, 14
        // and 15.
        r.Cells[10].Value = "";
        Assert.Equal(new object[] { null, null, null }, new[] { r.Cells[11].Value, r.Cells[14].Value, r.Cells[15].Value });
        r.Cells[8].Value = null;
        r.Cells[0].Value = null;
        Assert.Null(r.Cells[9].Value);
        Assert.Null(r.Cells[1].Value);
        // Changing the type away from "Apply to Item Costing" must clear the apply account cells
        // 12 and 13.
        r.Cells[3].Value = "Damage";
        Assert.Null(r.Cells[12].Value);
        Assert.Null(r.Cells[13].Value);
    }

    [Fact]
    public void LotNumberMustBeALotOfTheItemAtTheLocation()
    {
        IU.Click_Copy_To();
        IU.DGV.Rows.Clear();
        var r = Row(IU.DGV, 0, "GLUE", 4, "MAIN");
        // LOT-B is not accepted for GLUE at MAIN, so both lot cells stay empty, while LOT-A
        // resolves to lot 1.
        Type(IU.DGV, r.Index, 17, "LOT-B");
        Assert.Null(r.Cells["Lot Number"].Value);
        Assert.Null(r.Cells["Lot"].Value);
        Type(IU.DGV, r.Index, 17, "LOT-A");
        Assert.Equal(1, Convert.ToInt32(r.Cells["Lot"].Value));
    }

    [Fact]
    public void SaveStoresANewRecordThenWritesOntoItsId()
    {
        string Id = SaveIU("internal usage", "PAPER", "MAIN", 2, "GLUE", "MAIN", 1.234);
        Assert.NotEqual("***NEW***", Id);
        Assert.Equal("Open", IU.L_STATUS.Text);
        Assert.Equal("Save", IU.M_SAVE.Tag);
        // The quantity is stored to two places: 1.234 is saved as 1.23.
        Assert.Equal(1.23, Convert.ToDouble(Db("ame_ic_iu_detail", "dbl_qty", "var_id", "=", Id, "AND", "int_line", "=", 2)));
        IU.DGV.Rows[0].Cells[7].Value = 5;
        Row(IU.DGV, 0, "STEEL", 4, "WS", 7, 1);
        IU.Click_Save();
        Assert.Equal(Id, IU.T_ID.Text);
        Assert.Equal(3L, Db("ame_ic_iu_detail", "COUNT(*)", "var_id", "=", Id));
        Assert.Equal(5.0, Convert.ToDouble(Db("ame_ic_iu_detail", "dbl_qty", "var_id", "=", Id, "AND", "int_line", "=", 1)));
        Assert.Equal(3, Convert.ToInt32(Db("ame_ic_iu_detail", "MAX(int_line)", "var_id", "=", Id)));
    }

    [Fact]
    public void SaveStopsWhenTheUserHasNoRightForTheType()
    {
        long Before = Convert.ToInt64(Db("ame_ic_iu", "COUNT(*)"));
        CustomModule.UID = "clerk";
        SaveIU("internal usage", "PAPER", "MAIN", 1);
        Assert.Equal("***NEW***", IU.T_ID.Text);
        Assert.Equal(Before, Convert.ToInt64(Db("ame_ic_iu", "COUNT(*)")));
        // Single also asserts that exactly one message was shown.
        Assert.Contains("no right to SAVE", Said.Single());
    }

    [Fact]
    public void CopyFromMakesANewRecordOfThePickedOne()
    {
        Form Shown = null;
        // The copy-from dialog handler selects record 000001 in the dialog grid and closes it with
        // OK.
        OnDialog = f =>
        {
            Shown = f;
            var G = ((Lib3.DIALOG)f).dgv;
            G.Rows.Cast<DataGridViewRow>().First(r => Convert.ToString(r.Cells[0].Value) == "000001").Selected = true;
            f.DialogResult = DialogResult.OK;
        };
        IU.Click_Copy_To();
        IU.Click_Copy_From();
        Assert.Equal("***NEW***", IU.T_ID.Text);
        // The copy is unsaved, so the save tag and status are empty and the action menu is
        // disabled.
        Assert.Equal("", IU.M_SAVE.Tag);
        Assert.Equal("", IU.L_STATUS.Text);
        Assert.Equal("Office supplies", IU.T_REM.Text);
        Assert.Equal(3, IU.DGV.RowCount);
        Assert.False(IU.M_ACTION.Enabled);
        Assert.Equal(-1, CustomModule.ARR_INDEX[24]);
        // The dialog must be disposed once the copy is loaded.
        Assert.True(Shown.IsDisposed);
    }

    [Fact]
    public void CopyToKeepsTheRowsUnderANewId()
    {
        string Id = SaveIU("internal usage", "PAPER", "MAIN", 2);
        IU.Click_Copy_To();
        Assert.Equal("***NEW***", IU.T_ID.Text);
        Assert.Equal("PAPER", IU.DGV.Rows[0].Cells[0].Value);
        IU.Click_Save();
        // Saving the copied rows must create a new id holding one detail line.
        Assert.NotEqual(Id, IU.T_ID.Text);
        Assert.Equal(1L, Db("ame_ic_iu_detail", "COUNT(*)", "var_id", "=", IU.T_ID.Text));
    }
}
