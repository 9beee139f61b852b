namespace torteNia.UI.Forms
{
    partial class MainForm
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.kryptonManager = new ComponentFactory.Krypton.Toolkit.KryptonManager(this.components);
            this.kryptonSplitContainer1 = new ComponentFactory.Krypton.Toolkit.KryptonSplitContainer();
            this.kryptonNavigator1 = new ComponentFactory.Krypton.Navigator.KryptonNavigator();
            this.buttonSpecNavigator1 = new ComponentFactory.Krypton.Navigator.ButtonSpecNavigator();
            this.kryptonContextMenu1 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenu();
            this.kryptonContextMenuItems1 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItems();
            this.searchTab = new ComponentFactory.Krypton.Toolkit.KryptonPage();
            this.searchPanel1 = new torteNia.UI.Controls.SearchPanel();
            this.uniTab = new ComponentFactory.Krypton.Toolkit.KryptonPage();
            this.searchListPanel1 = new torteNia.UI.Controls.SearchListPanel();
            this.nhTab = new ComponentFactory.Krypton.Toolkit.KryptonPage();
            this.searchListPanel2 = new torteNia.UI.Controls.SearchListPanel();
            this.nmTab = new ComponentFactory.Krypton.Toolkit.KryptonPage();
            this.searchListPanel4 = new torteNia.UI.Controls.SearchListPanel();
            this.atcTab = new ComponentFactory.Krypton.Toolkit.KryptonPage();
            this.searchTreePanel1 = new MedsModule.SearchTreePanel();
            this.gfTab = new ComponentFactory.Krypton.Toolkit.KryptonPage();
            this.searchListPanel5 = new torteNia.UI.Controls.SearchListPanel();
            this.ffTab = new ComponentFactory.Krypton.Toolkit.KryptonPage();
            this.searchListPanel6 = new torteNia.UI.Controls.SearchListPanel();
            this.kryptonPanel3 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.filtersDropButton = new torteNia.UI.Controls.MenuDropButton();
            this.menuDropButton3 = new torteNia.UI.Controls.MenuDropButton();
            this.kryptonContextMenu2 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenu();
            this.kryptonContextMenuItems2 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItems();
            this.kryptonContextMenuItem1 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this.kryptonContextMenuItem2 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this.kryptonContextMenuItem3 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this.kryptonContextMenuItem4 = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem();
            this.menuButton1 = new torteNia.UI.Controls.MenuButton();
            this.menuButton3 = new torteNia.UI.Controls.MenuButton();
            this.menuDropButton2 = new torteNia.UI.Controls.MenuDropButton();
            this.substContextMenu = new ComponentFactory.Krypton.Toolkit.KryptonContextMenu();
            this.substContextMenuItems = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItems();
            this.menuDropButton4 = new torteNia.UI.Controls.MenuDropButton();
            this.seeAlsoContextMenu = new ComponentFactory.Krypton.Toolkit.KryptonContextMenu();
            this.seeAlsoContextMenuItems = new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItems();
            this.menuButton4 = new torteNia.UI.Controls.MenuButton();
            this.menuButton7 = new torteNia.UI.Controls.MenuButton();
            this.informationPanel = new ComponentFactory.Krypton.Toolkit.KryptonGroup();
            this.actionLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.actionButton = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.itemsLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.kryptonSplitContainer2 = new ComponentFactory.Krypton.Toolkit.KryptonSplitContainer();
            this.kryptonNavigator2 = new ComponentFactory.Krypton.Navigator.KryptonNavigator();
            this.kryptonPage1 = new ComponentFactory.Krypton.Toolkit.KryptonPage();
            this.kryptonDataGridView1 = new torteNia.UI.Controls.SortedDataGridView();
            this.name = new torteNia.UI.Controls.HtmlTextBoxColumn();
            this.form = new torteNia.UI.Controls.HtmlTextBoxColumn();
            this.dose = new torteNia.UI.Controls.HtmlTextBoxColumn();
            this.pack = new torteNia.UI.Controls.HtmlTextBoxColumn();
            this.price = new torteNia.UI.Controls.HtmlTextBoxColumn();
            this.halfprice = new torteNia.UI.Controls.HtmlTextBoxColumn();
            this.thirdprice = new torteNia.UI.Controls.HtmlTextBoxColumn();
            this.rprice = new torteNia.UI.Controls.HtmlTextBoxColumn();
            this.bPrice = new torteNia.UI.Controls.HtmlTextBoxColumn();
            this.sPrice = new torteNia.UI.Controls.HtmlTextBoxColumn();
            this.rp = new torteNia.UI.Controls.HtmlTextBoxColumn();
            this.Id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SubstId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ContentId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LZ = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.kryptonPage2 = new ComponentFactory.Krypton.Toolkit.KryptonPage();
            this.webBrowser2 = new System.Windows.Forms.WebBrowser();
            this.kryptonPage3 = new ComponentFactory.Krypton.Toolkit.KryptonPage();
            this.panel3 = new System.Windows.Forms.Panel();
            this.kryptonLabel4 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.kryptonLinkLabel1 = new ComponentFactory.Krypton.Toolkit.KryptonLinkLabel();
            this.kryptonLinkLabel2 = new ComponentFactory.Krypton.Toolkit.KryptonLinkLabel();
            this.descInfoLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.kryptonPanel4 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.bannerPB = new System.Windows.Forms.PictureBox();
            this.filterPanel = new torteNia.UI.Controls.AutoHideKryptonPanel();
            this.kryptonLabel1 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.cbDose = new torteNia.UI.Controls.DefaultComboBox();
            this.kryptonLabel2 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.cbPack = new torteNia.UI.Controls.DefaultComboBox();
            this.kryptonLabel3 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.cbType = new torteNia.UI.Controls.DefaultComboBox();
            this.kryptonButton2 = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.kryptonButton1 = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.silentUpdateWorker = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonSplitContainer1)).BeginInit();
            this.kryptonSplitContainer1.Panel1.SuspendLayout();
            this.kryptonSplitContainer1.Panel2.SuspendLayout();
            this.kryptonSplitContainer1.SuspendLayout();
            this.kryptonNavigator1.SuspendLayout();
            this.searchTab.SuspendLayout();
            this.uniTab.SuspendLayout();
            this.nhTab.SuspendLayout();
            this.nmTab.SuspendLayout();
            this.atcTab.SuspendLayout();
            this.gfTab.SuspendLayout();
            this.ffTab.SuspendLayout();
            this.kryptonPanel3.SuspendLayout();
            this.informationPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonSplitContainer2)).BeginInit();
            this.kryptonSplitContainer2.Panel1.SuspendLayout();
            this.kryptonSplitContainer2.Panel2.SuspendLayout();
            this.kryptonSplitContainer2.SuspendLayout();
            this.kryptonNavigator2.SuspendLayout();
            this.kryptonPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonDataGridView1)).BeginInit();
            this.kryptonPage2.SuspendLayout();
            this.kryptonPage3.SuspendLayout();
            this.panel3.SuspendLayout();
            this.kryptonPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bannerPB)).BeginInit();
            this.filterPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // kryptonSplitContainer1
            // 
            this.kryptonSplitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonSplitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.kryptonSplitContainer1.Location = new System.Drawing.Point(0, 0);
            this.kryptonSplitContainer1.Name = "kryptonSplitContainer1";
            // 
            // kryptonSplitContainer1.Panel1
            // 
            this.kryptonSplitContainer1.Panel1.Controls.Add(this.kryptonNavigator1);
            // 
            // kryptonSplitContainer1.Panel2
            // 
            this.kryptonSplitContainer1.Panel2.Controls.Add(this.kryptonSplitContainer2);
            this.kryptonSplitContainer1.Panel2.Controls.Add(this.itemsLabel);
            this.kryptonSplitContainer1.Panel2.Controls.Add(this.informationPanel);
            this.kryptonSplitContainer1.Panel2.Controls.Add(this.kryptonPanel3);
            this.kryptonSplitContainer1.Size = new System.Drawing.Size(1000, 680);
            this.kryptonSplitContainer1.SplitterDistance = 300;
            this.kryptonSplitContainer1.TabIndex = 0;
            // 
            // kryptonNavigator1
            // 
            this.kryptonNavigator1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonNavigator1.Location = new System.Drawing.Point(0, 0);
            this.kryptonNavigator1.Name = "kryptonNavigator1";
            this.kryptonNavigator1.Pages.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonPage[] {
            this.searchTab,
            this.uniTab,
            this.nhTab,
            this.nmTab,
            this.atcTab,
            this.gfTab,
            this.ffTab});
            this.kryptonNavigator1.Size = new System.Drawing.Size(300, 680);
            this.kryptonNavigator1.ButtonSpecs.Add(this.buttonSpecNavigator1);
            this.kryptonNavigator1.TabIndex = 0;
            this.kryptonNavigator1.SelectedPageChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // buttonSpecNavigator1
            // 
            this.buttonSpecNavigator1.KryptonContextMenu = this.kryptonContextMenu1;
            // 
            // kryptonContextMenu1
            // 
            this.kryptonContextMenu1.Items.Add(this.kryptonContextMenuItems1);
            // 
            // searchTab
            // 
            this.searchTab.Controls.Add(this.searchPanel1);
            this.searchTab.Name = "searchTab";
            this.searchTab.Size = new System.Drawing.Size(292, 654);
            this.searchTab.Text = "Szukaj";
            this.searchTab.TextTitle = "Wyszukiwanie";
            // 
            // searchPanel1
            // 
            this.searchPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.searchPanel1.Location = new System.Drawing.Point(0, 0);
            this.searchPanel1.Name = "searchPanel1";
            this.searchPanel1.Size = new System.Drawing.Size(292, 654);
            this.searchPanel1.TabIndex = 0;
            // 
            // uniTab
            // 
            this.uniTab.Controls.Add(this.searchListPanel1);
            this.uniTab.Name = "uniTab";
            this.uniTab.Size = new System.Drawing.Size(292, 654);
            this.uniTab.Tag = "1";
            this.uniTab.Text = "UNI";
            this.uniTab.TextTitle = "Indeks uniwersalny";
            // 
            // searchListPanel1
            // 
            this.searchListPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.searchListPanel1.Location = new System.Drawing.Point(0, 0);
            this.searchListPanel1.Name = "searchListPanel1";
            this.searchListPanel1.Size = new System.Drawing.Size(292, 654);
            this.searchListPanel1.TabIndex = 0;
            this.searchListPanel1.Type = torteNia.DAL.Types.MedsListType.UNI;
            // 
            // nhTab
            // 
            this.nhTab.Controls.Add(this.searchListPanel2);
            this.nhTab.Name = "nhTab";
            this.nhTab.Size = new System.Drawing.Size(292, 654);
            this.nhTab.Tag = "2";
            this.nhTab.Text = "NH";
            this.nhTab.TextTitle = "Indeks nazw handlowych";
            // 
            // searchListPanel2
            // 
            this.searchListPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.searchListPanel2.Location = new System.Drawing.Point(0, 0);
            this.searchListPanel2.Name = "searchListPanel2";
            this.searchListPanel2.Size = new System.Drawing.Size(292, 654);
            this.searchListPanel2.TabIndex = 0;
            this.searchListPanel2.Type = torteNia.DAL.Types.MedsListType.NH;
            // 
            // nmTab
            // 
            this.nmTab.Controls.Add(this.searchListPanel4);
            this.nmTab.Name = "nmTab";
            this.nmTab.Size = new System.Drawing.Size(292, 654);
            this.nmTab.Tag = "4";
            this.nmTab.Text = "NM";
            this.nmTab.TextTitle = "Indeks nazw międzynarodowych";
            // 
            // searchListPanel4
            // 
            this.searchListPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.searchListPanel4.Location = new System.Drawing.Point(0, 0);
            this.searchListPanel4.Name = "searchListPanel4";
            this.searchListPanel4.Size = new System.Drawing.Size(292, 654);
            this.searchListPanel4.TabIndex = 0;
            this.searchListPanel4.Type = torteNia.DAL.Types.MedsListType.NM;
            // 
            // atcTab
            // 
            this.atcTab.Controls.Add(this.searchTreePanel1);
            this.atcTab.Name = "atcTab";
            this.atcTab.Size = new System.Drawing.Size(292, 654);
            this.atcTab.Tag = "8";
            this.atcTab.Text = "ATC";
            this.atcTab.TextTitle = "Indeks ATC";
            // 
            // searchTreePanel1
            // 
            this.searchTreePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.searchTreePanel1.Location = new System.Drawing.Point(0, 0);
            this.searchTreePanel1.Name = "searchTreePanel1";
            this.searchTreePanel1.Size = new System.Drawing.Size(292, 654);
            this.searchTreePanel1.TabIndex = 0;
            // 
            // gfTab
            // 
            this.gfTab.Controls.Add(this.searchListPanel5);
            this.gfTab.Name = "gfTab";
            this.gfTab.Size = new System.Drawing.Size(292, 654);
            this.gfTab.Tag = "16";
            this.gfTab.Text = "GF";
            this.gfTab.TextTitle = "Indeks grup farmakoterapeutycznych";
            // 
            // searchListPanel5
            // 
            this.searchListPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.searchListPanel5.Location = new System.Drawing.Point(0, 0);
            this.searchListPanel5.Name = "searchListPanel5";
            this.searchListPanel5.Size = new System.Drawing.Size(292, 654);
            this.searchListPanel5.TabIndex = 0;
            this.searchListPanel5.Type = torteNia.DAL.Types.MedsListType.GF;
            // 
            // ffTab
            // 
            this.ffTab.Controls.Add(this.searchListPanel6);
            this.ffTab.Name = "ffTab";
            this.ffTab.Size = new System.Drawing.Size(292, 654);
            this.ffTab.Tag = "32";
            this.ffTab.Text = "FF";
            this.ffTab.TextTitle = "Indeks firm";
            // 
            // searchListPanel6
            // 
            this.searchListPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.searchListPanel6.Location = new System.Drawing.Point(0, 0);
            this.searchListPanel6.Name = "searchListPanel6";
            this.searchListPanel6.Size = new System.Drawing.Size(292, 654);
            this.searchListPanel6.TabIndex = 0;
            this.searchListPanel6.Type = torteNia.DAL.Types.MedsListType.FF;
            // 
            // kryptonPanel3
            // 
            this.kryptonPanel3.Controls.Add(this.menuDropButton4);
            this.kryptonPanel3.Controls.Add(this.menuDropButton2);
            this.kryptonPanel3.Controls.Add(this.menuButton3);
            this.kryptonPanel3.Controls.Add(this.menuButton1);
            this.kryptonPanel3.Controls.Add(this.menuDropButton3);
            this.kryptonPanel3.Controls.Add(this.filtersDropButton);
            this.kryptonPanel3.Controls.Add(this.menuButton4);
            this.kryptonPanel3.Controls.Add(this.menuButton7);
            this.kryptonPanel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.kryptonPanel3.Location = new System.Drawing.Point(0, 0);
            this.kryptonPanel3.Name = "kryptonPanel3";
            this.kryptonPanel3.Padding = new System.Windows.Forms.Padding(3);
            this.kryptonPanel3.Size = new System.Drawing.Size(696, 46);
            this.kryptonPanel3.TabIndex = 0;
            // 
            // filtersDropButton
            // 
            this.filtersDropButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.filtersDropButton.Location = new System.Drawing.Point(3, 3);
            this.filtersDropButton.Name = "filtersDropButton";
            this.filtersDropButton.Size = new System.Drawing.Size(120, 40);
            this.filtersDropButton.TabIndex = 0;
            this.filtersDropButton.Text = "Filtruj wg:\nwszystkie";
            this.filtersDropButton.DropDown += new System.EventHandler<ComponentFactory.Krypton.Toolkit.ContextPositionMenuArgs>(this.filtersDropButton_DropDown);
            // 
            // menuDropButton3
            // 
            this.menuDropButton3.Dock = System.Windows.Forms.DockStyle.Left;
            this.menuDropButton3.KryptonContextMenu = this.kryptonContextMenu2;
            this.menuDropButton3.Location = new System.Drawing.Point(123, 3);
            this.menuDropButton3.Name = "menuDropButton3";
            this.menuDropButton3.Size = new System.Drawing.Size(95, 40);
            this.menuDropButton3.TabIndex = 1;
            this.menuDropButton3.Text = "Sortuj wg:\nnazwy";
            // 
            // kryptonContextMenu2
            // 
            this.kryptonContextMenu2.Items.Add(this.kryptonContextMenuItems2);
            // 
            // kryptonContextMenuItems2
            // 
            this.kryptonContextMenuItems2.Items.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonContextMenuItem[] {
            this.kryptonContextMenuItem1,
            this.kryptonContextMenuItem2,
            this.kryptonContextMenuItem3,
            this.kryptonContextMenuItem4});
            // 
            // kryptonContextMenuItem1
            // 
            this.kryptonContextMenuItem1.Text = "nazwy";
            // 
            // kryptonContextMenuItem2
            // 
            this.kryptonContextMenuItem2.Text = "postaci";
            // 
            // kryptonContextMenuItem3
            // 
            this.kryptonContextMenuItem3.Text = "dawki";
            // 
            // kryptonContextMenuItem4
            // 
            this.kryptonContextMenuItem4.Text = "ceny";
            // 
            // menuButton1
            // 
            this.menuButton1.Dock = System.Windows.Forms.DockStyle.Left;
            this.menuButton1.Location = new System.Drawing.Point(218, 3);
            this.menuButton1.Name = "menuButton1";
            this.menuButton1.Size = new System.Drawing.Size(95, 40);
            this.menuButton1.TabIndex = 2;
            this.menuButton1.Text = "Opis preparatu";
            this.menuButton1.Click += new System.EventHandler(this.menuButton1_Click);
            // 
            // menuButton3
            // 
            this.menuButton3.Dock = System.Windows.Forms.DockStyle.Left;
            this.menuButton3.Location = new System.Drawing.Point(313, 3);
            this.menuButton3.Name = "menuButton3";
            this.menuButton3.Size = new System.Drawing.Size(100, 40);
            this.menuButton3.TabIndex = 3;
            this.menuButton3.Text = "Opis substancji";
            this.menuButton3.Click += new System.EventHandler(this.menuButton3_Click);
            // 
            // menuDropButton2
            // 
            this.menuDropButton2.Dock = System.Windows.Forms.DockStyle.Left;
            this.menuDropButton2.KryptonContextMenu = this.substContextMenu;
            this.menuDropButton2.Location = new System.Drawing.Point(413, 3);
            this.menuDropButton2.Name = "menuDropButton2";
            this.menuDropButton2.Size = new System.Drawing.Size(110, 40);
            this.menuDropButton2.TabIndex = 4;
            this.menuDropButton2.Text = "Opis substancji";
            this.menuDropButton2.Visible = false;
            // 
            // substContextMenu
            // 
            this.substContextMenu.Items.Add(this.substContextMenuItems);
            // 
            // menuDropButton4
            // 
            this.menuDropButton4.Dock = System.Windows.Forms.DockStyle.Left;
            this.menuDropButton4.Enabled = false;
            this.menuDropButton4.KryptonContextMenu = this.seeAlsoContextMenu;
            this.menuDropButton4.Location = new System.Drawing.Point(413, 3);
            this.menuDropButton4.Name = "menuDropButton4";
            this.menuDropButton4.Size = new System.Drawing.Size(85, 40);
            this.menuDropButton4.TabIndex = 5;
            this.menuDropButton4.Text = "Zobacz też";
            // 
            // seeAlsoContextMenu
            // 
            this.seeAlsoContextMenu.Items.Add(this.seeAlsoContextMenuItems);
            // 
            // menuButton4
            // 
            this.menuButton4.Dock = System.Windows.Forms.DockStyle.Right;
            this.menuButton4.Location = new System.Drawing.Point(523, 3);
            this.menuButton4.Name = "menuButton4";
            this.menuButton4.Size = new System.Drawing.Size(85, 40);
            this.menuButton4.TabIndex = 6;
            this.menuButton4.Text = "Ustawienia";
            this.menuButton4.Click += new System.EventHandler(this.menuButton4_Click_1);
            // 
            // menuButton7
            // 
            this.menuButton7.Dock = System.Windows.Forms.DockStyle.Right;
            this.menuButton7.Location = new System.Drawing.Point(608, 3);
            this.menuButton7.Name = "menuButton7";
            this.menuButton7.Size = new System.Drawing.Size(85, 40);
            this.menuButton7.TabIndex = 7;
            this.menuButton7.Text = "Aktualizuj";
            this.menuButton7.Click += new System.EventHandler(this.menuButton7_Click);
            // 
            // informationPanel
            // 
            this.informationPanel.Controls.Add(this.actionButton);
            this.informationPanel.Controls.Add(this.actionLabel);
            this.informationPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.informationPanel.Location = new System.Drawing.Point(0, 46);
            this.informationPanel.Name = "informationPanel";
            this.informationPanel.Size = new System.Drawing.Size(696, 34);
            this.informationPanel.TabIndex = 1;
            this.informationPanel.Visible = false;
            // 
            // actionLabel
            // 
            this.actionLabel.Location = new System.Drawing.Point(6, 8);
            this.actionLabel.Name = "actionLabel";
            this.actionLabel.Size = new System.Drawing.Size(260, 16);
            this.actionLabel.TabIndex = 0;
            this.actionLabel.Text = "Dostępna jest nowa lista leków refundowanych";
            // 
            // actionButton
            // 
            this.actionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.actionButton.Location = new System.Drawing.Point(483, 3);
            this.actionButton.Name = "actionButton";
            this.actionButton.Size = new System.Drawing.Size(205, 26);
            this.actionButton.TabIndex = 1;
            this.actionButton.Text = "Aktualizuj teraz";
            this.actionButton.Click += new System.EventHandler(this.actionButton_Click);
            // 
            // itemsLabel
            // 
            this.itemsLabel.AutoSize = false;
            this.itemsLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.itemsLabel.Location = new System.Drawing.Point(0, 80);
            this.itemsLabel.Name = "itemsLabel";
            this.itemsLabel.Size = new System.Drawing.Size(696, 22);
            this.itemsLabel.TabIndex = 2;
            this.itemsLabel.Text = "Preparaty";
            this.itemsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // kryptonSplitContainer2
            // 
            this.kryptonSplitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonSplitContainer2.Location = new System.Drawing.Point(0, 102);
            this.kryptonSplitContainer2.Name = "kryptonSplitContainer2";
            this.kryptonSplitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // kryptonSplitContainer2.Panel1
            // 
            this.kryptonSplitContainer2.Panel1.Controls.Add(this.kryptonNavigator2);
            // 
            // kryptonSplitContainer2.Panel2
            // 
            this.kryptonSplitContainer2.Panel2.Controls.Add(this.webBrowser1);
            this.kryptonSplitContainer2.Panel2.Controls.Add(this.kryptonPanel4);
            this.kryptonSplitContainer2.Panel2.Controls.Add(this.descInfoLabel);
            this.kryptonSplitContainer2.Size = new System.Drawing.Size(696, 578);
            this.kryptonSplitContainer2.SplitterDistance = 287;
            this.kryptonSplitContainer2.TabIndex = 3;
            // 
            // kryptonNavigator2
            // 
            this.kryptonNavigator2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonNavigator2.Location = new System.Drawing.Point(0, 0);
            this.kryptonNavigator2.Name = "kryptonNavigator2";
            this.kryptonNavigator2.NavigatorMode = ComponentFactory.Krypton.Navigator.NavigatorMode.Panel;
            this.kryptonNavigator2.Pages.AddRange(new ComponentFactory.Krypton.Toolkit.KryptonPage[] {
            this.kryptonPage1,
            this.kryptonPage2,
            this.kryptonPage3});
            this.kryptonNavigator2.SelectedPage = this.kryptonPage3;
            this.kryptonNavigator2.Size = new System.Drawing.Size(696, 287);
            this.kryptonNavigator2.TabIndex = 0;
            // 
            // kryptonPage1
            // 
            this.kryptonPage1.Controls.Add(this.kryptonDataGridView1);
            this.kryptonPage1.Name = "kryptonPage1";
            this.kryptonPage1.Size = new System.Drawing.Size(688, 261);
            this.kryptonPage1.Text = "Tabela";
            // 
            // kryptonDataGridView1
            // 
            this.kryptonDataGridView1.AllowUserToAddRows = false;
            this.kryptonDataGridView1.AllowUserToDeleteRows = false;
            this.kryptonDataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.kryptonDataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.name,
            this.form,
            this.dose,
            this.pack,
            this.price,
            this.halfprice,
            this.thirdprice,
            this.rprice,
            this.bPrice,
            this.sPrice,
            this.rp,
            this.Id,
            this.SubstId,
            this.ContentId,
            this.LZ});
            this.kryptonDataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.kryptonDataGridView1.Location = new System.Drawing.Point(0, 0);
            this.kryptonDataGridView1.MultiSelect = false;
            this.kryptonDataGridView1.Name = "kryptonDataGridView1";
            this.kryptonDataGridView1.ReadOnly = true;
            this.kryptonDataGridView1.RowHeadersVisible = false;
            this.kryptonDataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.kryptonDataGridView1.Size = new System.Drawing.Size(688, 261);
            this.kryptonDataGridView1.TabIndex = 0;
            this.kryptonDataGridView1.SelectionChanged += new System.EventHandler(this.kryptonDataGridView1_SelectionChanged);
            // 
            // name
            // 
            this.name.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.name.HeaderText = "Nazwa";
            this.name.MinimumWidth = 120;
            this.name.Name = "name";
            this.name.ReadOnly = true;
            // 
            // form
            // 
            this.form.HeaderText = "Postać";
            this.form.Name = "form";
            this.form.ReadOnly = true;
            // 
            // dose
            // 
            this.dose.HeaderText = "Dawka";
            this.dose.Name = "dose";
            this.dose.ReadOnly = true;
            this.dose.Width = 65;
            // 
            // pack
            // 
            this.pack.HeaderText = "Opakowanie";
            this.pack.Name = "pack";
            this.pack.ReadOnly = true;
            this.pack.Width = 75;
            // 
            // price
            // 
            this.price.HeaderText = "Cena";
            this.price.Name = "price";
            this.price.ReadOnly = true;
            this.price.Width = 45;
            // 
            // halfprice
            // 
            this.halfprice.HeaderText = "50%";
            this.halfprice.Name = "halfprice";
            this.halfprice.ReadOnly = true;
            this.halfprice.Width = 45;
            // 
            // thirdprice
            // 
            this.thirdprice.HeaderText = "30%";
            this.thirdprice.Name = "thirdprice";
            this.thirdprice.ReadOnly = true;
            this.thirdprice.Width = 45;
            // 
            // rprice
            // 
            this.rprice.HeaderText = "R";
            this.rprice.Name = "rprice";
            this.rprice.ReadOnly = true;
            this.rprice.Width = 45;
            // 
            // bPrice
            // 
            this.bPrice.HeaderText = "B";
            this.bPrice.Name = "bPrice";
            this.bPrice.ReadOnly = true;
            this.bPrice.Width = 45;
            // 
            // sPrice
            // 
            this.sPrice.HeaderText = "S";
            this.sPrice.Name = "sPrice";
            this.sPrice.ReadOnly = true;
            this.sPrice.Width = 45;
            // 
            // rp
            // 
            this.rp.HeaderText = "Rp";
            this.rp.Name = "rp";
            this.rp.ReadOnly = true;
            this.rp.Width = 32;
            // 
            // Id
            // 
            this.Id.HeaderText = "Id";
            this.Id.Name = "Id";
            this.Id.ReadOnly = true;
            this.Id.Visible = false;
            // 
            // SubstId
            // 
            this.SubstId.HeaderText = "SubstId";
            this.SubstId.Name = "SubstId";
            this.SubstId.ReadOnly = true;
            this.SubstId.Visible = false;
            // 
            // ContentId
            // 
            this.ContentId.HeaderText = "ContentId";
            this.ContentId.Name = "ContentId";
            this.ContentId.ReadOnly = true;
            this.ContentId.Visible = false;
            // 
            // LZ
            // 
            this.LZ.HeaderText = "LZ";
            this.LZ.Name = "LZ";
            this.LZ.ReadOnly = true;
            this.LZ.Visible = false;
            // 
            // kryptonPage2
            // 
            this.kryptonPage2.Controls.Add(this.webBrowser2);
            this.kryptonPage2.Name = "kryptonPage2";
            this.kryptonPage2.Size = new System.Drawing.Size(688, 261);
            this.kryptonPage2.Text = "Lista";
            // 
            // webBrowser2
            // 
            this.webBrowser2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser2.Location = new System.Drawing.Point(0, 0);
            this.webBrowser2.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser2.Name = "webBrowser2";
            this.webBrowser2.Size = new System.Drawing.Size(688, 261);
            this.webBrowser2.TabIndex = 0;
            this.webBrowser2.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webBrowser2_Navigating);
            // 
            // kryptonPage3
            // 
            this.kryptonPage3.Controls.Add(this.panel3);
            this.kryptonPage3.Name = "kryptonPage3";
            this.kryptonPage3.Size = new System.Drawing.Size(688, 261);
            this.kryptonPage3.Text = "renneMex";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.kryptonLinkLabel2);
            this.panel3.Controls.Add(this.kryptonLinkLabel1);
            this.panel3.Controls.Add(this.kryptonLabel4);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(688, 261);
            this.panel3.TabIndex = 0;
            // 
            // kryptonLabel4
            // 
            this.kryptonLabel4.Location = new System.Drawing.Point(20, 20);
            this.kryptonLabel4.Name = "kryptonLabel4";
            this.kryptonLabel4.Size = new System.Drawing.Size(250, 16);
            this.kryptonLabel4.TabIndex = 0;
            this.kryptonLabel4.Text = "Więcej o lekach znajdziesz w programie renneMex.";
            // 
            // kryptonLinkLabel1
            // 
            this.kryptonLinkLabel1.AutoSize = true;
            this.kryptonLinkLabel1.Location = new System.Drawing.Point(20, 50);
            this.kryptonLinkLabel1.Name = "kryptonLinkLabel1";
            this.kryptonLinkLabel1.Size = new System.Drawing.Size(160, 13);
            this.kryptonLinkLabel1.TabIndex = 1;
            this.kryptonLinkLabel1.TabStop = true;
            this.kryptonLinkLabel1.Text = "pobierz pełną wersję renneMex";
            this.kryptonLinkLabel1.LinkClicked += new System.EventHandler(this.kryptonLinkLabel1_LinkClicked);
            // 
            // kryptonLinkLabel2
            // 
            this.kryptonLinkLabel2.AutoSize = true;
            this.kryptonLinkLabel2.Location = new System.Drawing.Point(20, 75);
            this.kryptonLinkLabel2.Name = "kryptonLinkLabel2";
            this.kryptonLinkLabel2.Size = new System.Drawing.Size(130, 13);
            this.kryptonLinkLabel2.TabIndex = 2;
            this.kryptonLinkLabel2.TabStop = true;
            this.kryptonLinkLabel2.Text = "rennemex.maker.example";
            this.kryptonLinkLabel2.LinkClicked += new System.EventHandler(this.kryptonLinkLabel2_LinkClicked);
            // 
            // descInfoLabel
            // 
            this.descInfoLabel.AutoSize = false;
            this.descInfoLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.descInfoLabel.Location = new System.Drawing.Point(0, 0);
            this.descInfoLabel.Name = "descInfoLabel";
            this.descInfoLabel.Size = new System.Drawing.Size(696, 22);
            this.descInfoLabel.TabIndex = 0;
            this.descInfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 22);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(696, 185);
            this.webBrowser1.TabIndex = 1;
            this.webBrowser1.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(MainForm.webBrowser1_Navigating);
            // 
            // kryptonPanel4
            // 
            this.kryptonPanel4.Controls.Add(this.bannerPB);
            this.kryptonPanel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.kryptonPanel4.Location = new System.Drawing.Point(0, 207);
            this.kryptonPanel4.Name = "kryptonPanel4";
            this.kryptonPanel4.Size = new System.Drawing.Size(696, 80);
            this.kryptonPanel4.TabIndex = 2;
            this.kryptonPanel4.Visible = false;
            // 
            // bannerPB
            // 
            this.bannerPB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bannerPB.Location = new System.Drawing.Point(0, 0);
            this.bannerPB.Name = "bannerPB";
            this.bannerPB.Size = new System.Drawing.Size(696, 80);
            this.bannerPB.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.bannerPB.TabIndex = 0;
            this.bannerPB.TabStop = false;
            // 
            // filterPanel
            // 
            this.filterPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.filterPanel.Controls.Add(this.kryptonButton1);
            this.filterPanel.Controls.Add(this.kryptonButton2);
            this.filterPanel.Controls.Add(this.cbType);
            this.filterPanel.Controls.Add(this.kryptonLabel3);
            this.filterPanel.Controls.Add(this.cbPack);
            this.filterPanel.Controls.Add(this.kryptonLabel2);
            this.filterPanel.Controls.Add(this.cbDose);
            this.filterPanel.Controls.Add(this.kryptonLabel1);
            this.filterPanel.Location = new System.Drawing.Point(306, 46);
            this.filterPanel.Name = "filterPanel";
            this.filterPanel.Size = new System.Drawing.Size(310, 140);
            this.filterPanel.TabIndex = 1;
            this.filterPanel.Visible = false;
            // 
            // kryptonLabel1
            // 
            this.kryptonLabel1.Location = new System.Drawing.Point(10, 13);
            this.kryptonLabel1.Name = "kryptonLabel1";
            this.kryptonLabel1.Size = new System.Drawing.Size(40, 13);
            this.kryptonLabel1.TabIndex = 0;
            this.kryptonLabel1.Text = "Dawka";
            // 
            // cbDose
            // 
            this.cbDose.FormattingEnabled = true;
            this.cbDose.Location = new System.Drawing.Point(90, 10);
            this.cbDose.Name = "cbDose";
            this.cbDose.Size = new System.Drawing.Size(205, 21);
            this.cbDose.TabIndex = 1;
            this.cbDose.SelectedIndexChanged += new System.EventHandler(this.cbDose_SelectedIndexChanged);
            // 
            // kryptonLabel2
            // 
            this.kryptonLabel2.Location = new System.Drawing.Point(10, 43);
            this.kryptonLabel2.Name = "kryptonLabel2";
            this.kryptonLabel2.Size = new System.Drawing.Size(64, 13);
            this.kryptonLabel2.TabIndex = 2;
            this.kryptonLabel2.Text = "Opakowanie";
            // 
            // cbPack
            // 
            this.cbPack.FormattingEnabled = true;
            this.cbPack.Location = new System.Drawing.Point(90, 40);
            this.cbPack.Name = "cbPack";
            this.cbPack.Size = new System.Drawing.Size(205, 21);
            this.cbPack.TabIndex = 3;
            this.cbPack.SelectedIndexChanged += new System.EventHandler(this.cbPack_SelectedIndexChanged);
            // 
            // kryptonLabel3
            // 
            this.kryptonLabel3.Location = new System.Drawing.Point(10, 73);
            this.kryptonLabel3.Name = "kryptonLabel3";
            this.kryptonLabel3.Size = new System.Drawing.Size(40, 13);
            this.kryptonLabel3.TabIndex = 4;
            this.kryptonLabel3.Text = "Postać";
            // 
            // cbType
            // 
            this.cbType.FormattingEnabled = true;
            this.cbType.Location = new System.Drawing.Point(90, 70);
            this.cbType.Name = "cbType";
            this.cbType.Size = new System.Drawing.Size(205, 21);
            this.cbType.TabIndex = 5;
            this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
            // 
            // kryptonButton2
            // 
            this.kryptonButton2.Location = new System.Drawing.Point(90, 103);
            this.kryptonButton2.Name = "kryptonButton2";
            this.kryptonButton2.Size = new System.Drawing.Size(110, 25);
            this.kryptonButton2.TabIndex = 6;
            this.kryptonButton2.Text = "Wyczyść filtry";
            this.kryptonButton2.Click += new System.EventHandler(this.kryptonButton2_Click);
            // 
            // kryptonButton1
            // 
            this.kryptonButton1.Location = new System.Drawing.Point(205, 103);
            this.kryptonButton1.Name = "kryptonButton1";
            this.kryptonButton1.Size = new System.Drawing.Size(90, 25);
            this.kryptonButton1.TabIndex = 7;
            this.kryptonButton1.Text = "Zamknij";
            this.kryptonButton1.Click += new System.EventHandler(this.kryptonButton1_Click);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Location = new System.Drawing.Point(300, 0);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(4, 4);
            this.pictureBox3.TabIndex = 2;
            this.pictureBox3.TabStop = false;
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // silentUpdateWorker
            // 
            this.silentUpdateWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.silentUpdateWorker_DoWork);
            this.silentUpdateWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.silentUpdateWorker_RunWorkerCompleted);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(1000, 680);
            this.Controls.Add(this.filterPanel);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.kryptonSplitContainer1);
            this.Name = "MainForm";
            this.Text = "torteNia";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.kryptonSplitContainer1.Panel1.ResumeLayout(false);
            this.kryptonSplitContainer1.Panel2.ResumeLayout(false);
            this.kryptonSplitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.kryptonSplitContainer1)).EndInit();
            this.kryptonSplitContainer1.ResumeLayout(false);
            this.kryptonNavigator1.ResumeLayout(false);
            this.searchTab.ResumeLayout(false);
            this.uniTab.ResumeLayout(false);
            this.nhTab.ResumeLayout(false);
            this.nmTab.ResumeLayout(false);
            this.atcTab.ResumeLayout(false);
            this.gfTab.ResumeLayout(false);
            this.ffTab.ResumeLayout(false);
            this.kryptonPanel3.ResumeLayout(false);
            this.informationPanel.ResumeLayout(false);
            this.informationPanel.PerformLayout();
            this.kryptonSplitContainer2.Panel1.ResumeLayout(false);
            this.kryptonSplitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonSplitContainer2)).EndInit();
            this.kryptonSplitContainer2.ResumeLayout(false);
            this.kryptonNavigator2.ResumeLayout(false);
            this.kryptonPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonDataGridView1)).EndInit();
            this.kryptonPage2.ResumeLayout(false);
            this.kryptonPage3.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.kryptonPanel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bannerPB)).EndInit();
            this.filterPanel.ResumeLayout(false);
            this.filterPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
