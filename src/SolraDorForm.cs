/*
 * Edits a set of BIOS settings held in a WMIConfig, either against the live machine (connected
 * mode) or as an offline settings file tied to a model and mark chosen in the filter combos. On
 * load the form reads the property descriptions, rejects them unless their version equals the
 * assembly version, and, when connected, detects the model and reads the current values from WMI.
 * Selecting a tree category rebuilds the property panel from config. Each edit writes back into
 * config and re-evaluates the conditional visibility rules. The File menu loads, saves or exports
 * config, and Apply writes it back through WMIProvider. modificationMade drives the "*" in the
 * title and the save prompt on close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Management;

namespace SolraDor
{
    public partial class SolraDorForm : Form
    {
        /// <summary>
        /// Set in OnLoad, so TheForm returns null until the Load event has run.
        /// </summary>
        private static SolraDorForm theForm;
        /// <summary>
        /// Null until a file is opened or saved; Save then falls through to Save As, and closing in
        /// connected mode skips the save prompt.
        /// </summary>
        private string filePath = null;
        private string fileName;

        /// <summary>
        /// Created in the constructor, before OnLoad calls NewFile. It also holds the "%ModelMark%"
        /// key that WriteModelMarkConfig keeps in step with modelMark.
        /// </summary>
        private WMIConfig config = null;
        private bool modificationMade = false;
        /// <summary>
        /// While true, PropertyModifiedEvent and ModificationsMade ignore changes, so values pushed
        /// into controls during a panel rebuild are not counted as user edits.
        /// </summary>
        private bool noModDetect = false;
        private PropertiesFile properties = null;
        /// <summary>
        /// Null means no model filter: every property passes the SupportsModel checks and no
        /// "%ModelMark%" key is written.
        /// </summary>
        private ModelMark modelMark = null;
        /// <summary>
        /// Remembered so UpdatePropertyGui can rebuild the same category after any change.
        /// </summary>
        private string selectedCategory = null;
        /// <summary>
        /// Last evaluated visibility of each property that has a VisibleCondition. It is seeded
        /// true in OnLoad, updated by SelectCategory and PropertyModifiedEvent, and handed to the
        /// BIOS save and the VBS export.
        /// </summary>
        private Dictionary<Property, bool> conditionalVisibilityProps = new Dictionary<Property, bool>();
        private bool connected;

        public static Form TheForm
        {
            get
            {
                return theForm;
            }
        }

        /// <summary>
        /// Index 0 of each combo is the single item from the resources and means no filter.
        /// Connected mode hides the filters because the model is detected. Offline mode hides Apply
        /// because there is no machine to write to.
        /// </summary>
        public SolraDorForm( bool connected)
        {
            InitializeComponent();


            treeCategories.ExpandAll();
            cmbFilterModel.SelectedIndex = 0;
            cmbFilterMark.SelectedIndex = 0;


            this.connected = connected;
            config = new WMIConfig( connected );

            if (connected)
            {
                lblFilterModel.Visible = false;
                cmbFilterModel.Visible = false;
                cmbFilterMark.Visible = false;
                
            }
            else
                btnApplyBios.Visible = false;
        }

        /// <summary>
        /// NewFile(true) runs before the properties are loaded, so it only clears config and does
        /// not try a BIOS read.
        /// </summary>
        private void OnLoad()
        {
            
            theForm = this;

            NewFile( true );

            try
            {
                properties = Program.LoadProperties();
                Assembly app = Assembly.GetExecutingAssembly();
                // The properties must carry exactly the running assembly's version; otherwise the
                // form closes without going further.
                if (properties.AppVersion != app.GetName().Version)
                {
                    properties = null;
                    MessageBox.Show( this, Strings.PropertiesVersionError, Strings.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error );
                    LogFile.WriteLine( Strings.PropertiesVersionError );
                    Close();
                    return;
                }

                // find all conditionally visible props
                foreach (Property p in properties.Properties.Values)
                {
                    // Seeded as visible; the real value is computed the first time a category
                    // containing the property is shown.
                    if (p.VisibleCondition != null)
                        conditionalVisibilityProps[p] = true;
                }

                
                if (connected)
                {
                    // The machine's model number must map to a known ModelMark, or the form
                    // closes.
                    string mdlNum = WMIProvider.GetModelNum();
                    modelMark = properties.GetModelMarkForModel( mdlNum );
                    if (modelMark == null)
                    {
                        MessageBox.Show( this, string.Format( Strings.CannotFindModel, mdlNum ), Strings.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error );
                        Close();
                        return;
                    }
                    WriteModelMarkConfig();
                    LogFile.WriteLine( "Detected Model number and mark: " + modelMark );     
                    
                    // LoadFromBIOS also flags the document as modified, but FormClosing does not
                    // prompt in connected mode while no file path is set.
                    LoadFromBIOS();
                }
                else
                {
                    // Models are appended after the resource item, which stays at index 0 as the
                    // no-filter choice.
                    foreach (Model m in properties.Models)
                        cmbFilterModel.Items.Add( m );
                }
            }
            catch (FileNotFoundException ex)
            {
                properties = null;
                MessageBox.Show( this, Strings.PropertiesNotFound, Strings.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error );
                LogFile.WriteLine( ex.ToString() );
                Close();
            }
        }

        /// <summary>
        /// Setting SelectedIndex below can raise the mark handler while modelMark still holds the
        /// previous model. The assignment after it replaces whatever that handler produced.
        /// </summary>
        private void cmbFilterModel_SelectedIndexChanged( object sender, EventArgs e )
        {
            cmbFilterMark.Items.Clear();
            cmbFilterMark.Items.Add( "None" );
            cmbFilterMark.SelectedIndex = 0;

            if (cmbFilterModel.SelectedItem is Model)
            {
                Model model = (Model) cmbFilterModel.SelectedItem;
                foreach (Mark m in model.Marks)
                    cmbFilterMark.Items.Add( m );

                // Model chosen with no mark yet; the mark combo may refine it.
                modelMark = new ModelMark( model, null );
            }
            else
                modelMark = null;

            WriteModelMarkConfig();
            UpdatePropertyGui();
        }

        /// <summary>
        /// Mark items only exist after a model has been chosen, so modelMark is non-null when a
        /// Mark is selected. Choosing "None" keeps the model and drops the mark.
        /// </summary>
        private void cmbFilterMark_SelectedIndexChanged( object sender, EventArgs e )
        {
            if (cmbFilterMark.SelectedItem is Mark)
            {
                Mark mark = (Mark) cmbFilterMark.SelectedItem;
                modelMark = new ModelMark( modelMark.Model, mark );
            }
            else if (modelMark != null && modelMark.Model != null)
                modelMark = new ModelMark( modelMark.Model, null );

            WriteModelMarkConfig();
            UpdatePropertyGui();
        }

        /// <summary>
        /// For example "&lt;AppTitle&gt; - Untitled*" when there are unsaved edits.
        /// </summary>
        private void UpdateFormName()
        {
            this.Text = Strings.AppTitle + " - " + fileName;
            if (modificationMade)
                this.Text += "*";
        }

        private void ModificationsMade()
        {
            if (!noModDetect)
            {
                modificationMade = true;
                UpdateFormName();
            }
        }

        /// <summary>
        /// Stores the model display name, plus "." and the mark number formatted with the invariant
        /// culture, so mark 2 gives "&lt;DisplayName&gt;.2". The key is removed when there is no
        /// filter.
        /// </summary>
        private void WriteModelMarkConfig()
        {
            if (config == null)
                return;

            if (modelMark != null)
            {
                config["%ModelMark%"] = modelMark.Model.DisplayName;
                if (modelMark.Mark != null)
                    config["%ModelMark%"] += "." + modelMark.Mark.Num.ToString(CultureInfo.InvariantCulture);
            }
            else
                config.Remove( "%ModelMark%" );
        }

        private void UpdateModelMarkGui()
        {
            if (modelMark == null)
            {
                cmbFilterModel.SelectedIndex = 0;
                cmbFilterMark.SelectedIndex = 0;
                return;
            }

            // Kept in a local because setting cmbFilterModel.SelectedItem runs its handler, which
            // replaces modelMark with a mark-less ModelMark. mm still holds the mark read from the
            // file, which is then selected second, after the model handler has rebuilt the mark
            // list.
            ModelMark mm = modelMark;
            cmbFilterModel.SelectedItem = mm.Model;
            if (mm.Mark != null)
                cmbFilterMark.SelectedItem = mm.Mark;
        }

        /// <summary>
        /// Does nothing until a category has been selected in the tree.
        /// </summary>
        private void UpdatePropertyGui()
        {
            if (selectedCategory != null)
                SelectCategory( selectedCategory );
        }

        private void NewFile( bool initializing )
        {
            fileName = Strings.Untitled;
            filePath = null;
            UpdateFormName();

            config.ClearAll();
            WriteModelMarkConfig();

            // Outside initialization, a connected New re-reads the BIOS instead of leaving config
            // empty.
            if (connected && !initializing)
                LoadFromBIOS();
            else
                UpdatePropertyGui();
        }

        private void OpenFile( string filePath )
        {
            if (connected)
            {
                // The file is first read into a separate config so that its model and mark can be
                // compared with the detected ones before anything is changed.
                WMIConfig wmiconfig = new WMIConfig( true );
                wmiconfig.Load( filePath );

                ModelMark fileModelMark = Util.ReadModelMarkConfig( wmiconfig, properties );
                // A file without a model/mark key is accepted without asking. Model and Mark are
                // compared as references.
                if (fileModelMark != null && (modelMark.Model != fileModelMark.Model || modelMark.Mark != fileModelMark.Mark))
                {
                    DialogResult yesno = MessageBox.Show( this, String.Format( Strings.IncompatibleSettingsFile, modelMark, fileModelMark ),
                                                          Strings.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning );
                    if (yesno == DialogResult.No)
                        return;
                }
            }

            this.filePath = filePath;
            fileName = Path.GetFileName( filePath );
            // Connected mode does not call ClearAll before Load.
            if( !connected )
                config.ClearAll();
            config.Load( filePath );

            // Offline, the file decides the model filter and the combos follow it. Connected, the
            // detected model/mark is written back over the file's key.
            if( !connected )
            {
                modelMark = Util.ReadModelMarkConfig( config, properties );
                UpdateModelMarkGui();
            }
            else
                WriteModelMarkConfig();

            UpdatePropertyGui();
            // Cleared after the GUI rebuild, so a freshly opened file is not shown as modified.
            modificationMade = false;
            UpdateFormName();
        }

        private void SaveFile( string filePath )
        {
            // A null path keeps the current one, which is what Save relies on when a file is
            // already open.
            if (filePath != null)
            {
                this.filePath = filePath;
                fileName = Path.GetFileName( filePath );
            }

            config.Save( this.filePath );
            modificationMade = false;
            UpdateFormName();
        }

        private void FilterUnknownProperties()
        {
            // Keys are collected first and removed afterwards because removing from config during
            // the foreach could invalidate the enumeration.
            List<string> unknownProps = new List<string>();
            foreach (KeyValuePair<string, string> kvp in config)
            {
                // Drops keys with no property description and, when a model filter is set, keys
                // the model does not support.
                if (!properties.Properties.ContainsKey( kvp.Key ))
                    unknownProps.Add( kvp.Key );
                else if( modelMark != null )
                {
                    Property prop = properties.Properties[kvp.Key];
                    if( !prop.SupportsModel( modelMark ) )
                        unknownProps.Add( kvp.Key );
                }
            }

            foreach (string prop in unknownProps)
                config.Remove( prop );
        }

        private void LoadFromBIOS()
        {
            if (properties == null)
                return;

            config.ClearAll();
            WMIProvider.LoadConfig( config );
            FilterUnknownProperties();
            // FilterUnknownProperties may drop "%ModelMark%", so it is written again after
            // filtering.
            WriteModelMarkConfig();

            UpdatePropertyGui();
            ModificationsMade();
        }

        private void SaveToBIOS()
        {
            DialogResult yesno = MessageBox.Show( this, Strings.ApplyBiosConfig, Strings.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question );
            if (yesno != DialogResult.Yes)
                return;

            bool fullsuccess = WMIProvider.SaveConfig( config, properties, conditionalVisibilityProps, connected );
            if (fullsuccess)
            {
                MessageBox.Show( this, string.Format( Strings.BiosConfigApplied, Environment.MachineName ), Strings.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
                // After a full success the values are re-read, so the panel shows what the BIOS
                // now holds. After a partial success the edited values stay as they are.
                LoadFromBIOS();
            }
            else
                MessageBox.Show( this, string.Format( Strings.BiosConfigAppliedWarning, Environment.MachineName ), Strings.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning );
        }

        private void SelectCategory( string name )
        {
            if (properties == null)
                return;

            // Must be reset on every exit, including the unknown-category return below.
            noModDetect = true;

            Category category = properties.GetCategory( name );
            if (category == null)
            {
                noModDetect = false;
                return;
            }

            pnlProps.SuspendLayout();
            selectedCategory = name;
            pnlProps.Controls.Clear();
            pnlProps.RowCount = 18;
            pnlProps.ColumnCount = 10;

            EventHandler action = new EventHandler( PropertyModifiedEvent );

            // y is the row and x the first column of the current group. After 17 properties y
            // wraps to 0 and x moves by 2, so the 18th shown property lands at row 0, column 2.
            int x = 0, y = 0;
            foreach (Property p in category.Properties)
            {
                if (modelMark != null && !p.SupportsModel( modelMark ))
                    continue;
                // When connected, only settings the BIOS actually reported are shown.
                if (connected && !config.ContainsKey( p.RealName))
                    continue;
                if (!p.Visible)
                    continue;
                if (!connected && p.InvisibleIfConfigOnly)
                    continue;

                // conditionally visible?
                if (p.VisibleCondition != null)
                {
                    // Evaluated against the current config and stored, so later edits can detect a
                    // change.
                    bool visible = p.VisibleCondition.Evaluate( config );
                    conditionalVisibilityProps[p] = visible;
                    if (!visible)
                        continue;
                }

                Control c = PropertyToGui.MakePropertyControl( p, pnlProps, y, x, action, !connected );
                PropertyToGui.LoadControlValue( c, config );
                

                y++;
                if (y != 0 && y % 17 == 0)
                {
                    y = 0;
                    x += 2;
                }
            }

            pnlProps.ResumeLayout();
            noModDetect = false;
        }

        private void PropertyModifiedEvent( object sender, EventArgs e )
        {
            if (noModDetect)
                return;
            ModificationsMade();

            Control c = (Control) sender;
            PropertyToGui.SaveControlValue( c, config );

            // reevaluate all conditionally visible properties
            bool visChange = false;
            // Changes are gathered separately because assigning into conditionalVisibilityProps
            // while enumerating its Keys would invalidate the enumerator.
            Dictionary<Property, bool> visChanges = new Dictionary<Property, bool>();
            foreach (Property p in conditionalVisibilityProps.Keys)
            {
                bool visible = conditionalVisibilityProps[p];
                bool newVisible = p.VisibleCondition.Evaluate( config );
                if (visible != newVisible)
                {
                    visChanges[p] = newVisible;
                    visChange = true;
                }
            }
            foreach (Property p in visChanges.Keys)
                conditionalVisibilityProps[p] = visChanges[p];

            // A visibility change rebuilds the whole panel, which reloads every control, so the
            // refresh loop below is not needed.
            if (visChange)
            {
                UpdatePropertyGui();
                return;
            }

            // Otherwise the other tagged controls are reloaded from config so that they reflect
            // the value just saved.
            foreach (Control control in pnlProps.Controls)
            {
                // dont update the modified control, and don't update any controls without a tag
                if( control == sender || control.Tag == null )
                    continue;
                PropertyToGui.LoadControlValue( control, config );
            }
        }

        /// <summary>
        /// FileOk fires only when the user confirms the dialog.
        /// </summary>
        private void dlgOpenFile_FileOk( object sender, CancelEventArgs e )
        {
            OpenFile( dlgOpenFile.FileName );
        }

        private void itemSaveBIOS_Click( object sender, EventArgs e )
        {
            SaveToBIOS();
        }
        
        private void frmSolraDor_FormClosed( object sender, FormClosedEventArgs e )
        {
            // The WMI connection is closed only when this form was started in connected mode.
            if (WMIProvider.IsConnected() && connected)
                WMIProvider.Disconnect();
            LogFile.Close();
            Application.ExitThread();
        }

        private void frmSolraDor_Load( object sender, EventArgs e )
        {
            OnLoad();
        }

        private void aboutToolStripMenuItem_Click( object sender, EventArgs e )
        {
            (new AboutDialog()).Visible = true;
        }

        private void treeCategories_AfterSelect( object sender, TreeViewEventArgs e )
        {
            // The node text is used as the category name passed to GetCategory.
            SelectCategory( treeCategories.SelectedNode.Text );
        }

        private void newToolStripMenuItem_Click( object sender, EventArgs e )
        {
            NewFile( false );
        }

        private void exportToVBSToolStripMenuItem_Click( object sender, EventArgs e )
        {
            dlgSaveScript.ShowDialog();
        }

        private void saveAsToolStripMenuItem_Click( object sender, EventArgs e )
        {
            dlgSaveFile.ShowDialog();
        }

        private void saveToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // With no path yet, the Save As dialog is shown; its FileOk performs the save.
            if (filePath == null)
                saveAsToolStripMenuItem_Click( sender, e );
            else
                SaveFile( filePath );
        }

        private void openToolStripMenuItem_Click( object sender, EventArgs e )
        {
            dlgOpenFile.ShowDialog();
        }

        private void dlgSaveFile_FileOk( object sender, CancelEventArgs e )
        {
            SaveFile( dlgSaveFile.FileName );
        }

        private void dlgSaveScript_FileOk( object sender, CancelEventArgs e )
        {
            // The script is built from the same visibility map that SaveToBIOS uses.
            StringBuilder vbs = ConfigToVbs.ConvertConfigToVBS( properties, config, conditionalVisibilityProps, connected );
            TextWriter w = new StreamWriter( dlgSaveScript.FileName );

            w.WriteLine( vbs );
            w.Close();
        }

        private void exitToolStripMenuItem_Click( object sender, EventArgs e )
        {
            this.Close();
        }

        private void btnApplyBios_Click( object sender, EventArgs e )
        {
            SaveToBIOS();
        }

        private void SolraDorForm_FormClosing( object sender, FormClosingEventArgs e )
        {
            if (modificationMade && properties != null)
            {
                // In connected mode with no file, closing gives no prompt, since the edits are
                // meant for the BIOS and not for a file.
                if (connected && filePath == null)
                    return;

                DialogResult yesnocancel = MessageBox.Show( this, String.Format( Strings.SaveChangesOnClose, fileName ),
                                                            Strings.AppTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning );
                if (yesnocancel == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                if (yesnocancel == DialogResult.Yes)
                {
                    saveToolStripMenuItem_Click( sender, e );
                    // A cancelled Save As leaves the changes unsaved, so the window stays open.
                    e.Cancel = modificationMade;
                }
            }
        }

        private void pnlProps_Paint( object sender, PaintEventArgs e )
        {

        }
    }
}
