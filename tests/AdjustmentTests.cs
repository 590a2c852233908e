/*
 * Checks IA, the IC_IA screen, through its lookups, keys and cell rules against the sample data,
 * with Screens answering message boxes. Each pick opens the screen's SHOW lookup and double-clicks
 * a row.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class AdjustmentTests : Screens
{
    private static DataGridViewRow NewRow()
    {
        // Leaves one fresh row at index 0, ahead of the grid's new row.
        IA.DGV.Rows.Clear();
        return Row(IA.DGV);
    }

    [Fact]
    public void HeaderPickLoadsTheAdjustment()
    {
        IA.B_FIND.PerformClick();
        Pick(IA, "IA0001");
        Assert.Equal("IA0001", IA.T_ID.Text);
        Assert.Equal("Production", IA.T_CLA_NAME.Text);
        // Loaded rows hold typed values (batch 4, quantity -3.0), while the picks below write text
        // such as "4".
        Assert.Equal(new object[] { "STEEL", "WS", 4, -3.0 }, new[] { IA.DGV.Rows[0].Cells[0].Value, IA.DGV.Rows[0].Cells[3].Value, IA.DGV.Rows[0].Cells[6].Value, IA.DGV.Rows[0].Cells[7].Value });
        Assert.Equal("LOT-B", IA.DGV.Rows[1].Cells["Lot Number"].Value);
    }

    [Fact]
    public void ClassPickFillsTheHeader()
    {
        IA.B_CLA.PerformClick();
        Pick(IA, "ADM");
        Assert.Equal("ADM", IA.T_CLA.Text);
        Assert.Equal("Administration", IA.T_CLA_NAME.Text);
    }

    [Fact]
    public void ItemPickFillsUnitBatchLocationAndClass()
    {
        IA.T_CLA.Text = "PRD";
        IA.DGV.Rows.Clear();
        // After Clear only the new row is left, so the pick fills row 0.
        IA.DGV.CurrentCell = IA.DGV.Rows[0].Cells[0];
        ((Button)Button(IA.DGV)).PerformClick();
        Pick(IA, "GLUE");
        var r = IA.DGV.Rows[0];
        Assert.Equal(new object[] { "Glue", "PCS", "2", "MAIN", "PRD" }, new[] { r.Cells[1].Value, r.Cells[2].Value, r.Cells[6].Value, r.Cells[3].Value, r.Cells[4].Value });
        var Next = Row(IA.DGV);
        // The previous row's class becomes ADM before the pick for the next row, and the next row
        // then expects ADM rather than the header's PRD.
        r.Cells[4].Value = "ADM";
        IA.DGV.CurrentCell = Next.Cells[1];
        ((Button)Button(IA.DGV)).PerformClick();
        Pick(IA, "STEEL");
        Assert.Equal(new object[] { "KG", "4", "WS", "ADM" }, new[] { Next.Cells[2].Value, Next.Cells[6].Value, Next.Cells[3].Value, Next.Cells[4].Value });
    }

    [Fact]
    public void RowPicksFillLocationClassUnitAndLot()
    {
        var r = NewRow();
        r.Cells[0].Value = "GLUE";
        // Each pair is a column and the key picked there: location, class and unit, then lot
        // number by lot id 2, which should fill Lot 2 and Lot Number LOT-B.
        foreach (var p in new[] { Tuple.Create(3, "WS"), Tuple.Create(4, "ADM"), Tuple.Create(2, "BOX"), Tuple.Create(11, "2") })
        {
            IA.DGV.CurrentCell = r.Cells[p.Item1];
            ((Button)Button(IA.DGV)).PerformClick();
            Pick(IA, p.Item2);
        }
        Assert.Equal(new object[] { "WS", "ADM", "BOX", 2, "LOT-B" }, new[] { r.Cells[3].Value, r.Cells[4].Value, r.Cells[2].Value, r.Cells[10].Value, r.Cells[11].Value });
    }

    [Fact]
    public void F5OpensTheLookupAndEnterJumpsOnlyForInventoryAdjustment()
    {
        var r = NewRow();
        // A second row exists, so Enter in column 7 has a row 1 to move to.
        Row(IA.DGV);
        IA.DGV.CurrentCell = r.Cells[3];
        // Call reaches the protected method by reflection.
        Call(IA.DGV, "OnKeyDown", new KeyEventArgs(Keys.F5));
        Assert.NotNull(IA.Controls["SHOW"]);
        ((Form)IA.Controls["SHOW"]).Close();
        IA.C_TYPE.Text = "opening balance";
        IA.DGV.CurrentCell = r.Cells[7];
        // With opening balance, Enter on Quantity keeps the column and moves down one row. With
        // inventory adjustment, Enter on Cost goes to column 0 of the last row.
        Call(IA.DGV, "ProcessDialogKey", Keys.Return);
        Assert.Equal(new[] { 1, 7 }, new[] { IA.DGV.CurrentCell.RowIndex, IA.DGV.CurrentCell.ColumnIndex });
        IA.C_TYPE.Text = "inventory adjustment";
        IA.DGV.CurrentCell = r.Cells[8];
        Call(IA.DGV, "ProcessDialogKey", Keys.Return);
        Assert.Equal(new[] { IA.DGV.RowCount - 1, 0 }, new[] { IA.DGV.CurrentCell.RowIndex, IA.DGV.CurrentCell.ColumnIndex });
    }

    [Fact]
    public void LocationLocksWhileABatchIsSetAndClearingCascades()
    {
        var r = NewRow();
        r.Cells[6].Value = "3";
        IA.DGV.CurrentCell = r.Cells[3];
        // A batch in column 6 locks Location and hides the grid button.
        Assert.True(IA.DGV.Columns[3].ReadOnly);
        Assert.False(Button(IA.DGV).Visible);
        r.Cells[3].Value = "WS";
        r.Cells[10].Value = 2;
        r.Cells[11].Value = "LOT-B";
        r.Cells[0].Value = "GLUE";
        r.Cells[1].Value = "Glue";
        // Clearing the batch clears location, lot and lot number together.
        r.Cells[6].Value = "";
        Assert.Equal(new object[] { null, null, null }, new[] { r.Cells[3].Value, r.Cells[10].Value, r.Cells[11].Value });
        IA.DGV.CurrentCell = r.Cells[2];
        IA.DGV.CurrentCell = r.Cells[3];
        Assert.False(IA.DGV.Columns[3].ReadOnly);
        r.Cells[0].Value = "";
        Assert.Null(r.Cells[1].Value);
    }

    [Fact]
    public void LotNumberMustBeALotOfTheItemAtTheLocation()
    {
        var r = NewRow();
        r.Cells[0].Value = "GLUE";
        r.Cells[3].Value = "WS";
        // LOT-A is refused for GLUE at WS and leaves the cell empty, while LOT-B is accepted and
        // sets Lot to 2.
        Type(IA.DGV, 0, 11, "LOT-A");
        Assert.Null(r.Cells[11].Value);
        Type(IA.DGV, 0, 11, "LOT-B");
        Assert.Equal(2, Convert.ToInt32(r.Cells[10].Value));
    }

    [Fact]
    public void MinusSignsGoOnlyWhileBatchNoReadsZero()
    {
        var r = NewRow();
        r.Cells[6].Value = "0";
        // With batch "0" the sign is dropped and the value rounded to two places, so -5.129 gives
        // 5.13. With batch 4 the minus stays.
        Type(IA.DGV, 0, 7, "-5.129");
        Type(IA.DGV, 0, 8, "-2.5");
        Assert.Equal(new object[] { 5.13, 2.5 }, new[] { r.Cells[7].Value, r.Cells[8].Value });
        r.Cells[6].Value = "4";
        Type(IA.DGV, 0, 7, "-3");
        Assert.Equal(-3, Convert.ToDouble(r.Cells[7].Value));
    }
}
