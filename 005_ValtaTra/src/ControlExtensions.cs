using System.Drawing;
using System.Windows.Forms;

namespace ValtaTra
{
    /// <summary>
    /// Helpers the views call on their controls.
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// Runs the action on the thread that owns the control's handle, blocking the caller until
        /// it is done; on that thread it runs at once.
        /// </summary>
        public static void InvokeIfRequired(this Control control, MethodInvoker action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Shows the text greyed in the box while no item is selected. The box draws its own items
        /// for this, so its Text and SelectedItem stay as they were.
        /// </summary>
        public static void SetWatermarkText(this ComboBox comboBox, string text)
        {
            comboBox.DrawMode = DrawMode.OwnerDrawFixed;
            comboBox.DrawItem += delegate(object sender, DrawItemEventArgs e)
            {
                e.DrawBackground();
                if (e.Index < 0)
                {
                    TextRenderer.DrawText(e.Graphics, text, e.Font, e.Bounds, SystemColors.GrayText, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                }
                else
                {
                    TextRenderer.DrawText(e.Graphics, comboBox.GetItemText(comboBox.Items[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                }
                e.DrawFocusRectangle();
            };
        }
    }
}
