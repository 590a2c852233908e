/*
 * Edits internal usage records: a header kept in the text fields and detail rows kept in the DGV
 * grid, stored in ame_ic_iu and ame_ic_iu_detail. Every load goes through B_N_Click, which reads
 * the record whose position is in CustomModule.ARR_INDEX[24]. Save, post, repost, delete and copy
 * set that slot with INDEX_NUM and then call B_N.PerformClick to redisplay the record, and set it
 * to -1 to stop the button from reloading. M_SAVE.Tag chooses between creating a record and
 * updating the shown one, and M_ACTION_1.Tag chooses between posting and reposting. Grid lookups
 * go through Find, which stores the target in CTRL and TO for DoubleClick_KeyPress to fill in when
 * the user picks a row.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using CustomClass;


namespace Lib3
{
    [DesignerGenerated()]
    public partial class IC_IU : Form
    {

        internal virtual ToolStripMenuItem M_DELETE { get; set; }
        internal virtual ToolStripMenuItem M_PRINT { get; set; }
        /// <summary>
        /// Holds the record id, or "***NEW***" after a copy; most statements below use its trimmed
        /// text as the record key.
        /// </summary>
        internal virtual TextBox T_ID { get; set; }
        
        internal virtual ComboBox C_TYPE { get; set; }
        
        internal virtual TextBox T_REF { get; set; }
        
        internal virtual DateTimePicker D_DATE { get; set; }
        
        internal virtual TextBox T_REM { get; set; }
         
        /// <summary>
        /// Shows var_status; B_N_Click compares it with "Open" to decide whether the record can be
        /// edited.
        /// </summary>
        internal virtual Label L_STATUS { get; set; }

        /// <summary>
        /// Clicking this reloads the record at ARR_INDEX[24]; the other methods click it in code
        /// instead of loading fields themselves.
        /// </summary>
        public virtual Button B_N { get; set; }
        
        /// <summary>
        /// Its Tag is "" for an unsaved copy and "Save" for a loaded record, and Click_Save reads
        /// it to choose insert or update.
        /// </summary>
        internal virtual ToolStripMenuItem M_SAVE { get; set; }
        
        internal virtual ToolStripMenuItem M_ATTACH { get; set; }

        public virtual CustomClass.CustomDataGridView DGV { get; set; }
        
        internal virtual ToolStripMenuItem M_ACTION { get; set; }
        
        /// <summary>
        /// B_N_Click sets its Tag to "POST" or "REPOST", and Click_Post branches on that value.
        /// </summary>
        internal virtual ToolStripMenuItem M_ACTION_1 { get; set; }
        
        internal virtual ToolStripMenuItem M_ACTION_2 { get; set; }
        
        internal virtual ToolStripMenuItem M_COPY_1 { get; set; }
        
        internal virtual TextBox T_CLA_NAME { get; set; }
                
        internal virtual TextBox T_CLA { get; set; }
        
        internal virtual Label T_LOC { get; set; }

/// <summary>
/// Loads a chosen record into the form as the starting content, then points the save at either the
/// current id or a new one.
/// </summary>
public void Click_Copy_From()
{
         // Read before the dialog, because B_N.PerformClick below replaces T_ID with the copied
         // record's id.
         string currentId = T_ID.Text.Trim();
	// SHOW CHILD
         DIALOG f = new DIALOG();
         f.Pro_ProcedureName = "AME_PRO_DIALOG_IC_IU";
         f.Pro_Param.Add("");

         DataGridViewRow newDataRow;
         // On Cancel the form is left unchanged and only the dialog is disposed.
         if (f.ShowDialog() == DialogResult.OK)
         {

             // ADD NEW ITEM.
             newDataRow = f.dgv.SelectedRows[0];

                // The first cell of the picked row is treated as the record id, and its position
                // feeds B_N_Click.
                CustomModule.ARR_INDEX[24] = CustomModule.INDEX_NUM("ame_ic_iu", Conversions.ToString(newDataRow.Cells[0].Value), "");
                B_N.PerformClick();
                // If the id shown before the copy exists, the save keeps it and writes the copied
                // content over that record; otherwise the content becomes a new record.
                if (CustomModule.Exist("ame_ic_iu", "var_id", new object[] { "var_id", "=", currentId }, new string[] { "internal usage", currentId }))
                {
                    M_SAVE.Tag = "Save";
                    T_ID.Text = currentId;
                }
                else
                {
                    T_ID.Text = "***NEW***";
                    M_SAVE.Tag = "";
                }
                CustomModule.ClearCtrl(new Control[] { L_STATUS });
                // Reset to -1 so that a later B_N click does not reload the copied record over the
                // edits.
                CustomModule.ARR_INDEX[24] = -1;
                Enable(true);
                // Actions that need a stored record stay off until the copy is saved.
                CustomModule.EnableCtrl(false, new ToolStripMenuItem[] { M_DELETE, M_PRINT, M_COPY_1, M_ATTACH, M_ACTION, M_ACTION_1, M_ACTION_2 });
            }
         f.Dispose();
         f = null;

}

        
/// <summary>
/// Turns the shown record into an unsaved copy: the fields and grid stay, and the id and the save
/// mode are reset to new.
/// </summary>
public void Click_Copy_To()
{
	 T_ID.Text = "***NEW***";
            M_SAVE.Tag = "";
            CustomModule.ClearCtrl(new Control[] { L_STATUS });
            CustomModule.ARR_INDEX[24] = -1;
            Enable(true);
            CustomModule.EnableCtrl(false, new ToolStripMenuItem[] { M_DELETE, M_PRINT, M_COPY_1, M_ATTACH, M_ACTION, M_ACTION_1, M_ACTION_2 });

}

        
/// <summary>
/// Posts an Open record or reposts a Posted one, depending on M_ACTION_1.Tag. Any exception ends in
/// an error message instead of propagating.
/// </summary>
public void Click_Post()
{
	 try
            {
                if (Operators.ConditionalCompareObjectEqual(M_ACTION_1.Tag, "POST", false))
                {
                     // A true result from MyPermission ends the method, so the checks below run
                     // only for permitted users.
                     if (CustomModule.MyPermission(CustomModule.FrmRep.GSETUP, CustomModule.Permission.SubAdd, Strings.UCase(Name)))
                            return;
                        // Posting needs the record to still be Open in the table, whatever the
                        // form shows.
                        if (CustomModule.Exist("ame_ic_iu", "var_status", new object[] { "var_status", "=", "Open", "AND",  "var_id", "=", T_ID.Text.Trim() }, new string[0]))
                        {
                            if (CustomModule.SysLockPeriod("internal usage", T_ID.Text.Trim(), D_DATE.Value.Date))
                            {
                                return;
                            }
                            // ALLOW NEGATIVE
                            string[] val;
                            // The result is either empty (no warning) or "message;flag". A flag of
                            // "0" blocks the post, and any other flag asks the user whether to go
                            // on.
                            string A_NEG = Conversions.ToString(CustomModule.GetFunction("AME_FUN_ITEM_NEG", new object[] { "P1", "IC-IU", "P2", T_ID.Text.Trim(), "P3", "USAGE_SAVE_POST" }));
                            if (Operators.CompareString(A_NEG, "", false) != 0)
                            {
                                val = A_NEG.Split(';');
                                // For example "Stock short;0" shows the message and stops, while
                                // "Stock short;1" asks Yes/No and posts only on Yes.
                                if (Operators.CompareString(val[1], "0", false) == 0)
                                {
                                    Interaction.MsgBox(val[0], MsgBoxStyle.Exclamation, CustomModule.AppMsg);
                                    return;
                                }
                                else if (Interaction.MsgBox(val[0] + "Do you want to continue?", MsgBoxStyle.Question | MsgBoxStyle.YesNo, CustomModule.AppMsg) == MsgBoxResult.No)
                                {
                                    return;
                                }
                            }
                            // NEGATIVE
                            if (CustomModule.SysNegativeMsg("IC-IU", T_ID.Text.Trim(), "POST"))
                                return;
                            if (CustomModule.Loading_Message(CustomModule.MSG_TYPE.ASK, CustomModule.MSG_KEY.SysConfirmationInsert, new string[] { "internal usage", T_ID.Text.Trim() }))
                            {
                                // P3 to P5 are passed as -1 here.
                                CustomModule.ExecuteProcedue("AME_PRO_POST_IC_IU_1", new object[] {"P1", T_ID.Text.Trim(),"P2", CustomModule.UID, "P3", -1, "P4", -1, "P5", -1});
                                CustomModule.MyLog(CustomModule.ModuleType.ICIU, CustomModule.ActionType.Post, T_ID.Text.Trim());
                                CustomModule.Loading_Message(CustomModule.MSG_TYPE.OK, CustomModule.MSG_KEY.SysSaveComplete, new string[] { "Post" });
                                CustomModule.ARR_INDEX[24] = CustomModule.INDEX_NUM("ame_ic_iu", T_ID.Text.Trim(), "");
                                B_N.PerformClick();
                            }

                        }
                }
                else
                {
                     // Repost branch: it needs modify rights, a Posted status, an unlocked period
                     // and the REPOST right for the record's type.
                     if (CustomModule.MyPermission(CustomModule.FrmRep.GSETUP, CustomModule.Permission.SubModify, Strings.UCase(Name)))
                            return;
                        if (CustomModule.Exist("ame_ic_iu", "var_status", new object[] { "var_status", "=", "Posted", "AND",  "var_id", "=", T_ID.Text.Trim() }, new string[0]))
                        {
                            if (CustomModule.SysLockPeriod("internal usage", T_ID.Text.Trim(), D_DATE.Value.Date))
                            {
                                return;
                            }
                            if (Permission_Save(C_TYPE.Text.Trim(), "REPOST"))
                                return;
                            if (CustomModule.Loading_Message(CustomModule.MSG_TYPE.ASK, CustomModule.MSG_KEY.SysConfirmationPost, new string[] { "internal usage", T_ID.Text.Trim() }))
                            {
                                // The detail and header rows are rewritten from the form before
                                // AME_PRO_POST_IC_IU_2 runs with P3 = 1.
                                Insert_Detail(T_ID.Text.Trim());
                                // dat_date takes its day from D_DATE and its time of day from the
                                // clock when the statement runs.
                                CustomModule.UpdateTable("ame_ic_iu", new object[] { "var_id", "=", T_ID.Text.Trim() }, new object[] { "var_type", C_TYPE.Text.Trim(), "var_ref", T_REF.Text.Trim(), "var_desc", T_REM.Text.Trim(), "var_claid", T_CLA.Text.Trim(), "var_cur", T_CUR.Text.Trim(), "var_modify", CustomModule.UID, "dat_modify", DateAndTime.Now, "dat_date", D_DATE.Value.Date.Add(DateAndTime.Now.TimeOfDay) });
                                CustomModule.ExecuteProcedue("AME_PRO_POST_IC_IU_2", new object[] {"P1", T_ID.Text.Trim(),"P2", CustomModule.UID, "P3", 1});
                                CustomModule.MyLog(CustomModule.ModuleType.ICIU, CustomModule.ActionType.ReverseandPost, T_ID.Text.Trim());
                                CustomModule.Loading_Message(CustomModule.MSG_TYPE.OK, CustomModule.MSG_KEY.SysSaveComplete, new string[] { "Repost" });
                                CustomModule.ARR_INDEX[24] = CustomModule.INDEX_NUM("ame_ic_iu", T_ID.Text.Trim(), "");
                                B_N.PerformClick();
                            }

                        }
                }
            }
            catch (Exception ex)
            {
                CustomModule.Loading_Message(CustomModule.MSG_TYPE.ERROR, CustomModule.MSG_KEY.SysErrSaveApp, new string[] { ex.Message });
            }

}

        
/// <summary>
/// Runs AME_PRO_POST_IC_IU_2 with P3 = 0 on a Posted record after the rights, status, period and
/// confirmation checks, then reloads the record.
/// </summary>
public void Click_Post_Delete()
{
	 try
            {
                if (CustomModule.MyPermission(CustomModule.FrmRep.GSETUP, CustomModule.Permission.SubDelete, Strings.UCase(Name)))
                    return;
                
                    if (CustomModule.Exist("ame_ic_iu", "var_status", new object[] { "var_status", "=", "Posted", "AND",  "var_id", "=", T_ID.Text.Trim() }, new string[0]))
                    {
                        if (CustomModule.SysLockPeriod("internal usage", T_ID.Text.Trim(), D_DATE.Value.Date))
                        {
                            return;
                        }
                        if (CustomModule.Loading_Message(CustomModule.MSG_TYPE.ASK, CustomModule.MSG_KEY.SysConfirmationDelete, new string[] { "internal usage", T_ID.Text.Trim() }))
                        {
                            CustomModule.ExecuteProcedue("AME_PRO_POST_IC_IU_2", new object[] { "P1", T_ID.Text.Trim(), "P2", CustomModule.UID, "P3", 0 });
                            CustomModule.MyLog(CustomModule.ModuleType.ICIU, CustomModule.ActionType.Delete, T_ID.Text.Trim());
                            CustomModule.Loading_Message(CustomModule.MSG_TYPE.OK, CustomModule.MSG_KEY.SysSaveComplete, new string[] { "Delete Posted Transaction" });
                            CustomModule.ARR_INDEX[24] = CustomModule.INDEX_NUM("ame_ic_iu", T_ID.Text.Trim(), "");
                            B_N.PerformClick();
                        }
                    }
                
            }
            catch (Exception ex)
            {
                CustomModule.Loading_Message(CustomModule.MSG_TYPE.ERROR, CustomModule.MSG_KEY.SysErrSaveApp, new string[] { ex.Message });
            }

}

        
/// <summary>
/// Opens the journal entry linked to a posted record in the GL_JE form. Nothing happens if the
/// record is not Posted, because the query then returns no rows.
/// </summary>
public void Click_View()
{
	 if (CustomModule.MyPermission(CustomModule.FrmRep.GL_JE, CustomModule.Permission.SubView, "GL_JE")) return;            
            // COALESCE turns a missing int_jid into 0, so the value looked up below is never null.
            DataTable dt = CustomModule.GetTable("ame_ic_iu T", "COALESCE(T.int_jid, 0)", null, new object[] { "T.var_id", "=", T_ID.Text.Trim(), "AND", "T.var_status", "=", "Posted" }, null, null);
            if (dt.Rows.Count > 0)
            {
                                
                var child = CustomModule.GetChild("GL_JE", "GL_JE");
                GL_JE F;
                // An open GL_JE child is reused, so repeated clicks do not open a second window.
                if (child == null) F = new GL_JE(); else { F = (GL_JE)child; }
                F.BringToFront(); // Form in Focus
                F.MdiParent = CustomModule.F;
                F.Show();
                // start find
                CustomModule.ARR_INDEX[31] = CustomModule.INDEX_NUM("ame_gl_je", Conversions.ToString(dt.AsEnumerable().ElementAtOrDefault(0)[0]), "");
                F.B_N.PerformClick();
                F = null;
            }
}

        /// <summary>
        /// Fills the class and the grid from the template dialog: the grid rows come from
        /// AME_PRO_LOAD_GEN_TEM for the ids that were checked.
        /// </summary>
        public void Click_Template()
        {
            // SHOW CHILD
            IC_IU_TEM_GEN F = new IC_IU_TEM_GEN();
            if (F.ShowDialog() == DialogResult.OK)
            {
                T_CLA.Text = F.T_CLA.Text.Trim();
                T_CLA_NAME.Text = F.T_CLA_NAME.Text.Trim();
                // Takes column 0 of each dialog row whose column 1 is checked.
                var CHECK = F.DGV.Rows.Cast<DataGridViewRow>()
                .Where(row => Convert.ToBoolean(row.Cells[1].Value))
                .Select(row => Convert.ToString(row.Cells[0].Value))
                .ToArray();
                // With nothing checked, only rows with a value in column 0 are removed. The
                // uncommitted new row has a null value there, which converts to "", so it is kept.
                if (CHECK.Length == 0)
                    DGV.Rows.Cast<DataGridViewRow>().Where(row => Convert.ToString(row.Cells[0].Value) != "").ToList().ForEach(DGV.Rows.Remove);
                else
                {
                    DGV.Rows.Clear(); // Template New.
                 // ADD ACCOUNT INTO GRID.
                DataSet ds = CustomModule.GetProcedure("AME_PRO_LOAD_GEN_TEM", new object[] { "P1", "IC-IU", "P2", F.T_CLA.Text.Trim(), "P3", F.T_LOC.Text.Trim(), "P4", F.T_JOB.Text.Trim(), "P5", F.T_TASK.Text.Trim(), "P6", "'" + string.Join("','", CHECK) + "'" });
                // Each returned row goes through DrGenLoad, so the procedure's column names have
                // to match grid column names.
                ds.Tables[0].Rows.Cast<DataRow>().ToList().ForEach(DrGenLoad);

                }  
            }
        F.Dispose();
        F = null;
        }

        private CTRL_KEYPRESS CTRL;
        // The grid columns that the open lookup's columns fill, in order.
        private int[] TO;
        /// <summary>
        /// Replaced on each Insert_Detail call and holds the detail rows to be written.
        /// </summary>
        internal DataSet Ds = new DataSet();

        /// <summary>
        /// Runs AME_FUN_SETTING on every read, so the value is not cached.
        /// </summary>
        internal int P_DEC_QTY_FUN => Conversions.ToInteger(CustomModule.GetFunction("AME_FUN_SETTING", new object[] { "P1", "DEC_QTY" }));

        /// <summary>
        /// Stores the lookup target before opening the find window, because DoubleClick_KeyPress
        /// reads CTRL and TO when a row is picked.
        /// </summary>
        private void Find(CTRL_KEYPRESS Key, int[] Cols, string Table, string Fields, object[] Where)
        {
            CTRL = Key;
            TO = Cols;
            CustomModule.ShowFind(this, Table, Fields, Where, DoubleClick_KeyPress);
        }

        private void BTN_GRID_Click(object sender, EventArgs e)
        {
            DataGridViewRow r = DGV.CurrentRow;
            if (r == null || DGV.ReadOnly)
                return;
            // A pick lands on a real row: the grid's new row is added first.
            if (r.IsNewRow)
                DGV.CurrentCell = DGV.Rows[DGV.Rows.Add()].Cells[DGV.CurrentCell.ColumnIndex];
            switch (DGV.CurrentCell.ColumnIndex)
            {
                // Lookup column i fills grid column TO[i]: an item pick fills Id, Name and Unit
                // into columns 0, 1 and 2.
                case 0: case 1: Find(CTRL_KEYPRESS.T_ITE, new[] { 0, 1, 2 }, "ame_ic_item", "var_itemid Id, var_name Name, var_uomid Unit", null); break;
                case 2: Find(CTRL_KEYPRESS.T_ITE_UOM, new[] { 2 }, "ame_ic_uom", "var_uomid Id, var_name Name", null); break;
                case 3: Find(CTRL_KEYPRESS.T_TYPE, new[] { 3 }, "ame_ic_iu_type", "var_name Name", null); break;
                case 4: Find(CTRL_KEYPRESS.T_LOC, new[] { 4 }, "ame_ic_loc", "var_locid Id, var_name Name", null); break;
                case 5: Find(CTRL_KEYPRESS.T_CLA_D, new[] { 5 }, "ame_sys_class", "var_claid Id, var_name Name", null); break;
                case 8: case 9: Find(CTRL_KEYPRESS.T_ACC, new[] { 8, 9 }, "ame_gl_acc", "var_accid Id, var_name Name", null); break;
                case 10: case 11: Find(CTRL_KEYPRESS.T_APP_ITE, new[] { 10, 11 }, "ame_ic_item", "var_itemid Id, var_name Name", null); break;
                case 12: case 13: Find(CTRL_KEYPRESS.T_APP_AC, new[] { 12, 13 }, "ame_gl_acc", "var_accid Id, var_name Name", null); break;
                // The batch list is filtered by the item in column 10 of the current row. Only
                // Batch and Location are copied into 14 and 15, so Quantity is shown but not
                // filled in.
                case 14: case 15: Find(CTRL_KEYPRESS.T_APP_BAT, new[] { 14, 15 }, "ame_sl_ic_batch", "int_batch Batch, var_locid Location, dbl_qty Quantity", new object[] { "var_itemid", "=", r.Cells[10].Value }); break;
                // The lot list is filtered by the row's item and location, read by column name.
                // Lot and Lot Number fill 16 and 17.
                case 16: case 17: Find(CTRL_KEYPRESS.T_LOT_NUM, new[] { 16, 17 }, "ame_sys_lot T1 INNER JOIN ame_sl_ic_batch T2 ON T1.int_lotid = T2.int_lotid", "T1.int_lotid Lot, T1.var_name `Lot Number`, T2.dbl_qty Quantity", new object[] { "T2.var_itemid", "=", r.Cells["Item Id"].Value, "AND", "T2.var_locid", "=", r.Cells["Location Id"].Value }); break;
            }
        }

        /// <summary>
        /// Callback of the find window: it uses the picked row according to CTRL and closes the
        /// window only when a row is selected.
        /// </summary>
        public void DoubleClick_KeyPress(object sender)
        {
            // The find window is looked up among this form's controls under the name "SHOW".
            Form SHOW = Controls["SHOW"] as Form;
            var DGVX = sender as CustomDataGridView;
            if (DGVX.SelectedRows.Count > 0)
            {
                DataGridViewRow row = DGVX.SelectedRows[0];
                switch (CTRL)
                {
                    // An id pick loads that record through B_N_Click instead of filling cells.
                    case CTRL_KEYPRESS.T_ID:
                        CustomModule.ARR_INDEX[24] = CustomModule.INDEX_NUM("ame_ic_iu", Conversions.ToString(row.Cells[0].Value), "");
                        B_N.PerformClick();
                        break;
                    case CTRL_KEYPRESS.T_CLA:
                        T_CLA.Text = Conversions.ToString(row.Cells[0].Value);
                        T_CLA_NAME.Text = Conversions.ToString(row.Cells[1].Value);
                        break;
                    default:
                        // Copies as many cells as TO lists, taken from the left of the picked row,
                        // into the current grid row.
                        for (int i = 0; i < TO.Length; i++)
                            DGV.CurrentRow.Cells[TO[i]].Value = row.Cells[i].Value;
                        break;
                }
                SHOW.Close();
            }
        }

        /// <summary>
        /// A negative index (set after copies) makes the click do nothing.
        /// </summary>
        private void B_N_Click(object sender, EventArgs e)
        {
            if (CustomModule.ARR_INDEX[24] < 0)
                return;
            // ARR_INDEX[24] selects the header row to read, in T.var_id order, joined to its class
            // for the class name.
            DataRow h = CustomModule.GetTable("ame_ic_iu T LEFT JOIN ame_sys_class C ON C.var_claid = T.var_claid", "T.*, C.var_name", "T.var_id", null, 1, CustomModule.ARR_INDEX[24]).Rows[0];
            T_ID.Text = CustomModule.NullOK(h["var_id"]);
            D_DATE.Value = Conversions.ToDate(h["dat_date"]);
            C_TYPE.Text = CustomModule.NullOK(h["var_type"]);
            T_REF.Text = CustomModule.NullOK(h["var_ref"]);
            T_REM.Text = CustomModule.NullOK(h["var_desc"]);
            T_CLA.Text = CustomModule.NullOK(h["var_claid"]);
            T_CLA_NAME.Text = CustomModule.NullOK(h["var_name"]);
            T_CUR.Text = CustomModule.NullOK(h["var_cur"]);
            L_STATUS.Text = CustomModule.NullOK(h["var_status"]);
            DGV.Rows.Clear();
            // Detail columns are given the grid's column names as aliases so that DrGenLoad can
            // place each value by name, and the rows come back in D.int_no order.
            CustomModule.GetTable("ame_ic_iu_detail D LEFT JOIN ame_ic_item I ON I.var_itemid = D.var_itemid LEFT JOIN ame_gl_acc A ON A.var_accid = D.var_accid LEFT JOIN ame_ic_item P ON P.var_itemid = D.var_appitem LEFT JOIN ame_gl_acc B ON B.var_accid = D.var_appacc LEFT JOIN ame_sys_lot L ON L.int_lotid = D.int_lotid",
                "D.var_itemid `Item Id`, I.var_name `Item Name`, D.var_uomid `Uom Id`, D.var_usage `Usage Type`, D.var_locid `Location Id`, D.var_claid `Class Id`, D.int_batch `Batch No`, D.dbl_qty Quantity, D.var_accid `Account Id`, A.var_name `Account Name`, D.var_appitem `Apply Item Id`, P.var_name `Apply Item Name`, D.var_appacc `Apply Account Id`, B.var_name `Apply Account Name`, D.int_appbatch `Apply Batch`, D.var_apploc `Apply Location`, D.int_lotid Lot, L.var_name `Lot Number`, D.int_line Line, D.var_rem Remark, D.int_job Job, D.int_task Task",
                "D.int_no", new object[] { "D.var_id", "=", T_ID.Text }, null, null).Rows.Cast<DataRow>().ToList().ForEach(DrGenLoad);
            // Only an Open record is editable; a Posted one allows repost, M_ACTION_2 and the
            // journal view instead.
            bool Open = L_STATUS.Text == "Open";
            Enable(Open);
            M_SAVE.Tag = "Save";
            M_ACTION_1.Text = Open ? "Post" : "Repost";
            M_ACTION_1.Tag = Open ? "POST" : "REPOST";
            CustomModule.EnableCtrl(true, new ToolStripMenuItem[] { M_COPY_1, M_ACTION, M_ACTION_1 });
            CustomModule.EnableCtrl(!Open, new ToolStripMenuItem[] { M_ACTION_2, M_VIEW });
        }

        // Adds one row to the grid, each value in the column of its name.
        public void DrGenLoad(DataRow dr)
        {
            // Every column name of the source table must be a grid column name, because the cell
            // collection is indexed by name.
            DataGridViewRow r = DGV.Rows[DGV.Rows.Add()];
            foreach (DataColumn c in dr.Table.Columns)
                r.Cells[c.ColumnName].Value = dr[c];
        }

        /// <summary>
        /// Switches the header controls and the grid together; new grid rows can only be added
        /// while the form is editable.
        /// </summary>
        public void Enable(bool Enabled)
        {
            CustomModule.EnableCtrl(Enabled, new System.ComponentModel.Component[] { C_TYPE, T_REF, D_DATE, T_REM, T_CLA, B_CLA, T_CUR, M_SAVE, M_COPY, M_TEMPLATE });
            DGV.ReadOnly = !Enabled;
            DGV.AllowUserToAddRows = Enabled;
        }

        // True, after a message, when the user has no right to save (mode SAVE) or repost (REPOST) records of this type.
        public bool Permission_Save(string Type, string Mode)
        {
            // Allowed only when ame_sys_permission has a row for this user, group IC_IU, this type
            // and this mode.
            if (CustomModule.Exist("ame_sys_permission", "var_perm", new object[] { "var_userid", "=", CustomModule.UID, "AND", "var_group", "=", "IC_IU", "AND", "var_form", "=", Type, "AND", "var_perm", "=", Mode }, new string[0]))
                return false;
            CustomModule.Loading_Message(CustomModule.MSG_TYPE.OK, CustomModule.MSG_KEY.SysNoRight, new string[] { Type, Mode });
            return true;
        }

        // Writes the grid's rows, through GridRowCollector and Ds, as the record's detail rows.
        public void Insert_Detail(string Id)
        {
            // Only committed rows with an item in column 0 are stored; blank rows are dropped.
            var Rows = DGV.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow && CustomModule.NullOK(r.Cells[0].Value) != "").ToList();
            var C = new GridRowCollector { Id = Id, Owner = this, line = (int)Rows.Select(r => CustomModule.ToDouble(r.Cells["Line"].Value, 0)).DefaultIfEmpty().Max() };
            Ds = new DataSet();
            DataTable T = Ds.Tables.Add();
            // These 19 names are the ame_ic_iu_detail columns, and each InsertTable call below
            // uses them.
            foreach (string N in "var_id,int_no,var_itemid,var_uomid,var_usage,var_locid,var_claid,int_batch,dbl_qty,var_accid,var_appitem,var_appacc,int_appbatch,var_apploc,int_line,int_lotid,var_rem,int_job,int_task".Split(','))
                T.Columns.Add(N, typeof(object));
            Rows.ForEach(C.AddRow);
            // The old details are deleted only after the new rows have been collected, and then
            // every collected row is inserted again.
            CustomModule.DeleteTable("ame_ic_iu_detail", new object[] { "var_id", "=", Id });
            foreach (DataRow dr in Ds.Tables[0].Rows)
                CustomModule.InsertTable("ame_ic_iu_detail", dr.Table.Columns.Cast<DataColumn>().SelectMany(c => new[] { c.ColumnName, dr[c] }).ToArray());
        }

        // M_SAVE: Tag "" stores a new record under a new id, Tag "Save" writes onto the record's id.
        public void Click_Save()
        {
            try
            {
                if (Permission_Save(C_TYPE.Text.Trim(), "SAVE"))
                    return;
                bool New = Operators.ConditionalCompareObjectEqual(M_SAVE.Tag, "", false);
                if (New)
                {
                    // The new id is the highest id plus one, padded to six digits: "000041" gives
                    // "000042", and an empty table gives "000001".
                    T_ID.Text = Conversions.ToString(CustomModule.GetTable("ame_ic_iu", "LPAD(COALESCE(MAX(var_id), 0) + 1, 6, '0')", null, null, null, null).Rows[0][0]);
                    // A bare Open row is inserted first so that the update below always has a row
                    // to write to.
                    CustomModule.InsertTable("ame_ic_iu", new object[] { "var_id", T_ID.Text, "var_status", "Open", "var_create", CustomModule.UID });
                }
                CustomModule.UpdateTable("ame_ic_iu", new object[] { "var_id", "=", T_ID.Text.Trim() }, new object[] { "var_type", C_TYPE.Text.Trim(), "var_ref", T_REF.Text.Trim(), "var_desc", T_REM.Text.Trim(), "var_claid", T_CLA.Text.Trim(), "var_cur", T_CUR.Text.Trim(), "var_modify", CustomModule.UID, "dat_modify", DateAndTime.Now, "dat_date", D_DATE.Value.Date.Add(DateAndTime.Now.TimeOfDay) });
                // The details are written after the header, under the same trimmed id.
                Insert_Detail(T_ID.Text.Trim());
                CustomModule.Loading_Message(CustomModule.MSG_TYPE.OK, CustomModule.MSG_KEY.SysSaveComplete, new string[] { "Save" });
                // Reloads the saved record, which turns M_SAVE.Tag back to "Save".
                CustomModule.ARR_INDEX[24] = CustomModule.INDEX_NUM("ame_ic_iu", T_ID.Text.Trim(), "");
                B_N.PerformClick();
            }
            catch (Exception ex)
            {
                CustomModule.Loading_Message(CustomModule.MSG_TYPE.ERROR, CustomModule.MSG_KEY.SysErrSaveApp, new string[] { ex.Message });
            }
        }
    }
}
