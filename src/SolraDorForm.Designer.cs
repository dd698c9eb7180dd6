namespace SolraDor
{
    partial class SolraDorForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SolraDorForm));
            this.menu = new System.Windows.Forms.MenuStrip();
            this.menuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileNew = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileSave = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFileExportVbs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.treeCategories = new System.Windows.Forms.TreeView();
            this.treeIcons = new System.Windows.Forms.ImageList(this.components);
            this.splContent = new System.Windows.Forms.SplitContainer();
            this.pnlProps = new System.Windows.Forms.TableLayoutPanel();
            this.btnApplyBios = new System.Windows.Forms.Button();
            this.cmbFilterMark = new System.Windows.Forms.ComboBox();
            this.cmbFilterModel = new System.Windows.Forms.ComboBox();
            this.lblFilterModel = new System.Windows.Forms.Label();
            this.dlgOpenFile = new System.Windows.Forms.OpenFileDialog();
            this.dlgSaveFile = new System.Windows.Forms.SaveFileDialog();
            this.dlgSaveScript = new System.Windows.Forms.SaveFileDialog();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.menu.SuspendLayout();
            this.splContent.Panel1.SuspendLayout();
            this.splContent.Panel2.SuspendLayout();
            this.splContent.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menu
            // 
            resources.ApplyResources(this.menu, "menu");
            this.menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFile,
            this.menuHelp});
            this.menu.Name = "menu";
            this.menu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // menuFile
            // 
            this.menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFileNew,
            this.menuFileOpen,
            this.menuFileSave,
            this.menuFileSaveAs,
            this.toolStripSeparator1,
            this.menuFileExportVbs,
            this.toolStripSeparator2,
            this.menuFileExit});
            this.menuFile.Name = "menuFile";
            resources.ApplyResources(this.menuFile, "menuFile");
            // 
            // menuFileNew
            // 
            this.menuFileNew.Name = "menuFileNew";
            resources.ApplyResources(this.menuFileNew, "menuFileNew");
            this.menuFileNew.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // menuFileOpen
            // 
            this.menuFileOpen.Name = "menuFileOpen";
            resources.ApplyResources(this.menuFileOpen, "menuFileOpen");
            this.menuFileOpen.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // menuFileSave
            // 
            this.menuFileSave.Name = "menuFileSave";
            resources.ApplyResources(this.menuFileSave, "menuFileSave");
            this.menuFileSave.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // menuFileSaveAs
            // 
            this.menuFileSaveAs.Name = "menuFileSaveAs";
            resources.ApplyResources(this.menuFileSaveAs, "menuFileSaveAs");
            this.menuFileSaveAs.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // menuFileExportVbs
            // 
            this.menuFileExportVbs.Name = "menuFileExportVbs";
            resources.ApplyResources(this.menuFileExportVbs, "menuFileExportVbs");
            this.menuFileExportVbs.Click += new System.EventHandler(this.exportToVBSToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // menuFileExit
            // 
            this.menuFileExit.Name = "menuFileExit";
            resources.ApplyResources(this.menuFileExit, "menuFileExit");
            this.menuFileExit.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // menuHelp
            // 
            this.menuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuHelpAbout});
            this.menuHelp.Name = "menuHelp";
            resources.ApplyResources(this.menuHelp, "menuHelp");
            // 
            // menuHelpAbout
            // 
            this.menuHelpAbout.Name = "menuHelpAbout";
            resources.ApplyResources(this.menuHelpAbout, "menuHelpAbout");
            this.menuHelpAbout.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // treeCategories
            // 
            resources.ApplyResources(this.treeCategories, "treeCategories");
            this.treeCategories.FullRowSelect = true;
            this.treeCategories.HotTracking = true;
            this.treeCategories.ImageList = this.treeIcons;
            this.treeCategories.ItemHeight = 32;
            this.treeCategories.Name = "treeCategories";
            this.treeCategories.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeCategories.Nodes")))});
            this.treeCategories.ShowPlusMinus = false;
            this.treeCategories.ShowRootLines = false;
            this.treeCategories.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeCategories_AfterSelect);
            // 
            // treeIcons
            // 
            this.treeIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeIcons.ImageStream")));
            this.treeIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.treeIcons.Images.SetKeyName(0, "Gear.ico");
            this.treeIcons.Images.SetKeyName(1, "Laptop.ico");
            this.treeIcons.Images.SetKeyName(2, "Network_Internet.ico");
            this.treeIcons.Images.SetKeyName(3, "ram.ico");
            this.treeIcons.Images.SetKeyName(4, "SecurityLock.ico");
            this.treeIcons.Images.SetKeyName(5, "Settings.ico");
            this.treeIcons.Images.SetKeyName(6, "UAC_shield.png");
            this.treeIcons.Images.SetKeyName(7, "Users.ico");
            this.treeIcons.Images.SetKeyName(8, "Tools.png");
            this.treeIcons.Images.SetKeyName(9, "smartmed.ico");
            this.treeIcons.Images.SetKeyName(10, "Class.png");
            this.treeIcons.Images.SetKeyName(11, "computer.ico");
            this.treeIcons.Images.SetKeyName(12, "Computer.png");
            this.treeIcons.Images.SetKeyName(13, "Gears.png");
            this.treeIcons.Images.SetKeyName(14, "Generic_Device.ico");
            this.treeIcons.Images.SetKeyName(15, "GraphBar.png");
            this.treeIcons.Images.SetKeyName(16, "keybd.ico");
            this.treeIcons.Images.SetKeyName(17, "Network_Internet.ico");
            this.treeIcons.Images.SetKeyName(18, "search4people.ico");
            this.treeIcons.Images.SetKeyName(19, "wireless.png");
            // 
            // splContent
            // 
            resources.ApplyResources(this.splContent, "splContent");
            this.splContent.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splContent.Name = "splContent";
            // 
            // splContent.Panel1
            // 
            this.splContent.Panel1.Controls.Add(this.treeCategories);
            // 
            // splContent.Panel2
            // 
            this.splContent.Panel2.Controls.Add(this.pnlProps);
            this.splContent.TabStop = false;
            // 
            // pnlProps
            // 
            resources.ApplyResources(this.pnlProps, "pnlProps");
            this.pnlProps.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.pnlProps.Name = "pnlProps";
            this.pnlProps.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlProps_Paint);
            // 
            // btnApplyBios
            // 
            resources.ApplyResources(this.btnApplyBios, "btnApplyBios");
            this.btnApplyBios.Name = "btnApplyBios";
            this.btnApplyBios.Click += new System.EventHandler(btnApplyBios_Click);
            // 
            // cmbFilterMark
            // 
            resources.ApplyResources(this.cmbFilterMark, "cmbFilterMark");
            this.cmbFilterMark.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFilterMark.Items.AddRange(new object[] {
            resources.GetString("cmbFilterMark.Items")});
            this.cmbFilterMark.Name = "cmbFilterMark";
            this.cmbFilterMark.SelectedIndexChanged += new System.EventHandler(this.cmbFilterMark_SelectedIndexChanged);
            // 
            // cmbFilterModel
            // 
            resources.ApplyResources(this.cmbFilterModel, "cmbFilterModel");
            this.cmbFilterModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFilterModel.Items.AddRange(new object[] {
            resources.GetString("cmbFilterModel.Items")});
            this.cmbFilterModel.Name = "cmbFilterModel";
            this.cmbFilterModel.SelectedIndexChanged += new System.EventHandler(this.cmbFilterModel_SelectedIndexChanged);
            // 
            // lblFilterModel
            // 
            resources.ApplyResources(this.lblFilterModel, "lblFilterModel");
            this.lblFilterModel.Name = "lblFilterModel";
            // 
            // dlgOpenFile
            // 
            this.dlgOpenFile.DefaultExt = "ini";
            resources.ApplyResources(this.dlgOpenFile, "dlgOpenFile");
            this.dlgOpenFile.FileOk += new System.ComponentModel.CancelEventHandler(this.dlgOpenFile_FileOk);
            // 
            // dlgSaveFile
            // 
            this.dlgSaveFile.DefaultExt = "ini";
            resources.ApplyResources(this.dlgSaveFile, "dlgSaveFile");
            this.dlgSaveFile.FileOk += new System.ComponentModel.CancelEventHandler(this.dlgSaveFile_FileOk);
            // 
            // dlgSaveScript
            // 
            this.dlgSaveScript.DefaultExt = "vbs";
            resources.ApplyResources(this.dlgSaveScript, "dlgSaveScript");
            this.dlgSaveScript.FileOk += new System.ComponentModel.CancelEventHandler(this.dlgSaveScript_FileOk);
            // 
            // flowLayoutPanel2
            // 
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.Controls.Add(this.lblFilterModel);
            this.flowLayoutPanel2.Controls.Add(this.cmbFilterModel);
            this.flowLayoutPanel2.Controls.Add(this.cmbFilterMark);
            this.flowLayoutPanel2.Controls.Add(this.btnApplyBios);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.splContent, 0, 1);
            this.tableLayoutPanel1.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // SolraDorForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.menu);
            this.MainMenuStrip = this.menu;
            this.Name = "SolraDorForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SolraDorForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmSolraDor_FormClosed);
            this.Load += new System.EventHandler(this.frmSolraDor_Load);
            this.menu.ResumeLayout(false);
            this.menu.PerformLayout();
            this.splContent.Panel1.ResumeLayout(false);
            this.splContent.Panel2.ResumeLayout(false);
            this.splContent.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.OpenFileDialog dlgOpenFile;
        private System.Windows.Forms.SaveFileDialog dlgSaveFile;
        private System.Windows.Forms.TreeView treeCategories;
        private System.Windows.Forms.SplitContainer splContent;
        private System.Windows.Forms.MenuStrip menu;
        private System.Windows.Forms.ToolStripMenuItem menuFile;
        private System.Windows.Forms.ToolStripMenuItem menuFileNew;
        private System.Windows.Forms.ToolStripMenuItem menuFileOpen;
        private System.Windows.Forms.ToolStripMenuItem menuFileSave;
        private System.Windows.Forms.ToolStripMenuItem menuFileSaveAs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuFileExportVbs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem menuFileExit;
        private System.Windows.Forms.ToolStripMenuItem menuHelp;
        private System.Windows.Forms.ToolStripMenuItem menuHelpAbout;
        private System.Windows.Forms.TableLayoutPanel pnlProps;
        private System.Windows.Forms.Button btnApplyBios;
        private System.Windows.Forms.SaveFileDialog dlgSaveScript;
        private System.Windows.Forms.ImageList treeIcons;
        private System.Windows.Forms.Label lblFilterModel;
        private System.Windows.Forms.ComboBox cmbFilterModel;
        private System.Windows.Forms.ComboBox cmbFilterMark;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
