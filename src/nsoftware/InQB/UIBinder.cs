using System;
using System.Windows.Forms;

namespace nsoftware.InQB
{
    /// <summary>
    /// Shows a value of an IUIData in a control and writes the control's changes back, typed as
    /// the data expects: int for NumericUpDown and ComboBox (SelectedIndex), bool for CheckBox,
    /// string for TextBox.
    /// </summary>
    public class UIBinder
    {
        public void AddBind(IUIData data, string name, Control control)
        {
            object value = data.GetData(name);

            if (control is NumericUpDown)
            {
                NumericUpDown num = (NumericUpDown)control;
                num.Value = (int)value;
                num.ValueChanged += delegate { data.SetData(name, (int)num.Value); };
            }
            else if (control is CheckBox)
            {
                CheckBox chk = (CheckBox)control;
                chk.Checked = (bool)value;
                chk.CheckedChanged += delegate { data.SetData(name, chk.Checked); };
            }
            else if (control is TextBox)
            {
                TextBox txt = (TextBox)control;
                txt.Text = (string)value;
                txt.TextChanged += delegate { data.SetData(name, txt.Text); };
            }
            else if (control is ComboBox)
            {
                ComboBox cbx = (ComboBox)control;
                cbx.SelectedIndex = (int)value;
                cbx.SelectedIndexChanged += delegate { data.SetData(name, cbx.SelectedIndex); };
            }
            else
            {
                throw new NotSupportedException("Can not bind control '" + control.Name + "'.");
            }
        }
    }
}
