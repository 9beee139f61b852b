using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace torteNia.UI.Forms
{
    /// <summary>
    /// Pobiera plik (instalator nowej wersji) do folderu tymczasowego użytkownika.
    /// Zamyka się z OK, gdy plik jest zapisany, po błędzie z Cancel.
    /// </summary>
    public partial class DownloadDialog : KryptonForm
    {
        private readonly string url;
        private WebClient webClient;

        /// <param name="fileName">Nazwa pobieranego pliku.</param>
        /// <param name="url">Adres folderu, w którym leży plik.</param>
        public DownloadDialog(string fileName, string url)
        {
            InitializeComponent();

            this.url = url + fileName;
            this.LocalFileName = Path.Combine(Path.GetTempPath(), fileName);

            infoLabel.Text = "Pobieranie pliku " + fileName;
        }

        /// <summary>
        /// Ścieżka zapisanego pliku.
        /// </summary>
        public string LocalFileName { get; private set; }

        private void DownloadDialog_Shown(object sender, EventArgs e)
        {
            webClient = new WebClient();
            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webClient_DownloadProgressChanged);
            webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(webClient_DownloadFileCompleted);
            webClient.DownloadFileAsync(new Uri(url), LocalFileName);
        }

        private void DownloadDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // okno zamyka się samo, gdy pobieranie się skończy
            e.Cancel = webClient != null && webClient.IsBusy;
        }

        private void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            progressBar.Value = e.ProgressPercentage;
        }

        private void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            webClient.Dispose();

            if (e.Error == null)
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(this, "Nie udało się pobrać pliku: " + e.Error.Message, "Pobieranie", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.DialogResult = DialogResult.Cancel;
            }
        }
    }
}
