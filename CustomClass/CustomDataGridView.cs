using System.Windows.Forms;

namespace CustomClass
{
    // The screens' grid: Enter reaches KeyDown while a cell is edited too, and while ShowButton is true the
    // screen's BTN_GRID, a child of the grid, stands at the right of the current cell.
    public class CustomDataGridView : DataGridView
    {
        private bool _ShowButton;

        public bool ShowButton
        {
            get { return _ShowButton; }
            set
            {
                _ShowButton = value;
                Control B = Controls["BTN_GRID"];
                if (B == null) return;
                B.Visible = value && CurrentCell != null;
                if (B.Visible)
                {
                    var R = GetCellDisplayRectangle(CurrentCell.ColumnIndex, CurrentCell.RowIndex, false);
                    B.SetBounds(R.Right - 20, R.Top, 20, R.Height);
                    B.BringToFront();
                }
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData != Keys.Return) return base.ProcessDialogKey(keyData);
            EndEdit();
            OnKeyDown(new KeyEventArgs(keyData));
            return true;
        }
    }
}
