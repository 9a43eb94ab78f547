using System;
using LantaZo.sms;

namespace ValtaTra
{
    /// <summary>
    /// The shipping address as entered; null while the entry is incomplete.
    /// </summary>
    public class ShippingInfoEventArgs : EventArgs
    {
        public addressType NewShippingInfo;
    }
}
