/*
 * Dialog arguments preset with a question icon and the view type for the shuttle drive cancel
 * dialog.
 */
namespace ValtaTra
{
    public class ShuttleDriveCancelArgs : PrivaTixDialogArgs
    {
        public ShuttleDriveCancelArgs() : base()
        {
            this.DialogIcon = PrivaTixDialogIcons.Question;
            this.DialogType = PrivaTixViewType.ShuttleDriveCancelDialog;
        }

    }
}
