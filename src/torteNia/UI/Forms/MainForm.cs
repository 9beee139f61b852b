/*
 * Main window of a medicines browser: it lets the user pick a list type from navigator tabs, shows
 * the chosen entry's products in a grid or as HTML, and opens modal description and settings
 * dialogs. The constructor builds the controls, restores settings and sets currentItem to an empty
 * item. When the form is shown, backgroundWorker1 fills the manager's caches in stages. Once that
 * ends without cancellation, the meds are filled, banners are set and, on the first load only,
 * silentUpdateWorker starts. Filter combos, sort menu items and settings all change how the cached
 * medGridItems are displayed. Closing saves stats and settings, closes the manager and may start a
 * downloaded installer.
 */
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Toolkit;
using torteNia.Properties;
using torteNia.UI.Controls;
using torteNia.Utils;
using MedsModule.events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;
using torteNia.DAL.Managers;
using torteNia.DAL.Types;

namespace torteNia.UI.Forms
{
    public partial class MainForm : KryptonForm
    {
        public event MedsPanelItemSelectionChangedHandler SelectionChanged;

        /// <summary>
        /// Item whose details the window shows. The constructor sets it to the manager's empty
        /// item, so handlers can read its fields before the user has chosen anything.
        /// </summary>
        private SubstAndItemInfo currentItem;

        /// <summary>
        /// Full set of grid rows for the current selection. FilteredItems builds its filtered view
        /// from this list.
        /// </summary>
        private List<MedGridItem> medGridItems = new List<MedGridItem>();

        /// <summary>
        /// Set only after every caching stage in backgroundWorker1_DoWork has finished. A cancelled
        /// run, a failed run or a missing manager leaves it false.
        /// </summary>
        private bool _medsLoaded = false;

        /// <summary>
        /// Gate for the three filter combo handlers. While it is false, changing a combo does not
        /// record a stat or refilter the grid.
        /// </summary>
        private bool _isGridSelectionChangedEnabled;

        private bool noEventSend;
        private bool gridIsLoading = false;

	    private string localFileNameInstall = "";

        /// <summary>
        /// Cache behind FilteredItems. Null means it must be rebuilt, so code that changes the rows
        /// or filters has to reset it to null, or the old result is returned.
        /// </summary>
        private List<MedGridItem> filteredMedGrids = null;

        /// <summary>
        /// Navigator entry whose products are listed. The settings dialog handler uses it to redraw
        /// the products after the view mode changes.
        /// </summary>
        private MedsListItem selectedMedListItem;

        public SubstAndItemInfo CurrentItem
        {
            get { return currentItem; }
            set { currentItem = value; }
        }

        /// <summary>
        /// List type of the tab last selected in kryptonNavigator1. It decides the wording of the
        /// items label.
        /// </summary>
        private MedsListType listType;

        /// <summary>
        /// True until the first background load completes without cancellation. Only that first
        /// completion starts the silent update worker.
        /// </summary>
        private bool isInitialLoad = true;

