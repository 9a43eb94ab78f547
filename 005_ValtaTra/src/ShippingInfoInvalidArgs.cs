/*
 * Dialog arguments preset with the alert icon and the invalid-shipping-information dialog type.
 */
namespace ValtaTra
{
  public class ShippingInfoInvalidArgs : PrivaTixDialogArgs
  {
    public ShippingInfoInvalidArgs()
      : base()
    {
      this.DialogIcon = PrivaTixDialogIcons.Alert;
      this.DialogType = PrivaTixViewType.ShippingInfoInvalidDialog;
    }
  }
}
