using System;
using LantaZo.sms;

namespace ValtaTra
{
    /// <summary>
    /// The billing information as entered; null while the entry is incomplete.
    /// </summary>
    public class BillingInfoEventArgs : EventArgs
    {
        public billingInfoType NewBillingInfo;
    }
}
