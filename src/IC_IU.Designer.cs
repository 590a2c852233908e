using System.Data;
using System.Linq;
using CustomClass;
using Microsoft.VisualBasic.CompilerServices;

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
			if (new int[] { 11 }.Contains(e.ColumnIndex))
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
	}
}
