using System.Data;
using System.Linq;
using CustomClass;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Lib3
{
	public partial class IC_IU : System.Windows.Forms.Form
	{
		public void DGV_CellValueChanged(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			if (e.RowIndex != -1 && e.ColumnIndex != -1)
			{
				System.Windows.Forms.DataGridViewRow r = DGV.Rows[e.RowIndex];
				switch (e.ColumnIndex)
				{
					case 3:
					{
						if (Operators.CompareString(CustomModule.NullOK(r.Cells[e.ColumnIndex].Value), "Apply to Item Costing", false) == 0)
						{
						// Do nothing
						}
						else
						{
							r.Cells[10].Value = null;
							r.Cells[12].Value = null;
							r.Cells[14].Value = null;
						}
						break;
					}
					case 0:
					{
						if (Operators.CompareString(CustomModule.NullOK(r.Cells[e.ColumnIndex].Value), "", false) == 0)
							r.Cells[1].Value = null;
						break;
					}
					case 8:
					{
						if (Operators.CompareString(CustomModule.NullOK(r.Cells[e.ColumnIndex].Value), "", false) == 0)
							r.Cells[9].Value = null;
						break;
					}
					case 10:
					{
						if (Operators.CompareString(CustomModule.NullOK(r.Cells[e.ColumnIndex].Value), "", false) == 0)
						{
							r.Cells[11].Value = null;
							r.Cells[14].Value = null;
						}
						break;
					}
					case 12:
					{
						if (Operators.CompareString(CustomModule.NullOK(r.Cells[e.ColumnIndex].Value), "", false) == 0)
							r.Cells[13].Value = null;
						break;
					}
					case 14:
					{
						if (Operators.CompareString(CustomModule.NullOK(r.Cells[e.ColumnIndex].Value), "", false) == 0)
							r.Cells[15].Value = null;
						break;
					}
				}
			}
		}

		public void DGV_CellEnter(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			if (e.RowIndex != -1 && e.ColumnIndex != -1)
			{
				System.Windows.Forms.DataGridViewRow r = DGV.Rows[e.RowIndex];
				CustomModule.MyLoadQOH(CustomModule.NullOK(r.Cells["Location Id"].Value), CustomModule.NullOK(r.Cells["Item Id"].Value), CustomModule.NullOK(r.Cells["Uom Id"].Value), T_LOC, T_LOC_ALL, T_QOH, T_QOH_ALL);
				switch (e.ColumnIndex)
				{
					case 10:
					case 12:
					case 14:
					{
						if (Operators.CompareString(CustomModule.NullOK(r.Cells["Usage Type"].Value), "Apply to Item Costing", false) == 0)
						{
							DGV.ShowButton = true;
							r.Cells[e.ColumnIndex].ReadOnly = false;
						}
						else
						{
							DGV.ShowButton = false;
							r.Cells[e.ColumnIndex].ReadOnly = true;
						}
						break;
					}
					default:
					{
						DGV.ShowButton = true;
						break;
					}
				}
			}
		}

		public void DGV_CellContentClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex == 11)
				DGV.EndEdit();
		}

		private System.Windows.Forms.Button BTN_GRID
		{
			[global::System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _BTN_GRID;
			}
			[global::System.Diagnostics.DebuggerNonUserCode()]
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				System.EventHandler _BTN_GRID_Click_EventHandler = BTN_GRID_Click;
				if (_BTN_GRID != null)
				{
					_BTN_GRID.Click -= _BTN_GRID_Click_EventHandler;
				}

				_BTN_GRID = value;
				if (_BTN_GRID != null)
				{
					_BTN_GRID.Click += _BTN_GRID_Click_EventHandler;
				}
			}
		}

		private System.Windows.Forms.TextBox TXT_GRID
		{
			[global::System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _TXT_GRID;
			}
			[global::System.Diagnostics.DebuggerNonUserCode()]
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_TXT_GRID = value;
			}
		}

		private System.Windows.Forms.TextBox T_CUR
		{
			[global::System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return _T_CUR;
			}
			[global::System.Diagnostics.DebuggerNonUserCode()]
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_T_CUR = value;
			}
		}

		public void IC_IU_Load(object sender, System.EventArgs e)
		{
			CustomModule.MyIcon(this);
		}

		public void DGV_CellEndEdit(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex != -1 && e.RowIndex != -1)
			{
				if (Operators.CompareString(DGV.Columns[e.ColumnIndex].Name, "Lot Number", false) == 0)
				{
					string LOT_NUM = CustomModule.NullOK(DGV.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
					if (Operators.CompareString(LOT_NUM, "", false) != 0)
					{
						var dt = CustomModule.GetTable("ame_sys_lot T1 INNER JOIN ame_sl_ic_batch T2 ON T1.int_lotid = T2.int_lotid", "T1.int_lotid, T1.var_name", null, new object[] { "T1.var_name", "=", LOT_NUM, "AND", "T2.var_locid", "=", CustomModule.NullOK(DGV.Rows[e.RowIndex].Cells["Location Id"].Value), "AND", "T2.var_itemid", "=", CustomModule.NullOK(DGV.Rows[e.RowIndex].Cells["Item Id"].Value) }, null, null);
						if (dt.Rows.Count > 0)
						{
							DGV.Rows[e.RowIndex].Cells["Lot"].Value = dt.AsEnumerable().ElementAtOrDefault(0)[0];
							DGV.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dt.AsEnumerable().ElementAtOrDefault(0)[1];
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
			}
		}

		private Button _BTN_GRID;
		private TextBox _TXT_GRID;
		private TextBox _T_CUR;
		internal Label T_LOC_ALL, T_QOH, T_QOH_ALL;
		internal Button B_FIND, B_CLA;
		internal ToolStripMenuItem M_COPY, M_TEMPLATE, M_VIEW;

		public IC_IU()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			Name = "IC_IU";
			Text = "Internal Usage";
			Size = new System.Drawing.Size(1000, 560);
			M_SAVE = new ToolStripMenuItem("Save", null, (s, e) => Click_Save()) { Tag = "" };
			M_COPY = new ToolStripMenuItem("Copy From", null, (s, e) => Click_Copy_From());
			M_COPY_1 = new ToolStripMenuItem("Copy To", null, (s, e) => Click_Copy_To()) { Enabled = false };
			M_TEMPLATE = new ToolStripMenuItem("Template", null, (s, e) => Click_Template());
			M_ACTION_1 = new ToolStripMenuItem("Post", null, (s, e) => Click_Post()) { Tag = "POST" };
			M_ACTION_2 = new ToolStripMenuItem("Delete Posted Transaction", null, (s, e) => Click_Post_Delete());
			M_VIEW = new ToolStripMenuItem("View Journal", null, (s, e) => Click_View());
			M_ACTION = new ToolStripMenuItem("Action", null, M_ACTION_1, M_ACTION_2, M_VIEW) { Enabled = false };
			// Delete, print and attach have no job on this screen: the code only switches them off.
			M_DELETE = new ToolStripMenuItem("Delete");
			M_PRINT = new ToolStripMenuItem("Print");
			M_ATTACH = new ToolStripMenuItem("Attach");
			var MS = new MenuStrip();
			MS.Items.AddRange(new ToolStripItem[] { M_SAVE, M_COPY, M_COPY_1, M_TEMPLATE, M_ACTION });
			var H = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 62 };
			T_ID = new TextBox { Text = "***NEW***", ReadOnly = true };
			B_FIND = new Button { Text = "...", Width = 26 };
			B_FIND.Click += (s, e) => Find(CTRL_KEYPRESS.T_ID, null, "ame_ic_iu", "var_id Id, dat_date Date, var_type Type, var_status Status, var_desc Remark", null);
			D_DATE = new DateTimePicker { Format = DateTimePickerFormat.Short };
			C_TYPE = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
			C_TYPE.Items.AddRange(new object[] { "internal usage", "damage" });
			C_TYPE.SelectedIndex = 0;
			T_REF = new TextBox();
			T_CLA = new TextBox();
			B_CLA = new Button { Text = "...", Width = 26 };
			B_CLA.Click += (s, e) => Find(CTRL_KEYPRESS.T_CLA, null, "ame_sys_class", "var_claid Id, var_name Name", null);
			T_CLA_NAME = new TextBox { ReadOnly = true, Width = 130 };
			T_CUR = new TextBox();
			T_REM = new TextBox();
			L_STATUS = new Label { AutoSize = true, Margin = new Padding(8, 7, 0, 0) };
			B_N = new Button { Text = "Reload" };
			B_N.Click += B_N_Click;
			CustomModule.Field(H, "Id", T_ID, 80);
			H.Controls.Add(B_FIND);
			CustomModule.Field(H, "Date", D_DATE, 100);
			CustomModule.Field(H, "Type", C_TYPE, 120);
			CustomModule.Field(H, "Reference", T_REF, 90);
			CustomModule.Field(H, "Class", T_CLA, 50);
			H.Controls.AddRange(new Control[] { B_CLA, T_CLA_NAME });
			CustomModule.Field(H, "Currency", T_CUR, 45);
			CustomModule.Field(H, "Remark", T_REM, 220);
			H.Controls.AddRange(new Control[] { L_STATUS, B_N });
			var Q = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 24 };
			T_LOC = new Label { AutoSize = true };
			T_QOH = new Label { AutoSize = true };
			T_LOC_ALL = new Label { AutoSize = true };
			T_QOH_ALL = new Label { AutoSize = true };
			Q.Controls.AddRange(new Control[] { T_LOC, T_QOH, T_LOC_ALL, T_QOH_ALL });
			DGV = new CustomDataGridView { Dock = DockStyle.Fill };
			foreach (string C in "Item Id,Item Name,Uom Id,Usage Type,Location Id,Class Id,Batch No,Quantity,Account Id,Account Name,Apply Item Id,Apply Item Name,Apply Account Id,Apply Account Name,Apply Batch,Apply Location,Lot,Lot Number,Line,Remark,Job,Task".Split(','))
				DGV.Columns.Add(C, C);
			DGV.Columns["Batch No"].ReadOnly = true;
			BTN_GRID = new Button { Name = "BTN_GRID", Text = "...", Visible = false };
			DGV.Controls.Add(BTN_GRID);
			DGV.CellValueChanged += DGV_CellValueChanged;
			DGV.CellEnter += DGV_CellEnter;
			DGV.CellContentClick += DGV_CellContentClick;
			DGV.CellEndEdit += DGV_CellEndEdit;
			Load += IC_IU_Load;
			Controls.AddRange(new Control[] { DGV, H, Q, MS });
		}

		public enum CTRL_KEYPRESS
		{
			T_ID,
			T_ITE,
			T_ITE_UOM,
			T_LOT_NUM,
			T_TYPE,
			T_LOC,
			T_CLA,
			T_CLA_D,
			T_ACC,
			T_APP_AC,
			T_APP_ITE,
			T_APP_BAT
		}

		internal class GridRowCollector
		{
			[DebuggerNonUserCode]
			public GridRowCollector()
			{
			}

			[DebuggerNonUserCode]
			public GridRowCollector(IC_IU.GridRowCollector other)
			{
				if (other != null)
				{
					this.Id = other.Id;
					this.Owner = other.Owner;
					this.line = other.line;
				}
			}

			public void AddRow(DataGridViewRow r)
			{
				if (CustomModule.ToDouble(r.Cells["Line"].Value, 2) == 0.0)
				{
					this.line = checked(this.line + 1);
					r.Cells["Line"].Value = this.line;
				}
				this.Owner.Ds.Tables[0].Rows.Add(new object[]
				{
					this.Id,
					checked(r.Index + 1),
					r.Cells[0].Value,
					r.Cells[2].Value,
					r.Cells[3].Value,
					r.Cells[4].Value,
					r.Cells[5].Value,
					r.Cells[6].Value,
					CustomModule.ToDouble(r.Cells[7].Value, this.Owner.P_DEC_QTY_FUN),
					r.Cells[8].Value,
					r.Cells[10].Value,
					r.Cells[12].Value,
					r.Cells[14].Value,
					r.Cells[15].Value,
					r.Cells["Line"].Value,
					string.IsNullOrEmpty(CustomModule.NullOK(r.Cells["Lot Number"].Value)) ? 0.0 : CustomModule.ToDouble(r.Cells["Lot"].Value, 0),
					CustomModule.NullOK(r.Cells[19].Value),
					CustomModule.ToDouble(r.Cells[20].Value, 0),
					CustomModule.ToDouble(r.Cells[21].Value, 0)
				});
			}

			public int line;

			public string Id;

			public IC_IU Owner;
		}
	}
}
