using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using LantaZo.sms;

namespace ValtaTra
{
    /// <summary>
    /// Edits one postal address. Name and zip code are always required; street, city and state
    /// only when RequireAddressCityState is set.
    /// </summary>
    public partial class AddressControl : UserControl
    {
        public event EventHandler InputComplete;
        public event EventHandler InputIncomplete;

        /// <summary>
        /// Set for a shipping address, which needs street, city and state as well.
        /// </summary>
        public bool RequireAddressCityState { get; set; }

        public AddressControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the fields from the address, or clears them for null, then reports whether the
        /// result is complete.
        /// </summary>
        public void SetAddressInfo(addressType address)
        {
            if (address == null)
            {
                address = new addressType();
            }

            input_FirstName.Text = address.firstName ?? "";
            input_LastName.Text = address.lastName ?? "";
            input_Address1.Text = address.address1 ?? "";
            input_Address2.Text = address.address2 ?? "";
            input_City.Text = address.city ?? "";
            input_State.Text = address.state ?? "";
            input_Zip.Text = address.zip ?? "";
            input_Country.Text = address.country ?? "";
            input_Phone.Text = address.phone ?? "";

            CheckInputFields();
        }

        public addressType GetAddressInfo()
        {
            return new addressType
            {
                firstName = input_FirstName.Text,
                lastName = input_LastName.Text,
                address1 = input_Address1.Text,
                address2 = input_Address2.Text,
                city = input_City.Text,
                state = input_State.Text,
                zip = input_Zip.Text,
                country = input_Country.Text,
                phone = input_Phone.Text
            };
        }

        #region Input validation
        private void input_Required_Validating(object sender, CancelEventArgs e)
        {
            Control textbox = sender as Control;

            if (!IsRequired(textbox) || CheckRequiredField(textbox))
            {
                input_ErrorProvider.SetError(textbox, "");
            }
            else
            {
                input_ErrorProvider.SetError(textbox, "Must enter " + textbox.Tag);
            }

            CheckInputFields();
        }

        private void input_Zip_Validating(object sender, CancelEventArgs e)
        {
            if (!CheckZip(input_Zip.Text))
            {
                input_ErrorProvider.SetError(input_Zip, "Must enter zip code");
            }
            else
            {
                input_ErrorProvider.SetError(input_Zip, "");
            }

            CheckInputFields();
        }

        private void CheckInputFields()
        {
            bool InputValid = true;

            // As in BillingInfoControl, errors are only cleared here; the Validating handlers set
            // them once focus leaves a field.
            foreach (Control textbox in new Control[] { input_FirstName, input_LastName, input_Address1, input_City, input_State })
            {
                if (!IsRequired(textbox) || CheckRequiredField(textbox))
                {
                    input_ErrorProvider.SetError(textbox, "");
                }
                else
                {
                    InputValid = false;
                }
            }

            if (CheckZip(input_Zip.Text))
            {
                input_ErrorProvider.SetError(input_Zip, "");
            }
            else
            {
                InputValid = false;
            }

            if (InputValid)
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

        /// <summary>
        /// Street, city and state count as required only for RequireAddressCityState.
        /// </summary>
        private bool IsRequired(Control textbox)
        {
            return RequireAddressCityState || !(textbox == input_Address1 || textbox == input_City || textbox == input_State);
        }

        private bool CheckRequiredField(Control textbox)
        {
            return textbox.Text.Trim().Length > 0;
        }

        private bool CheckZip(string zip)
        {
            // A US zip code: 5 digits, optionally followed by a dash and 4 more.
            return Regex.IsMatch(zip, @"^\d{5}(-\d{4})?$");
        }

        private void input_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Validation runs 200 ms after the last keypress.
            timer_InputValidation.Stop();
            timer_InputValidation.Start();
        }

        private void timer_InputValidation_Tick(object sender, EventArgs e)
        {
            timer_InputValidation.Stop();
            CheckInputFields();
        }
        #endregion
    }
}
