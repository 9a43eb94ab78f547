/*
 * Shows the base dialog reworded for an invalid certificate, Cancel hidden.
 */
namespace ValtaTra {
	public partial class CertificateRevokedDialog : PrivaTixDialog {
		public CertificateRevokedDialog() {
			InitializeComponent();
		}
	}
}