        /// <summary>
        /// Controls created by the designer. InitializeComponent creates and wires them, so none of
        /// them may be touched in the constructor before that call.
        /// </summary>
        private IContainer components;
        private KryptonManager kryptonManager;
        private KryptonSplitContainer kryptonSplitContainer1;
        private KryptonNavigator kryptonNavigator1;
        private KryptonPage nhTab;
        private ButtonSpecNavigator buttonSpecNavigator1;
        private KryptonContextMenu kryptonContextMenu1;
        private KryptonContextMenuItems kryptonContextMenuItems1;
        private KryptonPage uniTab;
        private KryptonPage atcTab;
        private KryptonPage nmTab;
        private KryptonPage gfTab;
        private KryptonPage ffTab;
        private SearchListPanel searchListPanel2;
        private SearchListPanel searchListPanel5;
        private SearchListPanel searchListPanel6;
        private SearchListPanel searchListPanel1;
        private SearchListPanel searchListPanel4;
        private SortedDataGridView kryptonDataGridView1;
        private HtmlTextBoxColumn htmlTextBoxColumn1;
        private HtmlTextBoxColumn htmlTextBoxColumn2;
        private HtmlTextBoxColumn htmlTextBoxColumn3;
        private HtmlTextBoxColumn htmlTextBoxColumn4;
        private HtmlTextBoxColumn htmlTextBoxColumn5;
        private HtmlTextBoxColumn htmlTextBoxColumn6;
        private HtmlTextBoxColumn htmlTextBoxColumn7;
        private HtmlTextBoxColumn htmlTextBoxColumn8;
        private HtmlTextBoxColumn htmlTextBoxColumn9;
        private HtmlTextBoxColumn htmlTextBoxColumn10;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private BackgroundWorker backgroundWorker1;
        private KryptonSplitContainer kryptonSplitContainer2;
        private WebBrowser webBrowser1;
        private MedsModule.SearchTreePanel searchTreePanel1;
        private KryptonPanel kryptonPanel1;
        private KryptonPanel kryptonPanel2;
        private KryptonWrapLabel kryptonWrapLabel1;
        private KryptonPanel kryptonPanel3;
        private MenuDropButton menuDropButton2;
        private MenuButton menuButton3;
        private MenuDropButton menuDropButton3;
        private DefaultComboBox cbType;
        private DefaultComboBox cbPack;
        private DefaultComboBox cbDose;
        private KryptonContextMenu kryptonContextMenu2;
        private KryptonContextMenuItems kryptonContextMenuItems3;
        private KryptonContextMenuItem kryptonContextMenuItem1;
        private KryptonContextMenuItems kryptonContextMenuItems2;
        private KryptonContextMenuItem kryptonContextMenuItem2;
        private KryptonContextMenuItem kryptonContextMenuItem3;
        private KryptonContextMenuItem kryptonContextMenuItem4;
        private MenuDropButton menuDropButton4;
        private KryptonContextMenu substContextMenu;
        private KryptonContextMenuItems substContextMenuItems;
        private KryptonContextMenu seeAlsoContextMenu;
        private KryptonContextMenuItems seeAlsoContextMenuItems;
        private MenuButton menuButton4;
        private MenuButton menuButton7;
        private KryptonNavigator kryptonNavigator2;
        private KryptonPage kryptonPage1;
        private KryptonPage kryptonPage2;
        private WebBrowser webBrowser2;
        private KryptonBorderEdge kryptonBorderEdge1;
        private KryptonPage searchTab;
        private SearchPanel searchPanel1;
        private KryptonLabel itemsLabel;
        private KryptonPanel kryptonPanel4;
        private PictureBox bannerPB;
        private BackgroundWorker silentUpdateWorker;
        private KryptonLabel actionLabel;
        private KryptonButton actionButton;
        private KryptonPanel kryptonPanel5;
        private KryptonBorderEdge kryptonBorderEdge3;
        private MenuDropButton filtersDropButton;
        private AutoHideKryptonPanel filterPanel;
        private KryptonLabel kryptonLabel3;
        private KryptonLabel kryptonLabel2;
        private KryptonLabel kryptonLabel1;
        private KryptonButton kryptonButton2;
        private KryptonButton kryptonButton1;
        private KryptonPanel kryptonPanel6;
        private KryptonBorderEdge kryptonBorderEdge2;
        private KryptonBorderEdge kryptonBorderEdge4;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private PictureBox pictureBox3;
        private PictureBox pictureBox4;
        private PictureBox pictureBox5;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private Panel panel2;
        private KryptonLabel descInfoLabel;
        private MenuButton menuButton1;
        private KryptonBorderEdge kryptonBorderEdge5;
        private KryptonPage kryptonPage3;
        private Panel panel3;
        private KryptonLinkLabel kryptonLinkLabel2;
        private KryptonLinkLabel kryptonLinkLabel1;
        private KryptonLabel kryptonLabel4;
        private KryptonGroup informationPanel;
        private HtmlTextBoxColumn name;
        private HtmlTextBoxColumn form;
        private HtmlTextBoxColumn dose;
        private HtmlTextBoxColumn pack;
        private HtmlTextBoxColumn price;
        private HtmlTextBoxColumn halfprice;
        private HtmlTextBoxColumn thirdprice;
        private HtmlTextBoxColumn rprice;
        private HtmlTextBoxColumn bPrice;
        private HtmlTextBoxColumn sPrice;
        private HtmlTextBoxColumn rp;
        private DataGridViewTextBoxColumn Id;
        private DataGridViewTextBoxColumn SubstId;
        private DataGridViewTextBoxColumn ContentId;
        private DataGridViewTextBoxColumn LZ;

