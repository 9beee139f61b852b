using System;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using torteNia.Actualisation;

namespace torteNia.UI.Forms
{
    /// <summary>
    /// Logowanie, które daje licencję; zamyka się z OK tylko po udanej autoryzacji.
    /// </summary>
    public partial class AuthorisationForm : KryptonForm
    {
        private readonly bool showInfo;

        /// <param name="showInfo">Czy po zalogowaniu pokazać datę, do której licencja jest ważna.</param>
        public AuthorisationForm(bool showInfo)
        {
            InitializeComponent();

            this.showInfo = showInfo;
        }

        private void loginButton_Click(object sender, EventArgs e)
        {
            AuthorisationManager authManager = new AuthorisationManager();
            if (authManager.Authorize(loginTextBox.Text, passwordTextBox.Text, ""))
            {
                authManager.isAuthorized(showInfo);
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(this, authManager.errorCode, "Logowanie", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
