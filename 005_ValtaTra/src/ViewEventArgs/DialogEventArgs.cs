/*
 * Event data carrying a Windows Forms DialogResult that handlers can read or set.
 */
using System;
using System.Windows.Forms;

namespace ValtaTra.ViewEventArgs {
    public class DialogEventArgs : EventArgs {
        public DialogResult DialogResult { get; set; }
    }
}
