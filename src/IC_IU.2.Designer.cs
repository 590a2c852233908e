using CustomClass;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Lib3
{
	public partial class IC_IU : Form
	{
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
				bool flag = other != null;
				if (flag)
				{
					this.B_ADD_TO_GRID = other.B_ADD_TO_GRID;
					this._Me = other._Me;
					this.line = other.line;
				}
			}

			[SpecialName]
			public void AddRow(DataGridViewRow r)
			{
				bool flag = CustomModule.ToDouble(RuntimeHelpers.GetObjectValue(r.Cells["Line"].Value), 2) == 0.0;
				if (flag)
				{
					this.line = checked(this.line + 1);
					r.Cells["Line"].Value = this.line;
				}
				this._Me.Ds.Tables[0].Rows.Add(new object[]
				{
					this.B_ADD_TO_GRID,
					checked(r.Index + 1),
					RuntimeHelpers.GetObjectValue(r.Cells[0].Value),
					RuntimeHelpers.GetObjectValue(r.Cells[2].Value),
					RuntimeHelpers.GetObjectValue(r.Cells[3].Value),
					RuntimeHelpers.GetObjectValue(r.Cells[4].Value),
					RuntimeHelpers.GetObjectValue(r.Cells[5].Value),
					RuntimeHelpers.GetObjectValue(r.Cells[6].Value),
					CustomModule.ToDouble(RuntimeHelpers.GetObjectValue(r.Cells[7].Value), this._Me.P_DEC_QTY_FUN),
					RuntimeHelpers.GetObjectValue(r.Cells[8].Value),
					RuntimeHelpers.GetObjectValue(r.Cells[10].Value),
					RuntimeHelpers.GetObjectValue(r.Cells[12].Value),
					RuntimeHelpers.GetObjectValue(r.Cells[14].Value),
					RuntimeHelpers.GetObjectValue(r.Cells[15].Value),
					RuntimeHelpers.GetObjectValue(r.Cells["Line"].Value),
					string.IsNullOrEmpty(CustomModule.NullOK(RuntimeHelpers.GetObjectValue(r.Cells["Lot Number"].Value))) ? 0.0 : CustomModule.ToDouble(RuntimeHelpers.GetObjectValue(r.Cells["Lot"].Value), 0),
					CustomModule.NullOK(RuntimeHelpers.GetObjectValue(r.Cells[19].Value)),
					CustomModule.ToDouble(RuntimeHelpers.GetObjectValue(r.Cells[20].Value), 0),
					CustomModule.ToDouble(RuntimeHelpers.GetObjectValue(r.Cells[21].Value), 0)
				});
			}

			public int line;

			public string B_ADD_TO_GRID;

			public IC_IU _Me;
		}
	}
}
