/*
 * Reacts to a selection in any search panel by loading the matching preparations, filling the
 * filter combo boxes and showing the rows either in a grid or as an HTML table in an embedded
 * browser. The choice between the two views comes from Settings.Default.UseGrid: every load,
 * filter and sort path ends in ShowDataOnGrid or ShowDataAsHtml, which both read FilteredItems and
 * then select a row. LoadData and FilterGrid share the gridIsLoading,
 * _isGridSelectionChangedEnabled and noEventSend flags, so the combo boxes can be refilled without
 * triggering a second render. Settings also hold the layout, splitter ratios, sort type and
 * visible tabs, which are read at start-up and written back whenever they change.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using torteNia.DAL.Types;
using torteNia.Utils;
using torteNia.Properties;
using MedsModule.events;
using torteNia.UI.Forms;
using torteNia;

namespace torteNia.UI.Forms
{
    public partial class MainForm : KryptonForm
    {
        /// <summary>
        /// Rebuilds the filter button caption from the three combo boxes and renders the current
        /// list again. A selected text beginning with "wszy" means no filter for that category. For
        /// example, dose "10 mg", pack "wszystkie" and type "tabletki" give "10 mg; tabletki", and
        /// three "wszy…" values give "wszystkie". Exceptions are logged and not rethrown.
        /// </summary>
        private void FilterGrid()
        {
            try
            {
                // This is cleared before the gridIsLoading check, so the previous filtered list is
                // dropped even when the method returns early.
                filteredMedGrids = null;

                // LoadData sets this while it replaces the combo box data sources, so filter
                // changes raised during a load do not start a render here.
                if (gridIsLoading)
                    return;

                string dose = cbDose.SelectedItem as string;
                string pack = cbPack.SelectedItem as string;
                string type = cbType.SelectedItem as string;

                string filtersNames = "";
                // Each non-"all" value is appended, and "; " is added only once something is
                // already in the string, so the caption never starts with a separator.
                if (!dose.StartsWith("wszy")) filtersNames += dose;
                if (!pack.StartsWith("wszy"))
                {
                    if (filtersNames.Length > 0) filtersNames += "; ";
                    filtersNames += pack;
                }
                if (!type.StartsWith("wszy"))
                {
                    if (filtersNames.Length > 0) filtersNames += "; ";
                    filtersNames += type;
                }
                if (filtersNames.Length == 0) filtersNames = "wszystkie";

                filtersDropButton.Text = "Filtruj wg:\n" + filtersNames;

                // A SortType of 0 means no sort was chosen; any of the values 1 to 4 set by the
                // SortBy methods turns applySort on.
                if (Settings.Default.UseGrid)
                {
                    ShowDataOnGrid(selectedMedListItem, new List<int>(), Settings.Default.SortType != 0);
                }
                else
                {
                    ShowDataAsHtml(selectedMedListItem, new List<int>(), Settings.Default.SortType != 0);
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Error in MainForm.FilterGrid");
            }
        }

        /// <summary>
        /// Stores sort type 1, refreshes the sort menu, records the change in the statistics, sorts
        /// FilteredItems and renders again with applySort set. SortByForm, SortByDose and
        /// SortByPrice repeat the same steps with values 2, 3 and 4, so a change to this sequence
        /// has to be made in all four. Any exception is logged under the method name.
        /// </summary>
        private void SortByName()
        {
            try
            {
                // The new value is saved before SortingManager.SortItems runs, and it also
                // persists as the sort used on the next start.
                Settings.Default.SortType = 1;
                Settings.Default.Save();
                UpdateSortMenu();

                Dictionary<string, string> props = new Dictionary<string, string>();
                // The stats entry carries the new sort number as text, for example "1" for this
                // method.
                props.Add("sortTypeChanged", Settings.Default.SortType.ToString());
                StatsManager.UpdateStat(StatKind.SettingsChanged, props);

                SortingManager.SortItems(FilteredItems);
                if (Settings.Default.UseGrid)
                {
                    ShowDataOnGrid(selectedMedListItem, new List<int>(), true);
                }
                else
                {
                    ShowDataAsHtml(selectedMedListItem, new List<int>(), true);
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e, "SortByName");
            }
        }

        /// <summary>
        /// Same sequence as SortByName, with sort type 2.
        /// </summary>
        private void SortByForm()
        {
            try
            {
                Settings.Default.SortType = 2;
                Settings.Default.Save();
                UpdateSortMenu();

                Dictionary<string, string> props = new Dictionary<string, string>();
                props.Add("sortTypeChanged", Settings.Default.SortType.ToString());
                StatsManager.UpdateStat(StatKind.SettingsChanged, props);

                SortingManager.SortItems(FilteredItems);
                if (Settings.Default.UseGrid)
                {
                    ShowDataOnGrid(selectedMedListItem, new List<int>(), true);
                }
                else
                {
                    ShowDataAsHtml(selectedMedListItem, new List<int>(), true);
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e, "SortByForm");
            }
        }

        /// <summary>
        /// Same sequence as SortByName, with sort type 3.
        /// </summary>
        private void SortByDose()
        {
            try
            {
                Settings.Default.SortType = 3;
                Settings.Default.Save();
                UpdateSortMenu();

                Dictionary<string, string> props = new Dictionary<string, string>();
                props.Add("sortTypeChanged", Settings.Default.SortType.ToString());
                StatsManager.UpdateStat(StatKind.SettingsChanged, props);

                SortingManager.SortItems(FilteredItems);
                if (Settings.Default.UseGrid)
                {
                    ShowDataOnGrid(selectedMedListItem, new List<int>(), true);
                }
                else
                {
                    ShowDataAsHtml(selectedMedListItem, new List<int>(), true);
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e, "SortByDose");
            }
        }

        /// <summary>
        /// Same sequence as SortByName, with sort type 4.
        /// </summary>
        private void SortByPrice()
        {
            try
            {
                Settings.Default.SortType = 4;
                Settings.Default.Save();
                UpdateSortMenu();

                Dictionary<string, string> props = new Dictionary<string, string>();
                props.Add("sortTypeChanged", Settings.Default.SortType.ToString());
                StatsManager.UpdateStat(StatKind.SettingsChanged, props);

                SortingManager.SortItems(FilteredItems);
                if (Settings.Default.UseGrid)
                {
                    ShowDataOnGrid(selectedMedListItem, new List<int>(), true);
                }
                else
                {
                    ShowDataAsHtml(selectedMedListItem, new List<int>(), true);
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e, "SortByPrice");
            }
        }

        /// <summary>
        /// Sets which description and see-also buttons are visible and enabled for the selected
        /// item. Painting of kryptonPanel3 is suspended for the whole update, and the finally block
        /// resumes it even when an exception is thrown. There is no catch here, so that exception
        /// still reaches the caller.
        /// </summary>
        private void setButtons(SubstAndItemInfo info)
        {
            try
            {
                UIUtils.BlockPaint(kryptonPanel3);

                menuButton1.Visible = false;
                bool hasButtonsToShow = false;
                // For a SUBSTDEPENDS item without its own description, a drop-down lists the
                // related substances in place of the single button. Only entries whose substance
                // has a description are enabled, and the drop-down is enabled only if at least one
                // entry is.
                if (info.Type == MedsItemType.SUBSTDEPENDS)
                {
                    if (info.HasSubstDescription)
                    {
                        menuDropButton2.Visible = false;
                        menuButton3.Visible = true;
                        hasButtonsToShow = info.HasSubstDescription;
                    }
                    else
                    {
                        // The submenu is cleared first so entries from the previously selected
                        // item do not accumulate.
                        substContextMenuItems.Items.Clear();
                        if (info.SeeAlsoList != null)
                            foreach (MedsListItem item in info.SeeAlsoList)
                            {
                                KryptonContextMenuItem menuItem = new KryptonContextMenuItem(item.Text, showSubstDescClicked);
                                menuItem.Enabled = false;

                                if (AppContext.GetMedsManager().SubstHasDescription(item))
                                {
                                    menuItem.Enabled = true;
                                    hasButtonsToShow = true;
                                }

                                substContextMenuItems.Items.Add(menuItem);
                            }
                        menuButton3.Visible = false;
                        menuDropButton2.Visible = true;
                    }
                }
                else
                {
                    menuDropButton2.Visible = false;
                    menuButton3.Visible = true;
                    hasButtonsToShow = info.HasSubstDescription;
                }

                // Only one of the two buttons is visible at a time, so both take the same enabled
                // state.
                menuButton3.Enabled = hasButtonsToShow;
                menuDropButton2.Enabled = hasButtonsToShow;

                // When SeeAlsoList is null or empty this button is disabled. A null list also
                // skips the clear below, so the old menu entries stay but cannot be reached.
                menuDropButton4.Enabled = (info.SeeAlsoList != null) && (info.SeeAlsoList.Count > 0);

                if (info.SeeAlsoList != null)
                {
                    seeAlsoContextMenuItems.Items.Clear();
                    foreach (MedsListItem item in info.SeeAlsoList)
                    {
                        seeAlsoContextMenuItems.Items.Add(new KryptonContextMenuItem(item.Text, menuClicked));
                    }
                }
            }
            finally
            {
                UIUtils.ResumePaint(kryptonPanel3);
                kryptonPanel3.Refresh();
            }
        }

        /// <summary>
        /// Loads data for a substance picked outside the search panels. The NM list type is always
        /// passed, so it becomes the remembered listType for later loads.
        /// </summary>
        public void SetSubstSelection(MedsListItem medItem)
        {
            LoadData(new SearchListSelectionChangedArgs(medItem, MedsListType.NM));
        }

        /// <summary>
        /// Logs a statistics entry, then shows the substance description either in a modal
        /// DescriptionsForm or in the inline browser pane. The using block disposes the dialog once
        /// ShowDialog returns.
        /// </summary>
        public void ShowDescriptionForSubst(MedsListItem medItem)
        {
            Dictionary<string, string> props = new Dictionary<string, string>();
            props.Add("medListItemId", medItem.Id.ToString());
            props.Add("medListItemSubstId", medItem.SubstId.ToString());
            StatsManager.UpdateStat(StatKind.DescriptionForSubst, props);

            if (Settings.Default.ShowDescriptionInNewWindow)
            {
                using (DescriptionsForm form = new DescriptionsForm(currentItem, AppContext.GetMedsManager(),
                    medItem, DescriptionType.SUBST, true))
                    form.ShowDialog();
            }
            else
            {
                // Inline mode swaps menuButton3 for menuButton1 in the description toolbar while a
                // substance description is shown.
                menuButton3.Visible = false;
                menuButton1.Visible = true;
                descInfoLabel.Text = "Opis substancji:";
                descInfoLabel.Values.ExtraText = medItem.Text;

                // A name containing " + " is treated as a combination: "A + B" is looked up as
                // SUBSTDEPENDS and "A" as SUBST.
                webBrowser1.Document.Body.InnerHtml = AppContext.GetMedsManager().GetSubstDescription(medItem.SubstId,
                    medItem.Text.Contains(" + ") ? MedsItemType.SUBSTDEPENDS : MedsItemType.SUBST);
                // Scrolls back to the top, so a long earlier description does not leave the new
                // one half scrolled.
                webBrowser1.Document.Window.ScrollTo(0, 0);
                webBrowser1.Focus();
            }
        }

        /// <summary>
        /// Connects the UI events once. All seven search panels share one handler that calls
        /// LoadData. Calling this method a second time would attach every handler again and run
        /// each event twice.
        /// </summary>
        private void SubscribeEvents()
        {
            searchListPanel1.SelectionChanged += new SearchListSelectionChangedHandler(searchListPanel_SelectionChanged);
            searchListPanel2.SelectionChanged += new SearchListSelectionChangedHandler(searchListPanel_SelectionChanged);
            searchListPanel4.SelectionChanged += new SearchListSelectionChangedHandler(searchListPanel_SelectionChanged);
            searchTreePanel1.SelectionChanged += new SearchListSelectionChangedHandler(searchListPanel_SelectionChanged);
            searchListPanel5.SelectionChanged += new SearchListSelectionChangedHandler(searchListPanel_SelectionChanged);
            searchListPanel6.SelectionChanged += new SearchListSelectionChangedHandler(searchListPanel_SelectionChanged);
            searchPanel1.SelectionChanged += new SearchListSelectionChangedHandler(searchListPanel_SelectionChanged);
            // Gives the grid control a back reference to this form.
            kryptonDataGridView1.MainForm = this;
            kryptonContextMenuItem1.Click += kryptonContextMenuItem1_Click;
            kryptonContextMenuItem2.Click += kryptonContextMenuItem2_Click;
            kryptonContextMenuItem3.Click += kryptonContextMenuItem3_Click;
            kryptonContextMenuItem4.Click += kryptonContextMenuItem4_Click;
            kryptonSplitContainer1.SplitterMoved += kryptonSplitContainer1_SplitterMoved;
            kryptonSplitContainer2.SplitterMoved += kryptonSplitContainer2_SplitterMoved;
            this.FormClosing += new FormClosingEventHandler(MainForm_FormClosing);
            kryptonDataGridView1.MouseDoubleClick += new MouseEventHandler(kryptonDataGridView1_MouseDoubleClick);
        }

        /// <summary>
        /// Applies the stored layout and view settings to the controls. On first use, a primary
        /// screen at least 1280 pixels wide switches to the vertical layout, so 1366 becomes
        /// vertical while 1024 keeps the stored default. FirstUse is then saved as false, so this
        /// check runs only once.
        /// </summary>
        private void LoadSettings(bool setSelectedPage)
        {
            if (Settings.Default.FirstUse)
            {
                // detect screen resolution and set layout accordingly
                if (Screen.PrimaryScreen.Bounds.Width >= 1280)
                    Settings.Default.IsLayoutVertical = true;

                Settings.Default.FirstUse = false;
                Settings.Default.Save();
            }

            UpdateSortMenu();

            if (Settings.Default.IsLayoutVertical)
            {
                kryptonSplitContainer2.Orientation = System.Windows.Forms.Orientation.Vertical;
                // Splitter positions are stored as fractions of the container size. A ratio of 0.4
                // on a width of 1000 gives a distance of 400, and the int cast drops any fraction
                // of a pixel.
                kryptonSplitContainer2.SplitterDistance = (int)(Settings.Default.Splitter2DistanceV * kryptonSplitContainer2.Size.Width);
            }
            else
            {
                kryptonSplitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
                kryptonSplitContainer2.SplitterDistance = (int)(Settings.Default.Splitter2DistanceH * kryptonSplitContainer2.Size.Height);
            }

            // The page choice is optional, so a caller can reapply layout and sorting without
            // switching between the grid page and the HTML page.
            if (setSelectedPage)
            {
                if (Settings.Default.UseGrid)
                {
                    kryptonNavigator2.SelectedPage = kryptonPage1;
                }
                else
                {
                    kryptonNavigator2.SelectedPage = kryptonPage2;
                }
            }

            searchPanel1.SetSettings(Settings.Default.FindIn);
        }

        /// <summary>
        /// Stores splitter positions as fractions, which is the form that LoadSettings expects. The
        /// float cast avoids integer division: 300 / 750 gives 0.4 instead of 0.
        /// </summary>
        private void SaveSplittersPositions()
        {
            Settings.Default.Splitter1DistanceH = (float)kryptonSplitContainer1.SplitterDistance / kryptonSplitContainer1.Size.Height;
            // While panel 2 is collapsed the stored ratio is left alone. Only the ratio for the
            // current orientation is updated, so the other orientation keeps its last value.
            if (!kryptonSplitContainer2.Panel2Collapsed)
                if (kryptonSplitContainer2.Orientation == Orientation.Horizontal)
                    Settings.Default.Splitter2DistanceH = (float)kryptonSplitContainer2.SplitterDistance / kryptonSplitContainer2.Size.Height;
                else
                    Settings.Default.Splitter2DistanceV = (float)kryptonSplitContainer2.SplitterDistance / kryptonSplitContainer2.Size.Width;
            Settings.Default.Save();
        }

        /// <summary>
        /// Builds one check menu item per navigator page and shows or hides each page from the
        /// MedsTabsVisible bitmask. If a page Tag does not parse as an int, the exception is
        /// logged, and the pages after it get no menu item.
        /// </summary>
        private void LoadPages()
        {
            try
            {
                int tabsVisible = Settings.Default.MedsTabsVisible;
                foreach (KryptonPage page in kryptonNavigator1.Pages)
                {
                    KryptonContextMenuItem contextItem = new KryptonContextMenuItem(page.Text + " - " + page.TextTitle, pageContext_Click);
                    // The search tab cannot be hidden: its menu item is always checked and
                    // disabled, and its Tag is never parsed.
                    if (page == searchTab)
                    {
                        contextItem.Checked = true;
                        contextItem.Enabled = false;
                    }
                    else
                    {
                        int tag = int.Parse((string)page.Tag);
                        // A page is visible only if every bit of its tag is set in the mask. With
                        // a mask of 5 (binary 101), tag 4 is shown and tag 2 is hidden.
                        if ((tabsVisible & tag) == tag)
                        {
                            page.Visible = true;
                            contextItem.Checked = true;
                        }
                        else
                        {
                            page.Visible = false;
                            contextItem.Checked = false;
                        }
                    }

                    // The page is stored on the menu item so the item can be matched back to its
                    // page.
                    contextItem.Tag = page;
                    kryptonContextMenuItems1.Items.Add(contextItem);
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Error in MainForm.LoadPages()");
            }
        }

        private void searchListPanel_SelectionChanged(object sender, SearchListSelectionChangedArgs args)
        {
            LoadData(args);
        }

        /// <summary>
        /// Renders FilteredItems as HTML rows and injects them into the table template in the
        /// second browser. It then reports the row to select through htmlSelectionChanged: the
        /// matching row, or else the first row, or else -1 when the list is empty.
        /// </summary>
        private void ShowDataAsHtml(MedsListItem selectedItem, List<int> testFirmIds, bool applySort)
        {
            if (testFirmIds != null && testFirmIds.Count == 0)
                testFirmIds.Add(1843);

            StringBuilder sb = new StringBuilder();

            // FilteredItems is sorted in place before the rows are generated, so the HTML order
            // follows the current sort.
            SortingManager.SortItems(FilteredItems);

            bool found = false;
            MedGridItem foundGridItem = null;
            int rowCounter = 0;
            bool isNotAvail = false;

            noEventSend = false;
            foreach (MedGridItem row in FilteredItems)
            {
                isNotAvail = false;

                // Only the first match is kept. A trade name matches by exact row name, and a
                // substance or combination matches by SubstId.
                if (!found)
                {
                    if (selectedItem.Type == MedsItemType.TRADENAME && row.Name == selectedItem.Text ||
                        (selectedItem.Type == MedsItemType.SUBST || selectedItem.Type == MedsItemType.SUBSTDEPENDS) && row.SubstId == selectedItem.SubstId)
                    {
                        foundGridItem = row;
                        found = true;
                    }
                }

                // Each row gets an id of the form "<Id>_row", and every cell links to a URL built
                // from the same row Id.
                sb.Append("<tr id=\"" + row.Id + "_row\">");

                rowCounter++;
                sb.Append("<td><a href=\"http://meds.example/item=" + row.Id + "\"><p class=\"name_class\"" + (isNotAvail ? " style=\"color: blue\" " : "") + ">" + row.Name + "</p><p class=\"subst_class\">" + row.SubstName + "</p></a></td>");
                sb.Append("<td><a href=\"http://meds.example/item=" + row.Id + "\">" + row.Form + "</a></td>");
                sb.Append("<td><a href=\"http://meds.example/item=" + row.Id + "\">" + row.Dose + "</a></td>");
                sb.Append("<td><a href=\"http://meds.example/item=" + row.Id + "\">" + row.Pack + "</a></td>");
                sb.Append("<td style=\"text-align: center; font-weight: bold;\"><a href=\"http://meds.example/item=" + row.Id + "\">" + row.Price + "</a></td>");
                sb.Append("<td style=\"text-align: center; font-weight: bold;\"><a href=\"http://meds.example/item=" + row.Id + "\"><span class=\"underline-tooltip\" title=\"" + row.HalfPriceDesc + "\">" + row.HalfPrice + "</span></a></td>");
                sb.Append("<td style=\"text-align: center; font-weight: bold;\"><a href=\"http://meds.example/item=" + row.Id + "\"><span class=\"underline-tooltip\" title=\"" + row.ThirdPriceDesc + "\">" + row.ThirdPrice + "</span></a></td>");
                sb.Append("<td style=\"text-align: center; font-weight: bold;\"><a href=\"http://meds.example/item=" + row.Id + "\"><span class=\"underline-tooltip\" title=\"" + row.RPriceDesc + "\">" + row.RPrice + "</span></a></td>");
                sb.Append("<td style=\"text-align: center; font-weight: bold;\"><a href=\"http://meds.example/item=" + row.Id + "\"><span class=\"underline-tooltip\" title=\"" + row.BPriceDesc + "\">" + row.BPrice + "</span></a></td>");
                sb.Append("<td style=\"text-align: center; font-weight: bold;\"><a href=\"http://meds.example/item=" + row.Id + "\"><span class=\"underline-tooltip\" title=\"" + row.SPriceDesc + "\">" + row.SPrice + "</span></a></td>");
                sb.Append("<td style=\"text-align: center;\"><a href=\"http://meds.example/item=" + row.Id + "\"><p class=\"rp_class\"><span title=\"" + AppContext.GetMedsManager().GetRPDescription(row.Rp) + "\">" + row.Rp + "</span></p></a></td>");
                sb.Append("</tr>");
            }

            //show data
            webBrowser2.Document.Body.InnerHtml = Resources.table.Replace("$rows", sb.ToString());

            if (found)
            {
                // The second argument is true only for a real match. For the first-row fallback
                // and the empty list it is false.
                htmlSelectionChanged(foundGridItem.Id, true);
            }
            else
                if (FilteredItems.Count > 0)
                    htmlSelectionChanged(FilteredItems[0].Id, false);
                else
                    htmlSelectionChanged(-1, false);

            setItemsLabel(selectedItem);
        }

        /// <summary>
        /// Fills the grid from FilteredItems and sets cell tooltips by column name. It then selects
        /// the matching row and scrolls to it, or falls back to the first row. Column names are
        /// compared exactly, including case, as with "bPrice" and "sPrice".
        /// </summary>
        private void ShowDataOnGrid(MedsListItem selectedItem, List<int> testFirmIds, bool applySort)
        {
            if (testFirmIds != null && testFirmIds.Count == 0)
                testFirmIds.Add(1843);

            kryptonDataGridView1.Rows.Clear();

            int foundRow = -1;
            bool found = false;
            //find selected: by name (substances from MedsList) or by id (prescriptable substances)

            if (applySort)
                kryptonDataGridView1.ResetSort();

            SortingManager.SortItems(FilteredItems);

            noEventSend = false;
            foreach (MedGridItem row in FilteredItems)
            {
                // Rows.Add returns the new row's index, which becomes foundRow when this row
                // matches the selected item.
                int index = kryptonDataGridView1.Rows.Add(row.toArray());

                if (!found)
                {
                    if (selectedItem.Type == MedsItemType.TRADENAME && row.Name == selectedItem.Text ||
                        (selectedItem.Type == MedsItemType.SUBST || selectedItem.Type == MedsItemType.SUBSTDEPENDS) && row.SubstId == selectedItem.SubstId)
                    {
                        foundRow = index;
                        found = true;
                    }
                }

                foreach (DataGridViewCell cell in this.kryptonDataGridView1.Rows[index].Cells)
                {
                    // The RP tooltip is looked up from the cell's displayed text, not from the row
                    // object.
                    if (this.kryptonDataGridView1.Columns[cell.ColumnIndex].Name == "rp")
                    {
                        cell.ToolTipText = AppContext.GetMedsManager().GetRPDescription((string)cell.FormattedValue);
                    }
                    else if (this.kryptonDataGridView1.Columns[cell.ColumnIndex].Name == "halfprice")
                    {
                        cell.ToolTipText = row.HalfPriceDesc;
                    }
                    else if (this.kryptonDataGridView1.Columns[cell.ColumnIndex].Name == "thirdprice")
                    {
                        cell.ToolTipText = row.ThirdPriceDesc;
                    }
                    else if (this.kryptonDataGridView1.Columns[cell.ColumnIndex].Name == "rprice")
                    {
                        cell.ToolTipText = row.RPriceDesc;
                    }
                    else if (this.kryptonDataGridView1.Columns[cell.ColumnIndex].Name == "bPrice")
                    {
                        cell.ToolTipText = row.BPriceDesc;
                    }
                    else if (this.kryptonDataGridView1.Columns[cell.ColumnIndex].Name == "sPrice")
                    {
                        cell.ToolTipText = row.SPriceDesc;
                    }
                    else if (this.kryptonDataGridView1.Columns[cell.ColumnIndex].Name == "abn")
                    {
                        // Known category letters get a descriptive tooltip. An empty cell or any
                        // other value gets an empty tooltip.
                        switch ((string)cell.FormattedValue)
                        {
                            case "":
                                cell.ToolTipText = "";
                                break;
                            case "A":
                                cell.ToolTipText = "A (zawiera substancje bardzo silinie działające)";
                                break;
                            case "B":
                                cell.ToolTipText = "B (zawiera substancje silnie działające)";
                                break;
                            case "N":
                                cell.ToolTipText = "N (środków narkotycznych i odurzających)";
                                break;
                            default:
                                cell.ToolTipText = "";
                                break;
                        }
                    }
                    else if (this.kryptonDataGridView1.Columns[cell.ColumnIndex].Name == "warnings")
                    {
                        // The cell is trimmed at the end first, so a symbol followed by padding
                        // still matches its case. An empty cell gets "brak".
                        switch (((string)cell.FormattedValue).TrimEnd())
                        {
                            case "":
                                cell.ToolTipText = "brak";
                                break;
                            case "Δ":
                                cell.ToolTipText = "lek może upośledzać sprawność psychofizyczną; po przyjęciu leku należy zachować ostrożność podczas prowadzenia pojazdów i obsłudze urządzeń mechanicznych";
                                break;
                            case "Θ":
                                cell.ToolTipText = "lek silnie upośledza sprawność psychofizyczną; po przyjęciu zabronione jest prowadzenie pojazdów i obsługa urządzeń mechanicznych";
                                break;
                            default:
                                cell.ToolTipText = "";
                                break;
                        }
                    }
                    else
                    {
                        // All other columns show their own text as a tooltip, passed through
                        // StringUtils.ReplaceSymbols.
                        cell.ToolTipText = StringUtils.ReplaceSymbols((string)cell.FormattedValue);
                    }
                }
            }

            gridIsLoading = true;
            gridIsLoading = false;

            // Grid selection events are enabled again before the selection below is made, so those
            // changes reach the selection handler.
            _isGridSelectionChangedEnabled = true;

            // The bounds check guards the index before the row is selected and scrolled into view.
            if ((foundRow >= 0) && (kryptonDataGridView1.Rows.Count > foundRow))
            {
                kryptonDataGridView1.Rows[foundRow].Selected = true;
                kryptonDataGridView1.FirstDisplayedScrollingRowIndex = foundRow;
            }

            if (!applySort)
                kryptonDataGridView1.ApplySort();

            // When nothing matched, the first row is selected if the grid has any rows.
            if ((foundRow < 0) && (kryptonDataGridView1.Rows.Count > 0))
                kryptonDataGridView1.Rows[0].Selected = true;

            // selectionChanged is called here only when foundRow is -1 or 0; a match further down
            // the list does not call it from this method.
            if (foundRow <= 0)
                selectionChanged();

            setItemsLabel(selectedItem);
        }

        /// <summary>
        /// Loads the preparations for the selected list item and refreshes the filters and the
        /// active view. Painting is suspended while this runs, on the navigator in HTML mode or on
        /// the grid in grid mode. Errors inside the inner block are logged. An exception from
        /// GetGridItemsForMedListItem is not caught here, but the outer finally still resumes
        /// navigator painting.
        /// </summary>
        private void LoadData(SearchListSelectionChangedArgs args)
        {
            try
            {
                if (!Settings.Default.UseGrid) UIUtils.BlockPaint(kryptonNavigator2);
                // If kryptonPage3 is open, the view switches back to the page matching the current
                // display mode so the new data is visible.
                if (kryptonNavigator2.SelectedPage == kryptonPage3)
                {
                    if (Settings.Default.UseGrid) kryptonNavigator2.SelectedPage = kryptonPage1;
                    else kryptonNavigator2.SelectedPage = kryptonPage2;
                }

                _isGridSelectionChangedEnabled = false;

                List<int> testFirmIds = new List<int>();
                // medGridItems is passed by ref and refilled by the manager. When the args carry
                // no list type, the last stored listType is used.
                AppContext.GetMedsManager().GetGridItemsForMedListItem(
                    ref medGridItems,
                    args.Item,
                    args.Type.HasValue ? args.Type.Value : listType);

                // The list type is stored only when the args supply one, so later loads without a
                // type keep using it.
                if (args.Type.HasValue)
                {
                    listType = args.Type.Value;
                }

                try
                {
                    selectedMedListItem = args.Item;

                    if (Settings.Default.UseGrid) UIUtils.BlockPaint(kryptonDataGridView1);

                    filteredMedGrids = null;

                    FiltersManager.PopulateFilters(medGridItems);

                    // gridIsLoading stays true until the finally block, so FilterGrid returns
                    // early while the combo box sources are replaced.
                    gridIsLoading = true;
                    // Each combo box gets its filter list only when FiltersValues exists and holds
                    // a non-null list for that filter type; otherwise its DataSource is set to
                    // null.
                    cbDose.DataSource = FiltersManager.FiltersValues != null &&
                        FiltersManager.FiltersValues.ContainsKey(FilterType.Dose) &&
                        FiltersManager.FiltersValues[FilterType.Dose] != null ?
                        FiltersManager.FiltersValues[FilterType.Dose] : null;
                    cbPack.DataSource = FiltersManager.FiltersValues != null &&
                        FiltersManager.FiltersValues.ContainsKey(FilterType.Pack) &&
                        FiltersManager.FiltersValues[FilterType.Pack] != null ?
                        FiltersManager.FiltersValues[FilterType.Pack] : null;
                    cbType.DataSource = FiltersManager.FiltersValues != null &&
                        FiltersManager.FiltersValues.ContainsKey(FilterType.Type) &&
                        FiltersManager.FiltersValues[FilterType.Type] != null ?
                        FiltersManager.FiltersValues[FilterType.Type] : null;
                    filtersDropButton.Text = "Filtruj wg:\nwszystkie";

                    // When there are no rows for a substance or combination, the description is
                    // loaded directly by substance id, with -1 for the other two ids, so the panel
                    // still shows something.
                    noEventSend = medGridItems.Count > 0;
                    if (!noEventSend && ((args.Item.Type == MedsItemType.SUBST || args.Item.Type == MedsItemType.SUBSTDEPENDS)))
                    {
                        currentItem = AppContext.GetMedsManager().GetItem(-1, args.Item.SubstId, -1);
                        fillPanel();
                    }

                    // testFirmIds is still empty here, so both render methods take their branch
                    // for an empty list.
                    if (Settings.Default.UseGrid)
                    {
                        ShowDataOnGrid(selectedMedListItem, testFirmIds, true);
                    }
                    else
                    {
                        ShowDataAsHtml(selectedMedListItem, testFirmIds, true);
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e, "error in MedsPanel.loadDataToGrid()");
                }
                finally
                {
                    // Grid painting is resumed and the flags are reset even when rendering failed,
                    // so later filter and selection events are not blocked.
                    if (Settings.Default.UseGrid)
                    {
                        UIUtils.ResumePaint(kryptonDataGridView1);
                        kryptonDataGridView1.Refresh();
                    }
                    gridIsLoading = false;
                    _isGridSelectionChangedEnabled = true;
                }
            }
            finally
            {
                if (!Settings.Default.UseGrid) UIUtils.ResumePaint(kryptonNavigator2);
            }
        }

        /// <summary>
        /// Fills every search panel and then the description pane. An exception in any panel is
        /// logged and skips the remaining panels and fillPanel.
        /// </summary>
        private void FillMeds()
        {
            try
            {
                searchPanel1.fillList();
                searchListPanel2.fillList();
                searchListPanel1.fillList();
                searchListPanel4.fillList();
                searchTreePanel1.fillList();
                searchListPanel5.fillList();
                fillPanel();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Initial load");
            }
        }

        /// <summary>
        /// Shows the description of currentItem in the first browser. A negative ItemId, such as
        /// the -1 lookup in LoadData, leaves the header label blank. The layout orientation is
        /// passed to the manager, and the view scrolls to the top.
        /// </summary>
        private void fillPanel()
        {
            bool vertical = kryptonSplitContainer2.Orientation == Orientation.Vertical;
            if (currentItem.ItemId >= 0)
            {
                descInfoLabel.Text = "Opis preparatu:";
                descInfoLabel.Values.ExtraText = currentItem.Name;
            }
            else
            {
                descInfoLabel.Text = "";
                descInfoLabel.Values.ExtraText = "";
            }
            webBrowser1.Document.Body.InnerHtml = AppContext.GetMedsManager().GetItemDescription(currentItem.ItemId, currentItem.NamePl, currentItem.ItemShortDescIdx, vertical);
            webBrowser1.Document.Window.ScrollTo(0, 0);
        }
    }
}
