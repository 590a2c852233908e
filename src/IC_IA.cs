/*
 * Drives an inventory-adjustment form made of a header (id, date, type, class, remark) and a grid
 * of item lines. BTN_GRID, F5 and the header lookup all open a shared find dialog through Find,
 * which first records in CTRL what is being picked. The dialog then calls DoubleClick_KeyPress,
 * which writes the pick into the header or the current grid row and closes the dialog. A pick from
 * ame_ic_ia stores its position in CustomModule.ARR_INDEX[27] and clicks B_N, which reloads the
 * header and its lines from the database. Grid events keep dependent cells consistent, resolve
 * typed lot names to ids and refresh quantity-on-hand on every cell entered.
 */
using System;
using System.Data;
using System.Linq;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
using CustomClass;

namespace Lib3
{
    public partial class IC_IA : System.Windows.Forms.Form
    {
        /// <summary>
        /// Callback handed to ShowFind. Sender is the find dialog's grid, and its first selected
        /// row is the pick, with cell 0 as the id and cell 1 as the name. CTRL, set by Find before
        /// the dialog opened, chooses where the values go. With no selected row nothing is written
        /// and the dialog stays open. Each case closes the form found as the control named SHOW
        /// once its values are written.
        /// </summary>
        public void DoubleClick_KeyPress(object sender)
        {
            System.Windows.Forms.Form SHOW = Controls["SHOW"] as System.Windows.Forms.Form;
            var DGVX = sender as CustomDataGridView;
            if (DGVX.SelectedRows.Count > 0)
            {
                DataGridViewRow row = DGVX.SelectedRows[0];
                switch (CTRL)
                {
                    case CTRL_KEYPRESS.HD:
                        {
                            // Turns the picked ame_ic_ia id into its record position and stores it
                            // in the slot B_N_Click reads, so the click that follows loads that
                            // document.
                            CustomModule.ARR_INDEX[27] = CustomModule.INDEX_NUM("ame_ic_ia", Conversions.ToString(row.Cells[0].Value), "");
                            B_N.PerformClick();
                            SHOW.Close();
                            break;
                        }

                    case CTRL_KEYPRESS.DT:
                        {
                            // Fills the grid's current row, not a selected one. BTN_GRID_Click,
                            // the only caller of Find with DT, has already moved the current cell
                            // off the new row.
                            DataGridViewRow dtrow = DGV.Rows[DGV.CurrentCell.RowIndex];
                            dtrow.Cells["Item Id"].Value = row.Cells[0].Value;
                            dtrow.Cells["Item Name"].Value = row.Cells[1].Value;
                            // Only element 0, the item's default unit, is used.
                            var listItemPrice = MyDefUomAndPrice(Conversions.ToString(dtrow.Cells["Item Id"].Value), "");
                            dtrow.Cells["Uom Id"].Value = listItemPrice[0];
                            // Batch No is written before Location Id, in the same order as in
                            // B_N_Click.
                            var batchLoc = BatchLoc(Conversions.ToString(dtrow.Cells["Item Id"].Value));
                            dtrow.Cells["Batch No"].Value = batchLoc[0];
                            dtrow.Cells["Location Id"].Value = batchLoc[1];
                            // The first line takes its default class from the header's T_CLA.
                            // Later lines copy the class of the line above, and only when their
                            // own class is empty.
                            if (dtrow.Index == 0)
                            {
                                if (Operators.CompareString(CustomModule.NullOK(dtrow.Cells["Class Id"].Value), "", false) == 0)
                                    dtrow.Cells["Class Id"].Value = T_CLA.Text.Trim();
                            }
                            else
                            {
                                var dtrowAbove = DGV.Rows[DGV.CurrentCell.RowIndex - 1];
                                if (Operators.CompareString(CustomModule.NullOK(dtrow.Cells["Class Id"].Value), "", false) == 0)
                                    dtrow.Cells["Class Id"].Value = dtrowAbove.Cells["Class Id"].Value;
                                // Last non-new row whose column 6 is empty. This can be the
                                // current row itself, and then the location stays empty.
                                var lastNoBatch = (from r in DGV.Rows.Cast<DataGridViewRow>()
                                          where !r.IsNewRow && Operators.CompareString(CustomModule.NullOK(r.Cells[6].Value), "", false) == 0
                                          select r).LastOrDefault();
                                // A line with neither location nor batch borrows that row's
                                // location. For example, an item with no batches gets the location
                                // of the latest line whose column 6 is empty.
                                if (Operators.CompareString(CustomModule.NullOK(dtrow.Cells["Location Id"].Value), "", false) == 0 && Operators.CompareString(CustomModule.NullOK(dtrow.Cells["Batch No"].Value), "", false) == 0 && !Information.IsNothing(lastNoBatch))
                                    dtrow.Cells["Location Id"].Value = lastNoBatch.Cells["Location Id"].Value;
                            }

                            SHOW.Close();
                            break;
                        }

                    case CTRL_KEYPRESS.TA:
                        {
                            // A class pick for the header: the id and name go to the two header
                            // text boxes, not to the grid.
                            T_CLA.Text = Conversions.ToString(row.Cells[0].Value);
                            T_CLA_NAME.Text = Conversions.ToString(row.Cells[1].Value);
                            SHOW.Close();
                            break;
                        }

                    // Location, class and unit picks each overwrite one cell of the current grid
                    // row with the picked id. A non-empty value triggers no clearing in
                    // DGV_CellValueChanged.
                    case CTRL_KEYPRESS.LO:
                        {
                            var drLoc = DGV.Rows[DGV.CurrentCell.RowIndex];
                            drLoc.Cells["Location Id"].Value = row.Cells[0].Value;
                            SHOW.Close();
                            break;
                        }

                    case CTRL_KEYPRESS.CLASS:
                        {
                            var drClass = DGV.Rows[DGV.CurrentCell.RowIndex];
                            drClass.Cells["Class Id"].Value = row.Cells[0].Value;
                            SHOW.Close();
                            break;
                        }

                    case CTRL_KEYPRESS.UOM:
                        {
                            var drUom = DGV.Rows[DGV.CurrentCell.RowIndex];
                            drUom.Cells["Uom Id"].Value = row.Cells[0].Value;
                            SHOW.Close();
                            break;
                        }

                    case CTRL_KEYPRESS.LOT:
                        {
                            // Stores both the numeric lot id and its name, the same pair
                            // DGV_CellEndEdit stores for a typed lot.
                            var drlot = DGV.Rows[DGV.CurrentCell.RowIndex];
                            drlot.Cells["Lot"].Value = row.Cells[0].Value;
                            drlot.Cells["Lot Number"].Value = row.Cells[1].Value;
                            SHOW.Close();
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// F5 opens the finder for the current column. Enter on column 7 or 8 jumps to column 0 of
        /// the last row, for example row index 3 of 4 rows. The type must match "inventory
        /// adjustment" exactly, case included, after trimming.
        /// </summary>
        public void DGV_KeyDown(object sender, global::System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5)
            {
                BTN_GRID.PerformClick();
            }

            else if (e.KeyCode == Keys.Return)
            {
                if (Operators.CompareString(C_TYPE.Text.Trim(), "inventory adjustment", false) == 0)
                {
                    if (new[] { 7, 8 }.Contains(DGV.CurrentCell.ColumnIndex))
                    {
                        if (DGV.RowCount > 0)
                            DGV.CurrentCell = DGV.Rows[DGV.RowCount - 1].Cells[0];
                    }
                }
            }
        }

        /// <summary>
        /// Every cell entered refreshes the four quantity-on-hand boxes from that row's location,
        /// item and unit.
        /// </summary>
        public void DGV_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex != -1 && e.ColumnIndex != -1)
            {
                var r = DGV.Rows[e.RowIndex];
                string Loc = CustomModule.NullOK(r.Cells["Location Id"].Value);
                string Item = CustomModule.NullOK(r.Cells["Item Id"].Value);
                string Uom = CustomModule.NullOK(r.Cells["Uom Id"].Value);
                CustomModule.MyLoadQOH(Loc, Item, Uom, T_LOC, T_LOC_ALL, T_QOH, T_QOH_ALL);
                // Column 3 is editable and shows the button only while column 6 of this row is
                // empty. ReadOnly is set on the whole column, so it holds until column 3 is
                // entered again. Any other column always shows the button.
                if (e.ColumnIndex == 3)
                {
                    if (Operators.CompareString(CustomModule.NullOK(r.Cells[6].Value), "", false) == 0)
                    {
                        DGV.Columns[3].ReadOnly = false;
                        DGV.ShowButton = true;
                    }
                    else
                    {
                        DGV.Columns[3].ReadOnly = true;
                        DGV.ShowButton = false;
                    }
                }
                else
                {
                    DGV.ShowButton = true;
                }
            }
        }

        /// <summary>
        /// Assigning a button moves the Click subscription, removing it from the previous button
        /// and adding it to the new one, so BTN_GRID_Click follows whichever button is current.
        /// </summary>
        private System.Windows.Forms.Button BTN_GRID
        {
            get
            {
                return _BTN_GRID;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                var evn = new EventHandler(this.BTN_GRID_Click);
                if (_BTN_GRID != null)
                {
                    _BTN_GRID.Click -= evn;
                }

                _BTN_GRID = value;
                if (_BTN_GRID != null)
                {
                    _BTN_GRID.Click += evn;
                }
            }
        }

        private System.Windows.Forms.TextBox TXT_GRID
        {
            get
            {
                return _TXT_GRID;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _TXT_GRID = value;
            }
        }

        private System.Windows.Forms.TextBox T_CUR
        {
            get
            {
                return _T_CUR;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _T_CUR = value;
            }
        }

        /// <summary>
        /// Sets the form's icon through the shared module when the form loads.
        /// </summary>
        public void IC_IA_Load(object sender, EventArgs e)
        {
            CustomModule.MyIcon(this);
        }

        /// <summary>
        /// Clears cascade from one cell to the next. Emptying column 0 clears column 1, and
        /// emptying column 3 clears columns 10 and 11. Emptying column 6 clears column 3, which
        /// re-enters this handler and clears 10 and 11 as well. Non-empty values change nothing.
        /// </summary>
        public void DGV_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex != -1 && e.ColumnIndex != -1)
            {
                var r = DGV.Rows[e.RowIndex];
                switch (e.ColumnIndex)
                {
                    case 0:
                        {
                            if (Operators.CompareString(CustomModule.NullOK(r.Cells[e.ColumnIndex].Value), "", false) == 0)
                                r.Cells[1].Value = null;
                            break;
                        }

                    case 3:
                        {
                            if (Operators.CompareString(CustomModule.NullOK(r.Cells[e.ColumnIndex].Value), "", false) == 0)
                            {
                                r.Cells[10].Value = null;
                                r.Cells[11].Value = null;
                            }

                            break;
                        }

                    case 6:
                        {
                            if (Operators.CompareString(CustomModule.NullOK(r.Cells[e.ColumnIndex].Value), "", false) == 0)
                                r.Cells[3].Value = null;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// A typed Lot Number is matched by name against lots that have a batch for this row's
        /// location and item. A match stores the lot id in Lot and rewrites the name as the table
        /// holds it. No match clears both cells, and an emptied name clears Lot only.
        /// </summary>
        public void DGV_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != -1 && e.RowIndex != -1)
            {
                var NameCol = DGV.Columns[e.ColumnIndex].Name;
                if (Operators.CompareString(NameCol, "Lot Number", false) == 0)
                {
                    string Lot = CustomModule.NullOK(DGV.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                    if (Operators.CompareString(Lot, "", false) != 0)
                    {
                        // Several lots may match; the first returned row wins.
                        DataTable dtLot = CustomModule.GetTable("ame_sys_lot T1 INNER JOIN ame_sl_ic_batch T2 ON T1.int_lotid = T2.int_lotid", "T1.int_lotid, T1.var_name", null, new object[] { "T1.var_name", "=", Lot, "AND", "T2.var_locid", "=",
                        CustomModule.NullOK(DGV.Rows[e.RowIndex].Cells["Location Id"].Value), "AND", "T2.var_itemid", "=",
                        CustomModule.NullOK(DGV.Rows[e.RowIndex].Cells["Item Id"].Value) }, null, null);
                        if (dtLot.Rows.Count > 0)
                        {
                            DGV.Rows[e.RowIndex].Cells["Lot"].Value = dtLot.AsEnumerable().ElementAtOrDefault(0).ItemArray[0];
                            DGV.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dtLot.AsEnumerable().ElementAtOrDefault(0).ItemArray[1];
                        }
                        else
                        {
                            DGV.Rows[e.RowIndex].Cells["Lot"].Value = null;
                            DGV.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = null;
                        }
                    }
                    else
                    {
                        DGV.Rows[e.RowIndex].Cells["Lot"].Value = null;
                    }
                }
                else if (Operators.CompareString(NameCol, "Quantity", false) == 0 || Operators.CompareString(NameCol, "Cost", false) == 0)
                {
                    var r = DGV.Rows[e.RowIndex];
                    // Only lines whose Batch No converts to 0 are rewritten. Every minus sign is
                    // removed before conversion, so "-5" becomes 5, and the quantity or cost
                    // setting is passed along. Both cells are rewritten, whichever one was edited.
                    if (CustomModule.ToDouble(r.Cells["Batch No"].Value, 0) == 0)
                    {
                        r.Cells["Quantity"].Value = CustomModule.ToDouble(CustomModule.NullOK(r.Cells["Quantity"].Value).Replace("-", ""), P_DEC_QTY_FUN);
                        r.Cells["Cost"].Value = CustomModule.ToDouble(CustomModule.NullOK(r.Cells["Cost"].Value).Replace("-", ""), P_DEC_COST_FUN);
                    }
                }
            }
        }

        /// <summary>
        /// Each read queries the setting again through GetFunction; nothing is cached.
        /// </summary>
        internal int P_DEC_QTY_FUN => Conversions.ToInteger(CustomModule.GetFunction("AME_FUN_SETTING", new object[] { "P1", "DEC_QTY" }));
        internal int P_DEC_COST_FUN => Conversions.ToInteger(CustomModule.GetFunction("AME_FUN_SETTING", new object[] { "P1", "DEC_COST" }));

        /// <summary>
        /// CTRL must be set before ShowFind, because the dialog's callback reads it to decide where
        /// the pick goes.
        /// </summary>
        private void Find(CTRL_KEYPRESS Key, string Table, string Fields, object[] Where)
        {
            CTRL = Key;
            CustomModule.ShowFind(this, Table, Fields, Where, DoubleClick_KeyPress);
        }

        /// <summary>
        /// Opens the finder that matches the current column; columns without a case open nothing.
        /// With no current row the click does nothing.
        /// </summary>
        private void BTN_GRID_Click(object sender, EventArgs e)
        {
            DataGridViewRow r = DGV.CurrentRow;
            if (r == null)
                return;
            // A pick lands on a real row: the grid's new row is added first.
            if (r.IsNewRow)
                DGV.CurrentCell = DGV.Rows[DGV.Rows.Add()].Cells[DGV.CurrentCell.ColumnIndex];
            switch (DGV.CurrentCell.ColumnIndex)
            {
                case 0: case 1: Find(CTRL_KEYPRESS.DT, "ame_ic_item", "var_itemid Id, var_name Name, var_uomid Unit", null); break;
                case 2: Find(CTRL_KEYPRESS.UOM, "ame_ic_uom", "var_uomid Id, var_name Name", null); break;
                case 3: Find(CTRL_KEYPRESS.LO, "ame_ic_loc", "var_locid Id, var_name Name", null); break;
                case 4: Find(CTRL_KEYPRESS.CLASS, "ame_sys_class", "var_claid Id, var_name Name", null); break;
                // Lots are listed only where a batch exists for the row's item and location, the
                // same join DGV_CellEndEdit uses for typed names.
                case 10: case 11: Find(CTRL_KEYPRESS.LOT, "ame_sys_lot T1 INNER JOIN ame_sl_ic_batch T2 ON T1.int_lotid = T2.int_lotid", "T1.int_lotid Lot, T1.var_name `Lot Number`, T2.dbl_qty Quantity", new object[] { "T2.var_itemid", "=", r.Cells["Item Id"].Value, "AND", "T2.var_locid", "=", r.Cells["Location Id"].Value }); break;
            }
        }

        private void B_N_Click(object sender, EventArgs e)
        {
            // Returns early while the stored position is negative.
            if (CustomModule.ARR_INDEX[27] < 0)
                return;
            // Reads the header row chosen by ARR_INDEX[27], ordered by var_id, with the class name
            // from the joined class table. Rows[0] throws if no row comes back.
            DataRow h = CustomModule.GetTable("ame_ic_ia T LEFT JOIN ame_sys_class C ON C.var_claid = T.var_claid", "T.*, C.var_name", "T.var_id", null, 1, CustomModule.ARR_INDEX[27]).Rows[0];
            T_ID.Text = CustomModule.NullOK(h["var_id"]);
            D_DATE.Value = Conversions.ToDate(h["dat_date"]);
            C_TYPE.Text = CustomModule.NullOK(h["var_type"]);
            T_CLA.Text = CustomModule.NullOK(h["var_claid"]);
            T_CLA_NAME.Text = CustomModule.NullOK(h["var_name"]);
            T_REM.Text = CustomModule.NullOK(h["var_desc"]);
            // The grid is emptied before the lines of T_ID are added back in int_no order.
            DGV.Rows.Clear();
            // Batch No comes before Location Id, whose clearing it would otherwise cascade into.
            foreach (DataRow dr in CustomModule.GetTable("ame_ic_ia_detail D LEFT JOIN ame_ic_item I ON I.var_itemid = D.var_itemid LEFT JOIN ame_sys_lot L ON L.int_lotid = D.int_lotid",
                "D.var_itemid `Item Id`, I.var_name `Item Name`, D.var_uomid `Uom Id`, D.int_batch `Batch No`, D.var_locid `Location Id`, D.var_claid `Class Id`, D.var_rem Remark, D.dbl_qty Quantity, D.dbl_cost Cost, D.int_no Line, D.int_lotid Lot, L.var_name `Lot Number`",
                "D.int_no", new object[] { "D.var_id", "=", T_ID.Text }, null, null).Rows)
            {
                // Each column alias is written to the grid cell of the same name, so the aliases
                // must match the grid's column names. Each write raises DGV_CellValueChanged.
                DataGridViewRow r = DGV.Rows[DGV.Rows.Add()];
                foreach (DataColumn c in dr.Table.Columns)
                    r.Cells[c.ColumnName].Value = dr[c];
            }
        }

        // The item's default unit, then its price.
        private object[] MyDefUomAndPrice(string Item, string Uom)
        {
            // Throws when no item has this id, since Rows[0] is read unchecked.
            return CustomModule.GetTable("ame_ic_item", "var_uomid, dbl_price", null, new object[] { "var_itemid", "=", Item }, null, null).Rows[0].ItemArray;
        }

        // The item's first batch number and its location; empty strings when it has none.
        private string[] BatchLoc(string Item)
        {
            // Batches are ordered by int_batch, and the first row wins. For example, batches 3 and
            // 7 give "3" and the location stored with batch 3.
            DataTable t = CustomModule.GetTable("ame_sl_ic_batch", "int_batch, var_locid", "int_batch", new object[] { "var_itemid", "=", Item }, 1, 0);
            return t.Rows.Count > 0 ? new[] { CustomModule.NullOK(t.Rows[0][0]), CustomModule.NullOK(t.Rows[0][1]) } : new[] { "", "" };
        }
    }
}