        public MainForm()
        {
            // Must run first: every later step uses controls that this call creates.
            InitializeComponent();

            LoadPages();

            // false marks the first load. The settings dialog handler calls it again with true
            // after the user saves changes.
            LoadSettings(false);

            this.AllowFormChrome = Utils.UIUtils.AllowChromeIntegrate();

            // Gives currentItem a non-null value before any event is subscribed, so early
            // selection or description handlers can dereference it.
            this.currentItem = AppContext.GetMedsManager().GetEmptyItem();

            SubscribeEvents();

            searchPanel1.SearchTextBox.Select();

            Dictionary<string, string> stats = new Dictionary<string, string>();
            // The presence of this settings file under the common application data folder changes
            // the link label text and is recorded as a start-up stat value of true or false.
            if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "renneMex\\usersettings.fdb")))
            {
                kryptonLinkLabel1.Text = "uruchom pełną wersję renneMex";
                stats.Add("renneMexInstalled", "true");
            }
            else
            {
                stats.Add("renneMexInstalled", "false");
            }

            StatsManager.UpdateStat(Utils.StatKind.StartApp, stats);

            // The picture box is kept aligned with the left pane's width. The same assignment is
            // repeated in MainForm_Shown and after each splitter move, because the distance can
            // change after construction.
            pictureBox3.Left = kryptonSplitContainer1.SplitterDistance;
        }

        /// <summary>
        /// Read from settings once, when the type is first used. Later changes to the setting are
        /// not seen by this field.
        /// </summary>
        private static readonly string url = Settings.Default.InstallerUrl;

        /// <summary>
        /// Starting value for the silent update outcome until the update worker stores a real
        /// result.
        /// </summary>
        private SilentUpdateResult updateResult = SilentUpdateResult.AUTHORISATION_OTHER_ERROR;

        private bool isSilentUpdateInProgress = false;
        private bool startAfterSilentUpdate = false;

        public void ShowDescriptionForMed()
        {
            ShowDescriptionForMed(false);
        }

        /// <summary>
        /// Records which substance and item type was opened, then shows a modal DescriptionsForm.
        /// The form gets a list item built from currentItem, with SubstId passed in both id
        /// positions. The flag picks the short or the full item description, and the using block
        /// disposes the dialog once it closes.
        /// </summary>
        public void ShowDescriptionForMed(bool showShortDescription)
        {
            Dictionary<string, string> stats = new Dictionary<string, string>();
            stats.Add("currItemSubstId", currentItem.SubstId.ToString());
            stats.Add("currItemType", currentItem.Type.ToString());
            StatsManager.UpdateStat(StatKind.DescriptionForMed, stats);

            using (DescriptionsForm df = new DescriptionsForm(currentItem, new MedsListItem(currentItem.SubstId, currentItem.NameIn, currentItem.Type, currentItem.SubstId), showShortDescription ? DescriptionType.SHORT : DescriptionType.ITEM))
            {
                df.ShowDialog();
            }
        }

        /// <summary>
        /// Opens the substance description for the current item, built the same way as in
        /// ShowDescriptionForMed.
        /// </summary>
        private void menuButton3_Click(object sender, EventArgs e)
        {
            ShowDescriptionForSubst(new MedsListItem(currentItem.SubstId, currentItem.NameIn, currentItem.Type, currentItem.SubstId));
        }

        /// <summary>
        /// Applies the settings dialog only when it closes with OK. The new values are copied into
        /// Settings and saved, the change is recorded as a stat, and the product view, split
        /// orientation and search scope are then refreshed. Any exception is logged and not
        /// rethrown, so a failure here leaves the main window open.
        /// </summary>
        private void menuButton4_Click_1(object sender, EventArgs e)
        {
            try
            {
                using (SettingsForm form = new SettingsForm())
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        Settings.Default.IsLayoutVertical = form.IsLayoutVertical;
                        Settings.Default.UseGrid = form.UseGrid;
                        Settings.Default.FindIn = form.FindIn;
                        Settings.Default.ShowDescriptionInNewWindow = form.ShowDescriptionInNewWindow;

                        // Sort type 0 shows as column sort, which fits only the grid. When
                        // switching to the HTML view, the sort falls back to 1 (the first sort
                        // menu item), and the menu is redrawn so its check mark matches.
                        if (!Settings.Default.UseGrid && Settings.Default.SortType == 0)
                        {
                            Settings.Default.SortType = 1;
                            UpdateSortMenu();
                        }


                        Settings.Default.Save();

                        Dictionary<string, string> stats = new Dictionary<string, string>();
                        stats.Add("vertcialLayout", form.IsLayoutVertical.ToString());
                        stats.Add("classicalLayout", form.UseGrid.ToString());
                        stats.Add("searchIn", form.FindIn);
                        StatsManager.UpdateStat(StatKind.SettingsChanged, stats);

                        if (form.UseGrid)
                        {
                            kryptonNavigator2.SelectedPage = kryptonPage1;
                            // An empty id list is passed. The last argument is true unless column
                            // sort (0) is active, so any other sort type is applied when the data
                            // is redrawn.
                            ShowDataOnGrid(selectedMedListItem, new List<int> { }, Settings.Default.SortType != 0);
                        }
                        else
                        {
                            kryptonNavigator2.SelectedPage = kryptonPage2;
                            ShowDataAsHtml(selectedMedListItem, new List<int> { }, Settings.Default.SortType != 0);
                        }

                        if (form.IsLayoutVertical)
                        {
                            kryptonSplitContainer2.Orientation = Orientation.Vertical;
                        }
                        else
                        {
                            kryptonSplitContainer2.Orientation = Orientation.Horizontal;
                        }

                        // Runs after Settings has been updated, so the reload sees the values just
                        // saved.
                        LoadSettings(true);

                        searchPanel1.SetSettings(Settings.Default.FindIn);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Error in MainForm.menuButton4_Click");
            }
        }

        /// <summary>
        /// Finds the see-also entry whose display text equals the clicked menu item's text; the
        /// first match wins. If nothing matches, null is passed on to ShowDescriptionForSubst.
        /// </summary>
        private void showSubstDescClicked(object sender, EventArgs e)
        {
            KryptonContextMenuItem menuItem = sender as KryptonContextMenuItem;
            MedsListItem med = null;
            foreach (MedsListItem item in currentItem.SeeAlsoList)
            {
                if (item.Text.Equals(menuItem.Text))
                {
                    med = item;
                    break;
                }
            }

            ShowDescriptionForSubst(med);
        }

        /// <summary>
        /// Same text lookup as showSubstDescClicked, but it returns at once when the current item
        /// has no see-also list. If no entry matches, SetSubstSelection gets null.
        /// </summary>
        private void menuClicked(object sender, EventArgs e)
        {
            KryptonContextMenuItem menuItem = sender as KryptonContextMenuItem;
            MedsListItem med = null;

            if (currentItem.SeeAlsoList == null)
            {
                return;
            }

            foreach (MedsListItem item in currentItem.SeeAlsoList)
            {
                if (item.Text.Equals(menuItem.Text))
                {
                    med = item;
                    break;
                }
            }

            SetSubstSelection(med);
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // The left browser starts with an empty paragraph, and the right one starts with the
            // HTML body stored in the resources.
            this.webBrowser1.DocumentText = "<body style=\"margin-left: 0px; margin-right: 0px;\"><p></p></body>";
            this.webBrowser2.DocumentText = Resources.body;
        }

        private void kryptonSplitContainer2_SplitterMoved(object sender, SplitterEventArgs e)
        {
            SaveSplittersPositions();
        }

        /// <summary>
        /// Keeps pictureBox3 at the splitter edge, then saves both splitter positions like the
        /// other splitter handler.
        /// </summary>
        private void kryptonSplitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            this.pictureBox3.Left = this.kryptonSplitContainer1.SplitterDistance;

            SaveSplittersPositions();
        }

        /// <summary>
        /// The four sort menu items each forward to one sort routine. Which item is checked is
        /// decided separately, in UpdateSortMenu.
        /// </summary>
        private void kryptonContextMenuItem1_Click(object sender, EventArgs e)
        {
            SortByName();
        }

        private void kryptonContextMenuItem4_Click(object sender, EventArgs e)
        {
            SortByPrice();
        }

        private void kryptonContextMenuItem3_Click(object sender, EventArgs e)
        {
            SortByDose();
        }

        private void kryptonContextMenuItem2_Click(object sender, EventArgs e)
        {
            SortByForm();
        }

        private void kryptonDataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            selectionChanged();
        }

        /// <summary>
        /// Looks only at the first control on the selected page. A list panel gets its list type
        /// recorded, is refilled and raises its selection event so the products follow the new tab.
        /// A tree panel is refilled without raising a selection. A page with no controls, or one
        /// whose first control is neither, changes nothing.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (kryptonNavigator1.SelectedPage.Controls.Count > 0)
            {
                SearchListPanel panel = kryptonNavigator1.SelectedPage.Controls[0] as SearchListPanel;
                if (panel != null)
                {
                    this.listType = panel.Type;

                    panel.fillList();
                    panel.FireSelectionChanged();
                    return;
                }

                MedsModule.SearchTreePanel tree = kryptonNavigator1.SelectedPage.Controls[0] as MedsModule.SearchTreePanel;
                if (tree != null)
                {
                    this.listType = tree.Type;

                    tree.fillList();
                    return;
                }
            }
        }

        /// <summary>
        /// The dose, pack and type combos share one pattern: return while the gate is off,
        /// otherwise record which filter was used and refilter the grid.
        /// </summary>
        private void cbDose_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isGridSelectionChangedEnabled)
            {
                return;
            }

            Dictionary<string, string> stats = new Dictionary<string, string>();
            stats.Add("filterUsed", "dose");
            StatsManager.UpdateStat(StatKind.Filters, stats);
            FilterGrid();
        }

        private void cbPack_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isGridSelectionChangedEnabled)
            {
                return;
            }

            Dictionary<string, string> stats = new Dictionary<string, string>();
            stats.Add("filterUsed", "pack");
            StatsManager.UpdateStat(StatKind.Filters, stats);
            FilterGrid();
        }

        private void cbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isGridSelectionChangedEnabled)
            {
                return;
            }

            Dictionary<string, string> stats = new Dictionary<string, string>();
            stats.Add("filterUsed", "type");
            StatsManager.UpdateStat(StatKind.Filters, stats);
            FilterGrid();
        }

        /// <summary>
        /// A double-click anywhere on the grid opens the full description of currentItem, not of
        /// the row under the pointer.
        /// </summary>
        private void kryptonDataGridView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.ShowDescriptionForMed();
        }

        /// <summary>
        /// Stats and settings are saved before the meds manager is closed. If an installer path was
        /// stored, it is started last, and any failure to start it is ignored so the form still
        /// closes.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            StatsManager.SaveStats();

            Settings.Default.Save();
            
            AppContext.GetMedsManager().Close(true);

	        if (localFileNameInstall.Length > 0)
	        {
		        try
		        {
			        System.Diagnostics.Process.Start(localFileNameInstall);
		        }
		        catch (Exception)
		        {
		        }
	        }
        }

        /// <summary>
        /// Toggles the tab named in the menu item's Tag. The page's own Tag holds an integer in
        /// text form, which is added to MedsTabsVisible when the page is shown and subtracted when
        /// it is hidden. The setting therefore stays equal to the sum of the visible pages' values,
        /// as long as each toggle flips Checked before the add or subtract. A newly shown page also
        /// becomes the selected one.
        /// </summary>
        private void pageContext_Click(object sender, EventArgs e)
        {
            KryptonContextMenuItem senderItem = (KryptonContextMenuItem)sender;
            KryptonPage page = senderItem.Tag as KryptonPage;
            senderItem.Checked = !senderItem.Checked;
            if (page != null)
            {
                int val = Settings.Default.MedsTabsVisible;
                int pageId = int.Parse((string)page.Tag);
                page.Visible = senderItem.Checked;
                if (page.Visible)
                {
                    Settings.Default.MedsTabsVisible = val + pageId;
                    kryptonNavigator1.SelectedPage = page;
                }
                else
                {
                    Settings.Default.MedsTabsVisible = val - pageId;
                }
                Settings.Default.Save();
            }
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // The split container is made visible only now, the two description buttons are
            // hidden, and the meds cache load starts on the background worker.
            kryptonSplitContainer1.Visible = true;
            menuButton1.Visible = false;
            menuButton3.Visible = false;

            pictureBox3.Left = this.kryptonSplitContainer1.SplitterDistance;
            
            backgroundWorker1.RunWorkerAsync();

            this.searchPanel1.Focus();
        }

        /// <summary>
        /// Runs on a worker thread. It fills the manager's caches in a fixed order: commons, other,
        /// ATC, substances, trade names, substance dependencies, then the merged combined list.
        /// Cancellation is checked between stages; a pending cancel closes the manager, sets
        /// e.Cancel and stops. Progress goes to both the wait cursor manager and the worker at 10,
        /// 25, 35, 60, 80, 90 and 100. A missing manager or a non-cancel exception returns without
        /// setting e.Cancel, so RunWorkerCompleted still treats the run as finished.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                WaitCursorsManager.RaiseAddTask();

                IMedsManager manager = AppContext.GetMedsManager();
                if (manager == null)
                {
                    WaitCursorsManager.ResetTasks();

                    return;
                }

                // Checked before the first cache stage, so a cancel raised right after start skips
                // all caching.
                if (this.backgroundWorker1.CancellationPending)
                {
                    e.Cancel = true;
                    manager.Close(true);
                    return;
                }

                manager.CacheCommons();

                WaitCursorsManager.RaiseProgressChanged(10);

                this.backgroundWorker1.ReportProgress(10);
                if (this.backgroundWorker1.CancellationPending)
                {
                    e.Cancel = true;
                    manager.Close(true);
                    return;
                }

                // No progress is reported between CacheOther and CacheATC; both count toward the
                // step from 10 to 25.
                manager.CacheOther();

                if (this.backgroundWorker1.CancellationPending)
                {
                    e.Cancel = true;
                    manager.Close(true);
                    return;
                }

                manager.CacheATC();

                WaitCursorsManager.RaiseProgressChanged(25);

                this.backgroundWorker1.ReportProgress(25);

                if (this.backgroundWorker1.CancellationPending)
                {
                    e.Cancel = true;
                    manager.Close(true);
                    return;
                }

                manager.CacheSubsts();

                WaitCursorsManager.RaiseProgressChanged(35);

                this.backgroundWorker1.ReportProgress(35);

                if (this.backgroundWorker1.CancellationPending)
                {
                    e.Cancel = true;
                    manager.Close(true);
                    return;
                }

                manager.CacheTradeNames();

                WaitCursorsManager.RaiseProgressChanged(60);

                this.backgroundWorker1.ReportProgress(60);
                if (this.backgroundWorker1.CancellationPending)
                {
                    e.Cancel = true;
                    manager.Close(true);
                    return;
                }

                manager.CacheSubstDepends();

                WaitCursorsManager.RaiseProgressChanged(80);

                this.backgroundWorker1.ReportProgress(80);
                if (this.backgroundWorker1.CancellationPending)
                {
                    e.Cancel = true;
                    manager.Close(true);
                    return;
                }

                manager.MergeUniList();

                WaitCursorsManager.RaiseProgressChanged(90);

                this.backgroundWorker1.ReportProgress(90);
                if (this.backgroundWorker1.CancellationPending)
                {
                    e.Cancel = true;
                    manager.Close(true);
                    return;
                }

                WaitCursorsManager.RaiseProgressChanged(100);
                
                this.backgroundWorker1.ReportProgress(100);

                WaitCursorsManager.ResetTasks();

                _medsLoaded = true;
            }
            catch (Exception ex)
            {
                // An exception that occurs while a cancel is pending is treated as a cancel: the
                // manager is closed if it exists and the wait cursors are reset, with no error
                // logged.
                if (this.backgroundWorker1.CancellationPending)
                {
                    e.Cancel = true;
                    IMedsManager man = AppContext.GetMedsManager();
                    if (man != null)
                    {
                        man.Close(true);
                    }
                    WaitCursorsManager.ResetTasks();
                    return;
                }

                Logger.LogError(ex, "Błąd podczas wczytywania listy leków");
                WaitCursorsManager.ResetTasks();
            }
        }

        /// <summary>
        /// Banner list filled from BannersManager after each completed load. SetRandomBanner and
        /// SetBanners read it.
        /// </summary>
        private List<Banner> bannersForRandom = new List<Banner>();

        /// <summary>
        /// Progress reports from DoWork reach this handler, but it does nothing with them. The
        /// visible progress comes from the WaitCursorsManager calls.
        /// </summary>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Any run not flagged as cancelled fills the meds and banners, including runs that ended
        /// early because there was no manager or because of a logged exception.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled)
            {
                FillMeds();
                
                this.bannersForRandom = BannersManager.Banners;

                this.SetBanners();
                this.SetRandomBanner();

                if (isInitialLoad)
                {
                    isInitialLoad = false;

                    this.silentUpdateWorker.RunWorkerAsync();
                }
            }
        }

        private bool useRandom = true;
        
        /// <summary>
        /// Builds the filtered rows once and caches them until filteredMedGrids is reset to null. A
        /// row passes when each combo either holds a value starting with "wszys", which turns that
        /// filter off, or matches the row. Dose and pack must be equal; the form only needs to
        /// start with the type value. For example, type "kaps" keeps a row whose form is "kaps.
        /// twarde", while dose "10 mg" drops a row whose dose is "100 mg". Each combo must have a
        /// non-null SelectedValue when this runs.
        /// </summary>
        private List<MedGridItem> FilteredItems
        {
            get
            {
                if (this.filteredMedGrids == null)
                {
                    this.filteredMedGrids = new List<MedGridItem>();
                    foreach (MedGridItem item in this.medGridItems)
                    {
                        if (cbDose.SelectedValue.ToString().StartsWith("wszys") ||
                            item.Dose == cbDose.SelectedValue.ToString())
                        {
                            if (cbPack.SelectedValue.ToString().StartsWith("wszys") ||
                                item.Pack == cbPack.SelectedValue.ToString())
                            {
                                if (cbType.SelectedValue.ToString().StartsWith("wszys") ||
                                    item.Form.StartsWith(cbType.SelectedValue.ToString()))
                                {
                                    this.filteredMedGrids.Add(item);
                                }
                            }
                        }
                    }

                    return this.filteredMedGrids;
                }
                else
                {
                    return this.filteredMedGrids;
                }
            }
        }

        /// <summary>
        /// A null item gives the plain "Preparaty" heading. Company, pharmacological group and ATC
        /// lists show the item's own text. The three name-based lists show currentItem's name, and
        /// fall back to the plain heading when SubstId is negative. Symbols in the extra text pass
        /// through ReplaceSymbols.
        /// </summary>
        private void createItemsLabelText(MedsListItem item)
        {
            if (item == null)
            {
                itemsLabel.Text = "Preparaty";
                itemsLabel.Values.ExtraText = "";
                return;
            }

            switch (listType)
            {
                case MedsListType.FF:
                    itemsLabel.Text = "Preparaty firmy:";
                    itemsLabel.Values.ExtraText = torteNia.Utils.StringUtils.ReplaceSymbols(item.Text);
                    break;
                case MedsListType.GF:
                    itemsLabel.Text = "Preparaty z grupy farmakologicznej:";
                    itemsLabel.Values.ExtraText =  torteNia.Utils.StringUtils.ReplaceSymbols(item.Text);
                    break;
                case MedsListType.ATC:
                    itemsLabel.Text = "Preparaty z grupy ATC:";
                    // An ATC text without "-" gets " - " and its description added, so "A01"
                    // becomes "A01 - " plus AtcDesc. A text that already has a dash is shown as
                    // is.
                    itemsLabel.Values.ExtraText =  torteNia.Utils.StringUtils.ReplaceSymbols(item.Text + (item.Text.Contains("-") ? string.Empty : " - " + item.AtcDesc));
                    break;
                case MedsListType.UNI:
                case MedsListType.NH:
                case MedsListType.NM:
                    if (currentItem.SubstId >= 0)
                    {
                        itemsLabel.Text = "Preparaty zawierające:";
                        itemsLabel.Values.ExtraText =  torteNia.Utils.StringUtils.ReplaceSymbols(currentItem.NameIn);
                    }
                    else
                    {
                        itemsLabel.Text = "Preparaty";
                        itemsLabel.Values.ExtraText = "";
                    }
                    
                    break;
                default:
                    itemsLabel.Text = "Preparaty";
                    itemsLabel.Values.ExtraText = "";
                    break;
            }
        }

        private void setItemsLabel(MedsListItem item)
        {
            createItemsLabelText(item);
        }

        /// <summary>
        /// Clears all four check marks, then checks the item matching SortType and writes its text
        /// on the drop button. A value of 0 checks nothing and shows column sorting. Any value
        /// outside 0 to 4 leaves every item unchecked and the button text unchanged.
        /// </summary>
        public void UpdateSortMenu()
        {
            kryptonContextMenuItem1.Checked = false;
            kryptonContextMenuItem2.Checked = false;
            kryptonContextMenuItem3.Checked = false;
            kryptonContextMenuItem4.Checked = false;

            switch (Settings.Default.SortType)
            {
                case 0:
                {
                    menuDropButton3.Text = "Sortuj wg:" + "\n" + "kolumny";
                    break;
                }
                case 1:
                {
                    kryptonContextMenuItem1.Checked = true;
                    menuDropButton3.Text = "Sortuj wg:" + "\n" + kryptonContextMenuItem1.Text;
                    break;
                }
                case 2:
                {
                    kryptonContextMenuItem2.Checked = true;
                    menuDropButton3.Text = "Sortuj wg:" + "\n" + kryptonContextMenuItem2.Text;
                    break;
                }
                case 3:
                {
                    kryptonContextMenuItem3.Checked = true;
                    menuDropButton3.Text = "Sortuj wg:" + "\n" + kryptonContextMenuItem3.Text;
                    break;
                }
                case 4:
                {
                    kryptonContextMenuItem4.Checked = true;
                    menuDropButton3.Text = "Sortuj wg:" + "\n" + kryptonContextMenuItem4.Text;
                    break;
                }
            }
        }
        

        private int bannerIndex = 0;
        private Timer timer;
        private int counter = 0;
    }
            
            
}
