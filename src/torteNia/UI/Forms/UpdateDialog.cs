/*
 * Runs the drug database update on a BackgroundWorker: it downloads first unless that is already
 * done, then processes. Both steps report string-array progress through update_ProgressChanged to
 * the bar and labels on the UI thread. A non-null result string or an exception ends the dialog
 * with Cancel after a warning; otherwise it ends with OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using torteNia.Actualisation;
using torteNia.Events;

namespace torteNia.UI.Forms
{
    /// <summary>
    /// Postęp aktualizacji bazy leków: pobranie (gdy jeszcze nie pobrana) i przetworzenie.
    /// Zamyka się z OK, gdy aktualizacja zakończyła się poprawnie, w przeciwnym razie z Cancel.
    /// </summary>
    public partial class UpdateDialog : KryptonForm
    {
        private readonly bool alreadyDownloaded;

        /// <param name="alreadyDownloaded">Czy aktualizacja jest już pobrana i zostaje tylko jej przetworzenie.</param>
        public UpdateDialog(bool alreadyDownloaded)
        {
            InitializeComponent();

            this.alreadyDownloaded = alreadyDownloaded;

            titleLabel.Text = alreadyDownloaded ? "Przetwarzanie danych" : "Pobieranie danych";
        }

        private void UpdateDialog_Shown(object sender, EventArgs e)
        {
            // Starting only once the form is shown lets the first progress reports reach visible
            // controls.
            updateWorker.RunWorkerAsync();
        }

        private void UpdateDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // okno zamyka się samo, gdy aktualizacja się skończy
            e.Cancel = updateWorker.IsBusy;
        }

        private void updateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!alreadyDownloaded)
            {
                DownloadUpdate downloadManager = new DownloadUpdate();
                downloadManager.ProgressChanged += new UpdateProgressChangedHandler(update_ProgressChanged);
                downloadManager.Download();

                // A failed download stops here with its error code, so processing is skipped.
                if (!downloadManager.UpdateEndedProperly)
                {
                    e.Result = "Pobieranie aktualizacji nie powiodło się: " + downloadManager.ErrorCode;
                    return;
                }
            }

            ProcessUpdate processUpdate = new ProcessUpdate();
            processUpdate.ProgressChanged += new UpdateProgressChangedHandler(update_ProgressChanged);
            processUpdate.Update();

            if (!processUpdate.UpdateEndedProperly)
            {
                // On success Result stays null, which RunWorkerCompleted reads as success.
                e.Result = "Przetwarzanie pobranej aktualizacji nie powiodło się.";
            }
        }

        // wywoływane w wątku aktualizacji: przekazuje postęp do wątku okna
        private void update_ProgressChanged(object sender, UpdateProgressChangedArgs args)
        {
            // The percent 0 is unused; the string array travels as UserState to
            // updateWorker_ProgressChanged.
            updateWorker.ReportProgress(0, args.Args);
        }

        private void updateWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            string[] args = (string[])e.UserState;

            // args[0] is a key and args[1] its value. Any other first string is a message with
            // args[1] as its detail, so each array needs at least two entries.
            switch (args[0])
            {
                case "max":
                    progressBar.Maximum = int.Parse(args[1]);
                    break;
                case "current":
                    // A Value outside Minimum and Maximum would throw, so it is clamped: with a
                    // range of 0 to 100, 130 becomes 100 and -5 becomes 0.
                    progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, int.Parse(args[1])));
                    break;
                case "title":
                    titleLabel.Text = args[1];
                    break;
                default:
                    messageLabel.Text = args[0];
                    detailLabel.Text = args[1];
                    break;
            }
        }

        private void updateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Error is checked first because reading Result after an exception throws.
            string error = e.Error != null ? e.Error.Message : (string)e.Result;

            if (error == null)
            {
                // Setting DialogResult closes the modal form. FormClosing no longer cancels
                // because the worker is no longer busy here.
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(this, error, "Aktualizacja", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.DialogResult = DialogResult.Cancel;
            }
        }
    }
}
