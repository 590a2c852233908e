/*
 * Static helpers used by the screens and tests. Each database call builds a new MySqlCommand on a
 * fresh connection from Connection, and writes the SQL text with @pN parameters through Where,
 * Values or Routine. It then runs the command through Fill or Execute, which dispose that
 * connection. Program.Start has to set Connection, UID and F before any screen queries, checks
 * rights or looks up a child window. The checks MyPermission, SysLockPeriod and SysNegativeMsg
 * query first, show a message when the check fails, and return true in that case.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using MySqlConnector;

namespace CustomClass
{
    // What the screens share: the database (MariaDB, values always as parameters), messages, rights, the
    // lookup host and the main window. Where arrays run column, operator, value, then AND/OR before the next.
    public static class CustomModule
    {
        public enum MSG_TYPE { OK, ASK, ERROR }
        /// <summary>
        /// A key's number indexes MSG_TEXT, so the two lists must keep the same order and length,
        /// nine each.
        /// </summary>
        public enum MSG_KEY { SysConfirmationInsert, SysConfirmationPost, SysConfirmationDelete, SysSaveComplete, SysErrSaveApp, SysExist, SysNoRight, SysLockPeriod, SysNegative }
        public enum FrmRep { GSETUP, GL_JE }
        public enum Permission { SubAdd, SubModify, SubDelete, SubView }
        public enum ModuleType { ICIU }
        public enum ActionType { Post, ReverseandPost, Delete }

        /// <summary>
        /// The Args given to Loading_Message must cover these placeholders: SysNegative reads
        /// three, SysSaveComplete and SysErrSaveApp one, and the rest two.
        /// </summary>
        private static readonly string[] MSG_TEXT = { "Post {0} {1}?", "Repost {0} {1} with its rows as they stand?", "Delete the posted transaction of {0} {1}?", "{0} complete.", "Not saved: {0}", "{0} {1} already exists: saving writes onto it.", "You have no right to {1} on {0}.", "{0} {1}: its date falls in a locked period.", "{0} {1}: negative quantity in row {2}." };

        // The position of the record each screen shows, by slot (IC_IU 24, IC_IA 27, GL_JE 31); -1 for none.
        public static int[] ARR_INDEX = Enumerable.Repeat(-1, 40).ToArray();
        /// <summary>
        /// Both are set by Program.Start. Cmd reads Connection anew on every call, and UID feeds
        /// the permission check and the log.
        /// </summary>
        public static string Connection, UID;
        public static string AppMsg = "Inventory";
        public static Form F;

        /// <summary>
        /// The connection is not opened here: Fill leaves that to the adapter, and Execute opens
        /// it.
        /// </summary>
        private static MySqlCommand Cmd()
        {
            return new MySqlCommand { Connection = new MySqlConnection(Connection) };
        }

        private static string Where(object[] W, MySqlCommand C)
        {
            string S = "";
            for (int i = 0; W != null && i < W.Length; i += 4)
            {
                // Numbering starts after the parameters already in C, so the SET parameters of
                // UpdateTable and these never share a name.
                string N = "@p" + C.Parameters.Count;
                C.Parameters.AddWithValue(N, W[i + 2]);
                // The joining word is the fourth item of the previous group, W[i - 1], so the last
                // group needs none.
                S += (i == 0 ? " WHERE " : " " + W[i - 1] + " ") + W[i] + " " + W[i + 1] + " " + N;
            }
            return S;
        }

        private static string Values(object[] V, MySqlCommand C, string Join)
        {
            var L = new List<string>();
            for (int i = 0; i < V.Length; i += 2)
            {
                L.Add(Join == null ? "@p" + C.Parameters.Count : V[i] + " = @p" + C.Parameters.Count);
                C.Parameters.AddWithValue("@p" + C.Parameters.Count, V[i + 1]);
            }
            return string.Join(Join ?? ", ", L);
        }

        /// <summary>
        /// The adapter opens and closes the connection itself, and the using block disposes it
        /// afterwards.
        /// </summary>
        private static DataSet Fill(MySqlCommand C)
        {
            var D = new DataSet();
            using (C.Connection) new MySqlDataAdapter(C).Fill(D);
            return D;
        }

        /// <summary>
        /// The connection is disposed even when ExecuteNonQuery throws.
        /// </summary>
        private static void Execute(MySqlCommand C)
        {
            using (C.Connection)
            {
                C.Connection.Open();
                C.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Table and Fields go into the text as given, so they may hold joins and aliases. Limit 1
        /// with Offset 3 returns only the fourth row in OrderBy order.
        /// </summary>
        public static DataTable GetTable(string Table, string Fields, string OrderBy, object[] Where, int? Limit, int? Offset)
        {
            var C = Cmd();
            C.CommandText = "SELECT " + Fields + " FROM " + Table + CustomModule.Where(Where, C) + (OrderBy == null ? "" : " ORDER BY " + OrderBy) + (Limit == null ? "" : " LIMIT " + Limit + " OFFSET " + Offset);
            return Fill(C).Tables[0];
        }

        // Shows the message with Args when a row is found and Args is not empty.
        public static bool Exist(string Table, string Field, object[] Where, string[] Args)
        {
            bool Found = GetTable(Table, Field, null, Where, 1, 0).Rows.Count > 0;
            // Args must not be null. Callers pass an empty array to suppress this message and show
            // their own.
            if (Found && Args.Length > 0) Loading_Message(MSG_TYPE.OK, MSG_KEY.SysExist, Args);
            return Found;
        }

        // Values run column, value, column, value.
        public static void UpdateTable(string Table, object[] Where, object[] Values)
        {
            var C = Cmd();
            // Values is evaluated before Where, so SET takes @p0 onward and the WHERE parameters
            // continue after them.
            C.CommandText = "UPDATE " + Table + " SET " + CustomModule.Values(Values, C, ", ") + CustomModule.Where(Where, C);
            Execute(C);
        }

        public static void InsertTable(string Table, object[] Values)
        {
            var C = Cmd();
            // Even items are column names and odd items are values: { "a", 1, "b", 2 } gives
            // INSERT INTO T (a, b) VALUES (@p0, @p1).
            C.CommandText = "INSERT INTO " + Table + " (" + string.Join(", ", Values.Where((v, i) => i % 2 == 0)) + ") VALUES (" + CustomModule.Values(Values, C, null) + ")";
            Execute(C);
        }

        public static void DeleteTable(string Table, object[] Where)
        {
            var C = Cmd();
            // A null Where adds no WHERE clause, so every row of the table is deleted.
            C.CommandText = "DELETE FROM " + Table + CustomModule.Where(Where, C);
            Execute(C);
        }

        // Params run name, value: { "P1", x, "P2", y }.
        private static MySqlCommand Routine(string Verb, string Name, object[] Params)
        {
            // Builds Verb + Name + "(@P1, @P2)", naming each parameter after its name in Params,
            // so the order of the pairs is the order of the routine's arguments.
            var C = Cmd();
            var N = new List<string>();
            for (int i = 0; i < Params.Length; i += 2)
            {
                N.Add("@" + Params[i]);
                C.Parameters.AddWithValue("@" + Params[i], Params[i + 1]);
            }
            C.CommandText = Verb + Name + "(" + string.Join(", ", N) + ")";
            return C;
        }

        public static DataSet GetProcedure(string Name, object[] Params)
        {
            return Fill(Routine("CALL ", Name, Params));
        }

        public static void ExecuteProcedue(string Name, object[] Params)
        {
            Execute(Routine("CALL ", Name, Params));
        }

        public static object GetFunction(string Name, object[] Params)
        {
            return Fill(Routine("SELECT ", Name, Params)).Tables[0].Rows[0][0];
        }

        // The position of Id among the table's records in the order of its first column; -1 when it is not there.
        public static int INDEX_NUM(string Table, string Id, string Filter)
        {
            // LIMIT 0 returns no rows but still returns the columns, which gives the name of the
            // first column.
            string Key = GetTable(Table, "*", null, null, 0, 0).Columns[0].ColumnName;
            // Filter is written into the text after the table name, and an empty Filter adds
            // nothing.
            var Ids = GetTable(Table + (Filter == "" ? "" : " WHERE " + Filter), Key, Key, null, null, null).AsEnumerable().Select(r => NullOK(r[0])).ToList();
            // Ids are compared as trimmed strings, so IndexOf returns -1 when Id is missing.
            return Ids.IndexOf(Id);
        }

        public static string NullOK(object Value)
        {
            // Both null and DBNull become an empty string before the trim.
            return Convert.ToString(Value).Trim();
        }

        public static double ToDouble(object Value, int Decimals)
        {
            double D;
            // Text that does not parse gives 0; otherwise the value is rounded, so "5.129" with 2
            // decimals gives 5.13.
            return double.TryParse(Convert.ToString(Value), out D) ? Math.Round(D, Decimals) : 0;
        }

        public static void ClearCtrl(Control[] Ctrl)
        {
            foreach (var C in Ctrl) C.Text = "";
        }

        public static void EnableCtrl(bool Enabled, Component[] Ctrl)
        {
            foreach (var C in Ctrl)
            {
                // Each item must be a Control or a ToolStripItem, since any other component fails
                // the cast.
                if (C is Control) ((Control)C).Enabled = Enabled; else ((ToolStripItem)C).Enabled = Enabled;
            }
        }

        public static void MyIcon(Form Frm)
        {
            Frm.Icon = SystemIcons.Application;
        }

        // ASK returns the answer; the others show the message and return true.
        public static bool Loading_Message(MSG_TYPE Type, MSG_KEY Key, string[] Args)
        {
            // string.Format throws when Args has fewer items than the text has placeholders.
            string Text = string.Format(MSG_TEXT[(int)Key], Args);
            if (Type == MSG_TYPE.ASK) return Interaction.MsgBox(Text, MsgBoxStyle.Question | MsgBoxStyle.YesNo, AppMsg) == MsgBoxResult.Yes;
            Interaction.MsgBox(Text, Type == MSG_TYPE.ERROR ? MsgBoxStyle.Critical : MsgBoxStyle.Information, AppMsg);
            return true;
        }

        // Stock on hand of the item at the location and at all locations.
        public static void MyLoadQOH(string Loc, string Item, string Uom, Control T_LOC, Control T_LOC_ALL, Control T_QOH, Control T_QOH_ALL)
        {
            T_LOC.Text = "On hand at " + Loc + ":";
            T_LOC_ALL.Text = "All locations:";
            // All batches of the item are read once and summed in memory. Batches WS 3 and MAIN 2
            // with Loc WS show 3 here and 5 for all locations, and no batches shows 0.
            var Batches = GetTable("ame_sl_ic_batch", "var_locid, dbl_qty", null, new object[] { "var_itemid", "=", Item }, null, null).AsEnumerable();
            T_QOH.Text = Batches.Where(r => NullOK(r[0]) == Loc).Sum(r => Convert.ToDouble(r[1])) + " " + Uom;
            T_QOH_ALL.Text = Batches.Sum(r => Convert.ToDouble(r[1])) + " " + Uom;
        }

        public static Form GetChild(string Name, string Type)
        {
            // Returns null when no child has both the name and the runtime type name, and F must
            // already be set.
            return F.MdiChildren.FirstOrDefault(c => c.Name == Name && c.GetType().Name == Type);
        }

        // True, after a message, when the user lacks the right.
        public static bool MyPermission(FrmRep Group, Permission Right, string Form)
        {
            // The row must match user, group, form and right together. Exist gets empty Args, so
            // only the no-right message shows.
            bool No = !Exist("ame_sys_permission", "var_perm", new object[] { "var_userid", "=", UID, "AND", "var_group", "=", Group.ToString(), "AND", "var_form", "=", Form, "AND", "var_perm", "=", Right.ToString() }, new string[0]);
            if (No) Loading_Message(MSG_TYPE.OK, MSG_KEY.SysNoRight, new[] { Form, Right.ToString() });
            return No;
        }

        public static bool SysLockPeriod(string Document, string Id, DateTime Date)
        {
            // Any lock row whose range covers Date, ends included, locks it. Document and Id only
            // fill the message.
            bool Locked = Exist("ame_sys_lock", "dat_from", new object[] { "dat_from", "<=", Date, "AND", "dat_to", ">=", Date }, new string[0]);
            if (Locked) Loading_Message(MSG_TYPE.OK, MSG_KEY.SysLockPeriod, new[] { Document, Id });
            return Locked;
        }

        // True, after a message, when a saved row of the record has a negative quantity (module IC-IU: ame_ic_iu_detail).
        public static bool SysNegativeMsg(string Module, string Id, string Action)
        {
            // Row numbers come sorted by int_no and are joined into the message, for example "3,
            // 5".
            var Rows = GetTable("ame_" + Module.Replace("-", "_").ToLower() + "_detail", "int_no", "int_no", new object[] { "var_id", "=", Id, "AND", "dbl_qty", "<", 0 }, null, null).AsEnumerable().Select(r => NullOK(r[0])).ToArray();
            if (Rows.Length > 0) Loading_Message(MSG_TYPE.OK, MSG_KEY.SysNegative, new[] { Action, Id, string.Join(", ", Rows) });
            return Rows.Length > 0;
        }

        public static void MyLog(ModuleType Module, ActionType Action, string Id)
        {
            InsertTable("ame_sys_log", new object[] { "var_module", Module.ToString(), "var_action", Action.ToString(), "var_id", Id, "var_userid", UID, "dat_date", DateTime.Now });
        }

        // The lookup host: a form named SHOW inside the screen, listing the table; a double click or Enter on a row calls Pick with its grid.
        public static void ShowFind(Form Screen, string Table, string Fields, object[] Where, Action<object> Pick)
        {
            (Screen.Controls["SHOW"] as Form)?.Close();
            // The lookup grid is read-only and selects one whole row, so Pick can read the
            // selection.
            var G = new CustomDataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, MultiSelect = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, DataSource = GetTable(Table, Fields, null, Where, null, null) };
            var S = new Form { Name = "SHOW", Text = "Find", TopLevel = false, Bounds = new Rectangle(40, 60, 480, 300) };
            // RowIndex -1 is the header, which does not pick.
            G.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Pick(G); };
            // Handled stops the grid from acting on Enter itself. CustomDataGridView raises this
            // KeyDown for Enter even during an edit.
            G.KeyDown += (s, e) => { if (e.KeyCode == Keys.Return) { e.Handled = true; Pick(G); } };
            // Closing gives the focus back, which a closed inner form would otherwise keep.
            Control Back = Screen.ActiveControl;
            S.FormClosed += (s, e) => Back?.Focus();
            S.Controls.Add(G);
            Screen.Controls.Add(S);
            S.Show();
            S.BringToFront();
            G.Focus();
        }

        // A caption and its control, for the screens' header rows.
        public static void Field(Control Panel, string Caption, Control Ctrl, int Width)
        {
            // The label comes before its control, so each caption stands left of its field in a
            // flow panel. The top margin lines the text up with the control.
            Panel.Controls.Add(new Label { Text = Caption, AutoSize = true, Margin = new Padding(8, 7, 0, 0) });
            Ctrl.Width = Width;
            Panel.Controls.Add(Ctrl);
        }
    }
}
