/*
 * Handles the main form's runtime events in three areas: selecting a medicine item, running
 * updates, and rotating banners. An item can be selected from the grid or from a link in the HTML
 * table. Either way, the full item is loaded through the meds manager, its display fields are
 * overwritten from the row, a usage stat is recorded, subscribers are notified and the panel is
 * refilled. Updates run either manually through startUpdate or in the background through the
 * silent worker. The worker stores its outcome in updateResult, and the completion handler and
 * actionButton then act on it; startAfterSilentUpdate defers a manual request made while the
 * silent run is busy. Banners are shown only for doctors: a one-second timer counts up to 30 ticks
 * between random picks, and SetBannerForSubst narrows the pool to the selected substance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using ComponentFactory.Krypton.Toolkit;
using ComponentFactory.Krypton.Navigator;
using torteNia.Utils;
using torteNia.Actualisation;
using torteNia.UI.Controls;
using torteNia.UI.Forms;
using ICSharpCode.SharpZipLib.Zip;
using torteNia.DAL.Managers;
using System.Drawing;
using torteNia.DAL.Types;

namespace torteNia.UI.Forms
{
    public partial class MainForm : KryptonForm
    {

        #region Dispose

        /// <summary>
        /// Designer-created components are released only on an explicit Dispose call, not from the
        /// finalizer; the base form then releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region MainForm Events

        #region Grid Events
        /// <summary>
        /// Loads the item for the first selected grid row, or the empty item when nothing is
        /// selected. It then notifies subscribers unless noEventSend is set, and always refills the
        /// panel.
        /// </summary>
        private void selectionChanged()
        {
            // kryptonButton2_Click clears this flag while it resets the filter combo boxes, so any
            // selection change raised in between is ignored here.
            if (_isGridSelectionChangedEnabled)
            {
                DataGridViewRow row = null;
                if (kryptonDataGridView1.SelectedRows.Count > 0)
                {
                    // Only the first selected row is used, so a multi-row selection acts as a
                    // single selection. The three id cells are cast straight to int, so an empty
                    // or non-integer cell throws.
                    row = kryptonDataGridView1.SelectedRows[0];
                    int medsItemId = (int)row.Cells["Id"].Value;
                    int substId = (int)row.Cells["SubstId"].Value;
                    int contentsId = (int)row.Cells["ContentId"].Value;

                    // The item comes from the manager, but its name, dose, pack, form, RP and LZ
                    // are then replaced with the grid's cell text, so the panel shows exactly what
                    // the row shows. LZ goes through int.Parse and throws on non-numeric text.
                    currentItem = AppContext.GetMedsManager().GetItem(medsItemId, substId, contentsId);
                    currentItem.Name = row.Cells["name"].Value.ToString();
                    currentItem.Dose = row.Cells["Dose"].Value.ToString();
                    currentItem.Box = row.Cells["Pack"].Value.ToString();
                    currentItem.Form = row.Cells["Form"].Value.ToString();
                    currentItem.RP = row.Cells["RP"].Value.ToString();
                    currentItem.LZ = int.Parse(row.Cells["LZ"].Value.ToString());

                    // The stat payload carries both ids as strings, for example itemId "12" and
                    // substId "7".
                    Dictionary<string, string> data = new Dictionary<string, string>();
                    data.Add("itemId", medsItemId.ToString());
                    data.Add("substId", substId.ToString());
                    StatsManager.UpdateStat(StatKind.MainGridSelectionChanged, data);
                }
                else
                {
                    currentItem = AppContext.GetMedsManager().GetEmptyItem();
                }

                // noEventSend suppresses only the outward notification, which covers the event,
                // the buttons and the banner; fillPanel still runs.
                if (!noEventSend)
                    OnMedsItemSelectionChanged(currentItem);
                fillPanel();
            }
        }

        /// <summary>
        /// The event is raised only when there are subscribers. Buttons and the banner are updated
        /// afterwards, whether or not anyone listens.
        /// </summary>
        private void OnMedsItemSelectionChanged(SubstAndItemInfo item)
        {
            if (SelectionChanged != null)
                SelectionChanged(this, new MedsModule.events.MedsPanelItemSelectionChangedHandlerArgs(item));
            setButtons(item);
            SetBannerForSubst(item.SubstId, item.Name);
        }
        #endregion

        #region Browser Events
        /// <summary>
        /// Links starting with the item prefix are treated as selections. The remainder is parsed
        /// as the item id, and navigation is cancelled so the table stays loaded. For example, a
        /// suffix of 42 selects item 42 without scrolling. A non-numeric suffix makes int.Parse
        /// throw. Any other URL navigates normally.
        /// </summary>
        private void webBrowser2_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            string url = e.Url.ToString();
            if (url.StartsWith("http://meds.example/item="))
            {
                htmlSelectionChanged(int.Parse(url.Replace("http://meds.example/item=", "")), false);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Searches FilteredItems in order for the first entry with this id. A negative id, or one
        /// not in the filtered list, selects the empty item. The notification and panel refill at
        /// the end run in every case, matching the grid path.
        /// </summary>
        private void htmlSelectionChanged(int itemId, bool scrollTo)
        {
            if (itemId >= 0)
            {
                MedGridItem currentGridItem = null;
                foreach (MedGridItem md in FilteredItems)
                {
                    if (md.Id == itemId)
                    {
                        currentGridItem = md;
                        break;
                    }
                }
                if (currentGridItem != null)
                {
                    // Only a previous item with a non-negative id can have a highlighted row to
                    // reset, so the old row goes back to white before the new one is marked.
                    if (currentItem.ItemId >= 0)
                        unhighlightHtmlTableRow(currentItem.ItemId);

                    currentItem = AppContext.GetMedsManager().GetItem(currentGridItem.Id, currentGridItem.SubstId, currentGridItem.ContentsId);
                    currentItem.Name = currentGridItem.Name;
                    currentItem.Dose = currentGridItem.Dose;
                    currentItem.Box = currentGridItem.Pack;
                    currentItem.Form = currentGridItem.Form;
                    currentItem.RP = currentGridItem.Rp;
                    currentItem.LZ = currentGridItem.LZ;
                    // The row is found by element id "<itemId>_row", for example "42_row", and
                    // must exist in the loaded HTML for the highlight to show.
                    highlightHtmlTableRow(itemId, scrollTo);

                    Dictionary<string, string> data = new Dictionary<string, string>();
                    data.Add("itemId", currentGridItem.Id.ToString());
                    data.Add("substId", currentGridItem.SubstId.ToString());
                    StatsManager.UpdateStat(StatKind.MainGridSelectionChanged, data);
                }
                else
                {
                    currentItem = AppContext.GetMedsManager().GetEmptyItem();
                }
            }
            else
            {
                currentItem = AppContext.GetMedsManager().GetEmptyItem();
            }
            if (!noEventSend)
                OnMedsItemSelectionChanged(currentItem);
            fillPanel();
        }
        /// <summary>
        /// Does nothing when no document is loaded or the row element is missing; otherwise it
        /// resets the row background to white.
        /// </summary>
        private void unhighlightHtmlTableRow(int itemId)
        {
            if (webBrowser2.Document != null)
            {
                HtmlElement rowElement = webBrowser2.Document.GetElementById(itemId + "_row");
                if (rowElement != null)
                {
                    rowElement.Style = "background: #fff;";
                }
            }
        }
        /// <summary>
        /// ScrollIntoView(true) aligns the row with the top of the view, and only when the caller
        /// asks for scrolling. Link clicks pass false, so the view stays where the user clicked.
        /// </summary>
        private void highlightHtmlTableRow(int itemId, bool scrollToView)
        {
            if (webBrowser2.Document != null)
            {
                HtmlElement rowElement = webBrowser2.Document.GetElementById(itemId + "_row");
                if (rowElement != null)
                {
                    if (scrollToView) rowElement.ScrollIntoView(true);
                    rowElement.Style = "background: #FFD86C;";
                }
            }
        }
        #endregion

        #region Update Code

        private void menuButton7_Click(object sender, EventArgs e)
        {
            startUpdate();
        }

        /// <summary>
        /// Runs the interactive update: authorise, send pending stats, show UpdateDialog, and on OK
        /// reload data in backgroundWorker1. Authorisation errors are handled by their error text.
        /// Missing login opens the login form and retries through recursion.
        /// </summary>
        private void startUpdate()
        {
            // A silent update is already running, so this only adds a wait-cursor task and sets
            // startAfterSilentUpdate. silentUpdateWorker_RunWorkerCompleted later opens the dialog
            // or calls this method again.
            if (isSilentUpdateInProgress)
            {
                WaitCursorsManager.RaiseAddTask();
                startAfterSilentUpdate = true;
            }
            else
            {
                // The menu button stays disabled while the flow runs so it cannot be started
                // twice; each exit path turns it back on.
                menuButton7.Enabled = false;
                WaitCursorsManager.RaiseAddTask();
                AuthorisationManager authManager = new AuthorisationManager();

                // sprawdź, czy użytkownik jest zalogowany, gdy nie jest wyświetl formatkę logowania
                if (authManager.isAuthorized(false))
                {
                    // przeprowadź autoryzację, otrzymaj od sponsora informację o ważności licencji
                    authManager.Authorize();

                    if (!authManager.errorReturned)
                    {
                        // wyślij dotychczasowe statystyki do sponsora
                        string stats = StatsManager.GetStats(authManager.Token);
                        if (stats != null)
                        {
                            StatsSender statsSender = new StatsSender(Encoding.UTF8.GetBytes(stats), StatsType.STATS);
                            bool sendOk = statsSender.SendStats();
                            // Stored stats are cleared after a successful send and also when the
                            // sender's error code equals this specific text; any other failure
                            // keeps them stored.
                            if (sendOk || (!sendOk && statsSender._errorCode == "Za dużo danych"))
                                StatsManager.RemoveStats();
                        }
                        // przeanalizuj czy jest dostępna aktualizacja
                        // pobierz dostępną aktualizację
                        WaitCursorsManager.ResetTasks();
                        // Pending wait-cursor tasks are reset just before the modal dialog so the
                        // dialog is not shown under a busy cursor state.
                        UpdateDialog updateDlg = new UpdateDialog(false);
                        if (updateDlg.ShowDialog() == DialogResult.OK)
                        {
                            // The medicine database is closed and the cached banner list dropped
                            // before backgroundWorker1 is started.
                            AppContext.GetMedsManager().Close(false);
                            BannersManager.Banners = null;
                            backgroundWorker1.RunWorkerAsync();
                        }
                        menuButton7.Enabled = true;
                    }
                    else
                    {
                        WaitCursorsManager.ResetTasks();

                        // wystąpił błąd zakończ program
                        menuButton7.Enabled = true;
                        
                        // Errors are matched by comparing text, so errorCode must equal the text
                        // returned for code 21 exactly.
                        if (authManager.errorCode.Equals(AuthorisationTools.GetErrorForCode(21))) // authVersionError
                        {
                            if (MessageBox.Show("Jest dostępna nowsza wersja aplikacji. Czy chcesz ją pobrać teraz?", "Dostępna aktualizacja", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                            {
                                // The installer is downloaded from the form's url field. The local
                                // file name is kept on the form before it closes.
                                DownloadDialog downloadDlg = new DownloadDialog("setupleki.exe", url);

                                if (downloadDlg.ShowDialog() == DialogResult.OK)
                                {
                                    MessageBox.Show("Aplikacja zostanie zamknięta, aby dokończyć proces aktualizacji.", "Aktulizacja programu", MessageBoxButtons.OK, MessageBoxIcon.Information);

                                    localFileNameInstall = downloadDlg.LocalFileName;

                                    this.Close();
                                }
                            }
                        }
                        else if (authManager.errorCode.Equals("Nie udało się nawiązać połączenia, spróbuj ponownie później."))
                        {
                            MessageBox.Show("Aktualizacja nie powiodła się. " + authManager.errorCode, "Uwaga", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else if (authManager.errorCode.Equals(AuthorisationTools.GetErrorForCode(19))) //authNoToken
                        {
                            // jeśli sponsorid jest gdzieś zapisany, rejestruj się ponownie
                            if (InstallationInfo.GetInstance().HasValidInstallationInfo)
                            {
                                // Installation info is still valid, so the stale authorisation is
                                // deleted and the whole flow restarts. The return skips the final
                                // re-enable because the recursive call handles the button itself.
                                authManager.DeleteAuthorisation();
                                WaitCursorsManager.ResetTasks();
                                startUpdate();
                                return;
                            }
                            else  // nie ma sponsor id zapisanega - zamknij program
                            {
                                MessageBox.Show("Nie uzyskano licencji.\r\n" +
                                                "Dalsze użytkowanie aplikacji będzie możliwe po nabyciu nowej licencji. " +
                                                "Aplikacja zostanie zamknięta. " +
                                                "Przy ponownym uruchomieniu zaloguj się aby aktywować nową licencję.", "Uwaga", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                // Usuwamy pliki informacje o autoryzacji
                                authManager.DeleteAuthorisation();
                                // Without a licence and without stored installation info, the
                                // authorisation files are removed and the main form closes.
                                this.Close();
                            }
                        }
                        else
                        {

                            // Wyświetl ogólny komunikat
                            MessageBox.Show("Błąd podczas autoryzacji: " + authManager.errorCode, "Uwaga", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
                else // gdy nie autoryzowany - pokaż okno logowania
                {
                    WaitCursorsManager.ResetTasks();
                    DebugLogger.Log("STATUS", "START UPDATE not authorized");
                    // AuthorisationForm is opened with true. Cancelling it ends the flow; any
                    // other result retries from the top.
                    AuthorisationForm authForm = new AuthorisationForm(true);
                    if (authForm.ShowDialog() == DialogResult.Cancel)
                    {
                        menuButton7.Enabled = true;
                        return;
                    }
                    this.startUpdate();
                }
                // Reached after the success, error and post-login paths, so the button is enabled
                // again however the flow ended.
                menuButton7.Enabled = true;
            }
        }

        /// <summary>
        /// Background work that picks an update path based on the age of the last update. If more
        /// than 7 days have passed, it downloads directly; otherwise it first asks
        /// CheckForUpdatesManager for the newest version and decree. For example, a last update
        /// nine days ago gives now &gt; last+7, so RunSilentUpdate runs. Exactly seven days later
        /// is not greater, so the check path is taken.
        /// </summary>
        private void silentUpdateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            isSilentUpdateInProgress = true;

            DateTime nowDate = DateTime.Now;
            DateTime lastUpdateDate = AppContext.GetMedsManager().GetLastUpdate();
            if (nowDate > lastUpdateDate.AddDays(7)) // jesli minal tydzien od ostatniej aktualizacji to nie sprawdzaj dostepnosci nowej wersji
            {
                RunSilentUpdate();
                // The return skips the flag reset below because RunSilentUpdate resets the flag
                // and the wait tasks on every path, including its catch.
                return;
            }
            else
            {
                CheckForUpdatesManager checkForUpdate = new CheckForUpdatesManager();
                checkForUpdate.CheckForUpdates();
                // If the check reports an error, or nothing is newer, updateResult is left as it
                // was and no panel change follows.
                if (!checkForUpdate._errorReturned)
                {
                    // A newer application version takes precedence over a newer decree; only when
                    // the version is current is the decree compared.
                    if (AuthorisationManager.CURRENT_VERSION_NO < checkForUpdate.newestVersion)
                    {
                        updateResult = SilentUpdateResult.AUTHORISATION_NEWVERSION;
                    }
                    else if (AppContext.GetMedsManager().GetLastDecree() < checkForUpdate.newestDecree)
                    {
                        AuthorisationManager authManager = new AuthorisationManager();
                        // sprawdź, czy użytkownik jest zalogowany, gdy jest dalej sprawdzaj       
                        if (authManager.isAuthorized(false))
                        {
                            RunSilentUpdate();
                        }
                        else
                        {
                            // A newer decree exists but the user is not logged in, so the UI is
                            // only told to offer the update instead of downloading it.
                            updateResult = SilentUpdateResult.AUTHORISATION_SHOWUPDATEINFO;
                        }
                    }
                }
            }
            isSilentUpdateInProgress = false;
            WaitCursorsManager.ResetTasks();
        }


        /// <summary>
        /// Downloads the update without UI and records the outcome in updateResult. A logged-in
        /// user is authorised, stats are sent, then DownloadUpdate runs. Authorisation errors map
        /// to NEWVERSION, NOTOKEN or OTHER_ERROR. A user who is not logged in only has stats sent.
        /// Exceptions are swallowed, leaving the previous updateResult.
        /// </summary>
        private void RunSilentUpdate()
        {
            try
            {
                AuthorisationManager authManager = new AuthorisationManager();

                // sprawdź, czy użytkownik jest zalogowany, gdy nie przejdź na proces standardowy       
                if (authManager.isAuthorized(false))
                {
                    // przeprowadź autoryzację, otrzymaj od sponsora informację o ważności licencji
                    authManager.Authorize();


                    if (!authManager.errorReturned)
                    {
                        // wyślij dotychczasowe statystyki do sponsora
                        string stats = StatsManager.GetStats(authManager.Token);
                        if (stats != null)
                        {
                            StatsSender statsSender = new StatsSender(Encoding.UTF8.GetBytes(stats), StatsType.STATS);
                            bool sendOk = statsSender.SendStats();
                            if (sendOk || (!sendOk && statsSender._errorCode == "Za dużo danych"))
                                StatsManager.RemoveStats();
                        }

                        // przeanalizuj czy jest dostępna aktualizacja
                        // pobierz dostępną aktualizację
                        DownloadUpdate downloadManager = new DownloadUpdate();
                        downloadManager.Download();

                        // UpdateEndedProperly decides between OK and DOWNLOADERROR; only OK later
                        // offers to process the downloaded update.
                        if (downloadManager.UpdateEndedProperly)
                        {
                            updateResult = SilentUpdateResult.OK;
                        }
                        else
                        {
                            updateResult = SilentUpdateResult.DOWNLOADERROR;
                        }
                        isSilentUpdateInProgress = false;
                        WaitCursorsManager.ResetTasks();
                    }
                    else
                    {
                        if (authManager.errorCode.Equals(AuthorisationTools.GetErrorForCode(21))) // authVersionError
                        {
                            updateResult = SilentUpdateResult.AUTHORISATION_NEWVERSION;
                        }
                        else if (authManager.errorCode.Equals(AuthorisationTools.GetErrorForCode(19))) //authNoToken
                        {
                            updateResult = SilentUpdateResult.AUTHORISATION_NOTOKEN;
                        }
                        else
                        {
                            updateResult = SilentUpdateResult.AUTHORISATION_OTHER_ERROR;
                        }
                        isSilentUpdateInProgress = false;
                        WaitCursorsManager.ResetTasks();
                    }
                }
                else // gdy nie autoryzowany - wyślij statystyki do sponsora usera (jeśli są jakieś)
                {
                    // Without authorisation, the token passed to GetStats is the literal prefix
                    // joined with the stored sponsor id.
                    string stats = StatsManager.GetStats("SPONSORA" + InstallationInfo.GetInstance().SponsorId);
                    if (stats != null)
                    {
                        StatsSender statsSender = new StatsSender(Encoding.UTF8.GetBytes(stats), StatsType.STATS);
                        bool sendOk = statsSender.SendStats();
                        if (sendOk || (!sendOk && statsSender._errorCode == "Za dużo danych"))
                            StatsManager.RemoveStats();
                    }

                    isSilentUpdateInProgress = false;
                    WaitCursorsManager.ResetTasks();
                }
            }
            catch (Exception)
            {
                isSilentUpdateInProgress = false;
                WaitCursorsManager.ResetTasks();
            }
        }

        /// <summary>
        /// Turns updateResult into the information panel's text. If a manual update was requested
        /// during the silent run and the download succeeded, the update dialog opens at once
        /// instead of the panel. Otherwise the manual flow is started after the panel is set.
        /// </summary>
        private void silentUpdateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (updateResult == SilentUpdateResult.OK)
            {
                actionButton.Text = "Przetwórz pobraną aktualizację";
                actionLabel.Text = "Aktualizacja bazy leków została pobrana";
                // The panel is shown only when nobody is waiting for the update; a waiting request
                // goes straight to the dialog below.
                if (!startAfterSilentUpdate)
                    informationPanel.Visible = true;
                if (startAfterSilentUpdate)
                {
                    // The flag is cleared before the dialog so the trailing check does not also
                    // call startUpdate.
                    startAfterSilentUpdate = false;
                    UpdateDialog updateDlg = new UpdateDialog(true);
                    if (updateDlg.ShowDialog() == DialogResult.OK)
                    {
                        AppContext.GetMedsManager().Close(false);
                        BannersManager.Banners = null;
                        backgroundWorker1.RunWorkerAsync();
                    }
                    informationPanel.Visible = false;
                }
            }
            else if (updateResult == SilentUpdateResult.AUTHORISATION_NEWVERSION)
            {
                actionButton.Text = "Pobierz teraz";
                actionLabel.Text = "Dostępna jest nowa wersja aplikacji";
                informationPanel.Visible = true;
            }
            else if (updateResult == SilentUpdateResult.AUTHORISATION_SHOWUPDATEINFO)
            {
                actionButton.Text = "Aktualizuj teraz";
                actionLabel.Text = "Dostępna jest nowa lista leków refundowanych";
                informationPanel.Visible = true;
            }
            // aktualizacja, o którą poproszono w trakcie cichej, gdy ta nic nie pobrała
            if (startAfterSilentUpdate)
            {
                startAfterSilentUpdate = false;
                startUpdate();
            }
        }

        /// <summary>
        /// Acts on the stored updateResult. OK opens the update dialog for the downloaded data, a
        /// new version downloads the installer and closes the form, and a pending decree runs the
        /// interactive update. Other results do nothing.
        /// </summary>
        private void actionButton_Click(object sender, EventArgs e)
        {
            if (updateResult == SilentUpdateResult.OK)
            {
                UpdateDialog updateDlg = new UpdateDialog(true);
                if (updateDlg.ShowDialog() == DialogResult.OK)
                {
                    AppContext.GetMedsManager().Close(false);
                    BannersManager.Banners = null;
                    backgroundWorker1.RunWorkerAsync();
                }
                informationPanel.Visible = false;
            }
            else if (updateResult == SilentUpdateResult.AUTHORISATION_NEWVERSION)
            {
                DownloadDialog downloadDlg = new DownloadDialog("setupleki.exe", url);
                if (downloadDlg.ShowDialog() == DialogResult.OK)
                {
                    MessageBox.Show("Aplikacja zostanie zamknięta, aby dokończyć proces aktualizacji.", "Aktualizacja programu", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    localFileNameInstall = downloadDlg.LocalFileName;
                    informationPanel.Visible = false;
                    this.Close();
                }
            }
            else if (updateResult == SilentUpdateResult.AUTHORISATION_SHOWUPDATEINFO)
            {
                this.startUpdate();
                informationPanel.Visible = false;
            }
        }

        #endregion

        /// <summary>
        /// Shared navigation guard for description browsers. Every navigation is cancelled unless
        /// the path is "blank", which about:blank has. http, https and mailto targets are handed to
        /// the system via Process.Start; other schemes such as file are just blocked. Failures are
        /// logged, not rethrown.
        /// </summary>
        internal static void webBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            try
            {
                if (!e.Url.AbsolutePath.Equals("blank"))
                {
                    e.Cancel = true;
                    if (IsExternalLinkScheme(e.Url))
                        Process.Start(e.Url.AbsoluteUri);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "error in DescriptionForm.WebBrowserNavigating");
            }
        }

        /// <summary>
        /// IsAbsoluteUri is checked first because reading Scheme on a relative Uri throws
        /// InvalidOperationException.
        /// </summary>
        private static bool IsExternalLinkScheme(Uri uri)
        {
            return uri.IsAbsoluteUri &&
                   (uri.Scheme == Uri.UriSchemeHttp ||
                    uri.Scheme == Uri.UriSchemeHttps ||
                    uri.Scheme == Uri.UriSchemeMailto);
        }
        #endregion

        /// <summary>
        /// Toggles the filter panel. When opening, it sits horizontally at the button's left plus
        /// the left split panel's width plus 3; for example, Left 120 and width 250 give 373.
        /// Select runs in both cases.
        /// </summary>
        private void filtersDropButton_DropDown(object sender, ContextPositionMenuArgs e)
        {
            if (!filterPanel.Visible) {
                filterPanel.Left = filtersDropButton.Left + kryptonSplitContainer1.Panel1.Width + 3;
                filterPanel.Visible = true;
            }
            else
                filterPanel.Visible = false;
            filterPanel.Select();
        }

        private void kryptonButton1_Click(object sender, EventArgs e)
        {
            filterPanel.Visible = false;
        }

        /// <summary>
        /// Resets the three filter combos to their first entry while grid selection handling is
        /// suspended, then refilters and hides the panel. Only cbDose's item count is checked
        /// before all three are set to index 0.
        /// </summary>
        private void kryptonButton2_Click(object sender, EventArgs e)
        {
            _isGridSelectionChangedEnabled = false;
            if (cbDose.Items.Count > 0)
            {
                cbDose.SelectedIndex = 0;
                cbPack.SelectedIndex = 0;
                cbType.SelectedIndex = 0;
            }
            _isGridSelectionChangedEnabled = true;

            FilterGrid();
            filterPanel.Visible = false;
        }
        /// <summary>
        /// For doctors, shows a random banner from bannersForRandom and records a stat. With more
        /// than one banner it keeps drawing until the index differs from the previous one; for
        /// example, with 3 banners and old index 1, it draws until it gets 0 or 2. An empty pool
        /// returns without changes. For non-doctors the banner panel is hidden.
        /// </summary>
        private void SetRandomBanner()
        {
            if (AppContext.IsDoctor)
            {
                bool b = true;
                int count = bannersForRandom.Count;
                if (count == 0)
                    return;
                Random rn = new Random();
                if (count > 1)
                {
                    int old = bannerIndex;
                    while (b)
                    {
                        int n = rn.Next(0, count);
                        bannerIndex = n;
                        if (n != old)
                            b = false;
                    }
                }
                else
                    bannerIndex = 0;
                StatsManager.UpdateStat(StatKind.Banner, new Dictionary<string, string>() { { "bannerId", bannersForRandom[bannerIndex].Id.ToString()} });
                bannerPB.Image = bannersForRandom[bannerIndex].Image;
                if (!kryptonPanel4.Visible)
                    kryptonPanel4.Visible = true;
            }
            else
            {
                if (kryptonPanel4.Visible)
                    kryptonPanel4.Visible = false;
            }
        }

        /// <summary>
        /// Stops any earlier timer and, for doctors only, starts a new one-second timer; timer_Tick
        /// counts these ticks to decide when to rotate.
        /// </summary>
        public void SetBanners()
        {
            if (timer != null)
            {
                timer.Stop();
            }
            if (AppContext.IsDoctor)
            {
                timer = new Timer();
                timer.Interval = 1000;
                timer.Start();
                timer.Tick += new EventHandler(timer_Tick);
            }
        }

        /// <summary>
        /// Chooses banners for the selected substance. Banners listing the substance id are kept,
        /// then narrowed to those whose DrugNames contains the trade name between pipes, if any
        /// match. For example, "|A|B|" matches tradename "B".
        /// </summary>
        private void SetBannerForSubst(int SubstId, string tradename)
        {
            if (AppContext.IsDoctor)
            {
                List<Banner> matchingBanners = BannersManager.Banners.FindAll(
                        delegate(Banner banner) { return banner.SubstId.Contains(SubstId); }
                    );
                if (matchingBanners != null && matchingBanners.Count > 0)
                {
                    List<Banner> tradenameBanners = matchingBanners.FindAll(
                        delegate(Banner banner) { return banner.DrugNames.Contains("|" + tradename + "|"); }
                        );
                    if (tradenameBanners != null && tradenameBanners.Count > 0)
                    {
                        matchingBanners = tradenameBanners;
                    }
                    // A single match is shown permanently: rotation is switched off and the tick
                    // counter reset.
                    if (matchingBanners.Count == 1)
                    {
                        Banner b = matchingBanners[0];
                        useRandom = false;
                        counter = 0;
                        StatsManager.UpdateStat(StatKind.Banner, new Dictionary<string, string>() { { "bannerId", b.Id.ToString() } });
                        bannerPB.Image = b.Image;
                        if (!kryptonPanel4.Visible)
                            kryptonPanel4.Visible = true;
                    }
                    else
                    {
                        // The pool counts as changed if its size differs or any element differs by
                        // Equals at the same position, so the same banners in another order count
                        // as a change.
                        bool isChanged = false;
                        if (matchingBanners.Count != bannersForRandom.Count)
                            isChanged = true;
                        else
                        {
                            for (int i = 0; i < matchingBanners.Count; i++)
                            {
                                if (!matchingBanners[i].Equals(bannersForRandom[i]))
                                {
                                    isChanged = true;
                                    break;
                                }
                            }
                        }
                        bannersForRandom = matchingBanners;
                        useRandom = true;
                        // The banner is redrawn immediately only for a new pool; an unchanged pool
                        // keeps the current banner until the next timer rotation.
                        if (isChanged)
                            SetRandomBanner();
                        if (!kryptonPanel4.Visible)
                            kryptonPanel4.Visible = true;
                    }
                }
                else
                {
                    // No banner matches the substance, so rotation falls back to every banner; the
                    // current image stays until the timer picks a new one.
                    bannersForRandom = BannersManager.Banners;
                    useRandom = true;
                    if (!kryptonPanel4.Visible)
                        kryptonPanel4.Visible = true;
                }
            }
            else
            {
                if (kryptonPanel4.Visible)
                    kryptonPanel4.Visible = false;
            }
        }
        /// <summary>
        /// Runs each second; with rotation on, every 30th tick picks a new banner and restarts the
        /// count, giving one change about every 30 seconds.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (useRandom)
            {
                counter++;
                if (counter == 30)
                {
                    SetRandomBanner();
                    counter = 0;
                }
            }
        }
        /// <summary>
        /// Rebuilds the buttons and panel for the current item and moves focus to the description
        /// browser.
        /// </summary>
        private void menuButton1_Click(object sender, EventArgs e)
        {
            setButtons(currentItem);
            fillPanel();
            webBrowser1.Focus();
        }
        /// <summary>
        /// A label text starting with "pobierz" opens the download link. Any other text reads
        /// DataDir from the local-machine registry key and starts the executable in that folder.
        /// CreateSubKey opens the key or creates it if missing. Exceptions are logged.
        /// </summary>
        private void kryptonLinkLabel1_LinkClicked(object sender, EventArgs e)
        {
            try
            {
                if (kryptonLinkLabel1.Text.StartsWith("pobierz"))
                {
                    Process.Start("http://adst.maker.example/s/rennemex/setup/renneMexSetupOnline.exe");
                }
                else
                {
                    Microsoft.Win32.RegistryKey r = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Medycyna Praktyczna\renneMex", Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree);
                    if (r != null)
                    {
                        string d = (string)r.GetValue("DataDir");
                        if (d != null)
                        {
                            Process.Start(Path.Combine(d, "renneMex.exe"));
                        }
                    }
                    r.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "error in DescriptionForm.WebBrowserNavigating");
            }
        }

        /// <summary>
        /// Opens the web address with the system's default handler; any failure is logged rather
        /// than shown.
        /// </summary>
        private void kryptonLinkLabel2_LinkClicked(object sender, EventArgs e)
        {
            try{
            Process.Start("http://rennemex.maker.example");
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "error in DescriptionForm.WebBrowserNavigating");
        }
        }
    }

    /// <summary>
    /// Written by the silent update code and read by the completion handler and actionButton. Only
    /// OK, AUTHORISATION_NEWVERSION and AUTHORISATION_SHOWUPDATEINFO produce visible UI there.
    /// </summary>
    public enum SilentUpdateResult { AUTHORISATION_NOTOKEN, AUTHORISATION_NEWVERSION, AUTHORISATION_OTHER_ERROR, AUTHORISATION_SHOWUPDATEINFO, DOWNLOADERROR, OK };
}
