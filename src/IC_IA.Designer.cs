using System.Windows.Forms;
using CustomClass;

namespace Lib3
{
    public partial class IC_IA : System.Windows.Forms.Form
    {
        public enum CTRL_KEYPRESS
        {
            HD,
            DT,
            TA,
            LO,
            CLASS,
            UOM,
            LOT
        }

        private CTRL_KEYPRESS CTRL;
        private Button _BTN_GRID;
        private TextBox _TXT_GRID;
        private TextBox _T_CUR;
        internal TextBox T_ID, T_CLA, T_CLA_NAME, T_REM;
        internal DateTimePicker D_DATE;
        internal ComboBox C_TYPE;
        internal Label T_LOC, T_LOC_ALL, T_QOH, T_QOH_ALL;
        internal Button B_N, B_FIND, B_CLA;
        public CustomDataGridView DGV;

        public IC_IA()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Name = "IC_IA";
            Text = "Inventory Adjustment";
            Size = new System.Drawing.Size(1000, 520);
            var H = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 62 };
            T_ID = new TextBox { ReadOnly = true };
            B_FIND = new Button { Text = "...", Width = 26 };
            B_FIND.Click += (s, e) => Find(CTRL_KEYPRESS.HD, "ame_ic_ia", "var_id Id, dat_date Date, var_type Type, var_desc Remark", null);
            D_DATE = new DateTimePicker { Format = DateTimePickerFormat.Short };
            C_TYPE = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            C_TYPE.Items.AddRange(new object[] { "inventory adjustment", "opening balance" });
            C_TYPE.SelectedIndex = 0;
            T_CLA = new TextBox();
            B_CLA = new Button { Text = "...", Width = 26 };
            B_CLA.Click += (s, e) => Find(CTRL_KEYPRESS.TA, "ame_sys_class", "var_claid Id, var_name Name", null);
            T_CLA_NAME = new TextBox { ReadOnly = true, Width = 130 };
            T_REM = new TextBox();
            B_N = new Button { Text = "Reload" };
            B_N.Click += B_N_Click;
            CustomModule.Field(H, "Id", T_ID, 80);
            H.Controls.Add(B_FIND);
            CustomModule.Field(H, "Date", D_DATE, 100);
            CustomModule.Field(H, "Type", C_TYPE, 150);
            CustomModule.Field(H, "Class", T_CLA, 50);
            H.Controls.AddRange(new Control[] { B_CLA, T_CLA_NAME });
            CustomModule.Field(H, "Remark", T_REM, 220);
            H.Controls.Add(B_N);
            var Q = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 24 };
            T_LOC = new Label { AutoSize = true };
            T_QOH = new Label { AutoSize = true };
            T_LOC_ALL = new Label { AutoSize = true };
            T_QOH_ALL = new Label { AutoSize = true };
            Q.Controls.AddRange(new Control[] { T_LOC, T_QOH, T_LOC_ALL, T_QOH_ALL });
            DGV = new CustomDataGridView { Dock = DockStyle.Fill };
            foreach (string C in "Item Id,Item Name,Uom Id,Location Id,Class Id,Remark,Batch No,Quantity,Cost,Line,Lot,Lot Number".Split(','))
                DGV.Columns.Add(C, C);
            BTN_GRID = new Button { Name = "BTN_GRID", Text = "...", Visible = false };
            DGV.Controls.Add(BTN_GRID);
            DGV.CellValueChanged += DGV_CellValueChanged;
            DGV.CellEnter += DGV_CellEnter;
            DGV.CellEndEdit += DGV_CellEndEdit;
            DGV.KeyDown += DGV_KeyDown;
            Load += IC_IA_Load;
            Controls.AddRange(new Control[] { DGV, H, Q });
        }
    }
}
