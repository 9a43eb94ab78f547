/*
 * Gathers a billing address and card details, checks them, and reports through InputComplete or
 * InputIncomplete whether the form can be submitted. Typing in the card number or CVV restarts a
 * short timer, and leaving a field runs its Validating handler. Both paths end in
 * CheckInputFields, which judges every card field together with the last result the embedded
 * address control reported. GetBillingInfo then turns the entries into the service's billing and
 * card types.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.ServiceModel;
using System.Text.RegularExpressions;
using LantaZo.sms;

namespace ValtaTra
{
    public partial class BillingInfoControl : UserControl
    {
        public event EventHandler InputComplete;
        public event EventHandler InputIncomplete;

        /// <summary>
        /// Starts false, so InputComplete cannot fire until the address control has reported
        /// complete at least once.
        /// </summary>
        private bool AddressValidated = false;

        public BillingInfoControl()
        {
            InitializeComponent();

            input_CardType.SetWatermarkText("Please select");
            input_CardExpirationMonth.SetWatermarkText("Month");
            input_CardExpirationYear.SetWatermarkText("Year");

            // The names must match resources embedded in this assembly, because
            // GetManifestResourceStream returns null for an unknown name.
            pic_CardLogo.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ValtaTra.BillingInfo-CreditCardLogo.png"));
            pic_Padlock.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ValtaTra.BillingInfo-Padlock.png"));
        }

        private void ClearBillingInfo()
        {
            // Invoke runs the reset on the control's UI thread. Clearing SelectedItem makes
            // CheckInputFields treat the three combo boxes as not selected.
            this.Invoke(new MethodInvoker(delegate()
            {
                input_CardNumber.Text = "";
                input_CardCvv.Text = "";
                input_CardExpirationMonth.SelectedItem = null;
                input_CardExpirationYear.SelectedItem = null;
                input_CardType.SelectedItem = null;
                input_Address.SetAddressInfo(null);
            }));
        }

        public billingInfoType GetBillingInfo()
        {
            // Expects complete input: Int32.Parse throws on an empty month or year. Enum.Parse
            // throws unless the card type text, with spaces turned into underscores, names a
            // creditCardType member, so an item "A B" is looked up as "A_B".
            creditCardInfoType creditCard = new creditCardInfoType
            {
                ccnum = input_CardNumber.Text,
                cvv = input_CardCvv.Text,
                expMonth = Int32.Parse(input_CardExpirationMonth.Text),
                expYear = Int32.Parse(input_CardExpirationYear.Text),
                type = (creditCardType)Enum.Parse(typeof(creditCardType), input_CardType.Text.Replace(" ", "_"))
            };

            return new billingInfoType
            {
                billingAddress = input_Address.GetAddressInfo(),
                creditCardInfo = creditCard
            };
        }

        #region Input validation
        private void input_ComboBox_Validating(object sender, CancelEventArgs e)
        {
            Control combobox = sender as Control;

            if (combobox.Text.Length > 0)
            {
                input_ErrorProvider.SetError(combobox, "");
            }
            else
            {
                // Errors are set only in the Validating handlers, which run when a field is left,
                // so nothing is flagged while the user is still typing.
                input_ErrorProvider.SetError(combobox, "Must select");
            }

            CheckInputFields();
        }

        private void input_CardNumber_Validating(object sender, CancelEventArgs e)
        {
            if (!CheckCardNumber(input_CardNumber.Text))
            {
                input_ErrorProvider.SetError(input_CardNumber, "Must enter card number");
            }
            else
            {
                input_ErrorProvider.SetError(input_CardNumber, "");
            }

            CheckInputFields();
        }

        private void input_CardCvv_Validating(object sender, CancelEventArgs e)
        {
            if (!CheckCardCvv(input_CardCvv.Text))
            {
                input_ErrorProvider.SetError(input_CardCvv, "Must enter card CVV");
            }
            else
            {
                input_ErrorProvider.SetError(input_CardCvv, "");
            }

            CheckInputFields();
        }

        private void CheckInputFields()
        {
            bool InputValid = true;

            // Only clears errors on fields that pass and never sets them; a field that becomes
            // invalid while typing just makes the result incomplete.
            if (CheckCardNumber(input_CardNumber.Text))
            {
                input_ErrorProvider.SetError(input_CardNumber, "");
            }
            else
            {
                InputValid = false;
            }

            if (CheckCardCvv(input_CardCvv.Text))
            {
                input_ErrorProvider.SetError(input_CardCvv, "");
            }
            else
            {
                InputValid = false;
            }

            foreach (ComboBox comboBox in new ComboBox[] { input_CardType, input_CardExpirationMonth, input_CardExpirationYear})
            {
                // Combo boxes are judged by SelectedItem, which stays null until a list item is
                // chosen.
                if (comboBox.SelectedItem == null) InputValid = false;
            }

            // Both the card fields and the address must pass. One of the two events is raised on
            // every check, not only when the result changes.
            if (InputValid && AddressValidated)
            {
                if (InputComplete != null)
                {
                    InputComplete(this, EventArgs.Empty);
                }
            }
            else
            {
                if (InputIncomplete != null)
                {
                    InputIncomplete(this, EventArgs.Empty);
                }
            }
        }

        private bool CheckCardNumber(string cardNumber)
        {
            // Accepts 15 digits starting with 3, or 16 digits starting with 4, 5 or 6; a 16-digit
            // number starting with 3 fails, and so does any space or dash.
            return Regex.IsMatch(cardNumber, @"^(3\d{14}|[456]\d{15})$");
        }

        private bool CheckCardCvv(string cvv)
        {
            // Three or four digits only: "123" and "1234" pass, while "12" and "12345" fail.
            return Regex.IsMatch(cvv, @"^(\d{3}|\d{4})$");
        }

        private void input_Address_InputComplete(object sender, EventArgs e)
        {
            AddressValidated = true;
            CheckInputFields();
        }

        private void input_Address_InputIncomplete(object sender, EventArgs e)
        {
            AddressValidated = false;
            // An incomplete address makes the whole form incomplete, so the card fields need not
            // be checked again.
            if (InputIncomplete != null)
            {
                InputIncomplete(this, EventArgs.Empty);
            }
        }

        private void input_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Stop then Start restarts the 200 ms interval, so the check runs only after typing
            // has paused for that long.
            timer_InputValidation.Stop();
            timer_InputValidation.Start();
        }

        private void timer_InputValidation_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first, so the check runs once per pause instead of on every
            // interval.
            timer_InputValidation.Stop();
            CheckInputFields();
        }

        public void ValidateInput()
        {
            // Lets the host ask for a check without any field event; the result comes back through
            // InputComplete or InputIncomplete.
            CheckInputFields();
        }
        #endregion
    }
}
