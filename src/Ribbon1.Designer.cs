namespace eEditor
{
    using Microsoft.Office.Tools.Ribbon;
    using Word = Microsoft.Office.Interop.Word;

    partial class Ribbon1
    {
        internal RibbonTab tab1;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tab1 = this.Factory.CreateRibbonTab();
            this.groupimport = this.Factory.CreateRibbonGroup();
            this.btnImport = this.Factory.CreateRibbonButton();
            this.btnReading = this.Factory.CreateRibbonButton();
            this.btnPublish = this.Factory.CreateRibbonButton();
            this.groupPublish = this.Factory.CreateRibbonGroup();
            this.btnSetcover = this.Factory.CreateRibbonButton();
            this.btnAut = this.Factory.CreateRibbonButton();
            this.btnNcx = this.Factory.CreateRibbonButton();
            this.btnBuildepub = this.Factory.CreateRibbonButton();
            this.btnBuildmobi = this.Factory.CreateRibbonButton();
            this.btnSaveAsPDF = this.Factory.CreateRibbonButton();
            this.btnSetting = this.Factory.CreateRibbonButton();
            this.btnBrowseout = this.Factory.CreateRibbonButton();
            this.groupOthers = this.Factory.CreateRibbonGroup();
            this.btnAbout = this.Factory.CreateRibbonButton();
            this.btnRegister = this.Factory.CreateRibbonButton();
            this.groupProcessing = this.Factory.CreateRibbonGroup();
            this.btnProcessing = this.Factory.CreateRibbonButton();
            this.processing_timer = new System.Windows.Forms.Timer(this.components);
            this.import_opendialog = new System.Windows.Forms.OpenFileDialog();
            this.tab1.Groups.Add(this.groupimport);
            this.tab1.Groups.Add(this.groupPublish);
            this.tab1.Groups.Add(this.groupOthers);
            this.tab1.Groups.Add(this.groupProcessing);
            // 
            // groupimport
            // 
            this.groupimport.Items.Add(this.btnImport);
            this.groupimport.Items.Add(this.btnReading);
            this.groupimport.Items.Add(this.btnPublish);
            // 
            // groupPublish
            // 
            this.groupPublish.Items.Add(this.btnSetcover);
            this.groupPublish.Items.Add(this.btnAut);
            this.groupPublish.Items.Add(this.btnNcx);
            this.groupPublish.Items.Add(this.btnBuildepub);
            this.groupPublish.Items.Add(this.btnBuildmobi);
            this.groupPublish.Items.Add(this.btnSaveAsPDF);
            this.groupPublish.Items.Add(this.btnSetting);
            this.groupPublish.Items.Add(this.btnBrowseout);
            // 
            // groupOthers
            // 
            this.groupOthers.Items.Add(this.btnAbout);
            this.groupOthers.Items.Add(this.btnRegister);
            // 
            // groupProcessing
            // 
            this.groupProcessing.Items.Add(this.btnProcessing);
            this.groupProcessing.Visible = false;
            this.btnImport.Click += new RibbonControlEventHandler(this.btnImport_Click);
            this.btnReading.Click += new RibbonControlEventHandler(this.btnReading_Click);
            this.btnPublish.Click += new RibbonControlEventHandler(this.btnPublish_Click);
            this.btnSetcover.Click += new RibbonControlEventHandler(this.btnSetcover_Click);
            this.btnAut.Click += new RibbonControlEventHandler(this.btnAut_Click);
            this.btnNcx.Click += new RibbonControlEventHandler(this.btnNcx_Click);
            this.btnBuildepub.Click += new RibbonControlEventHandler(this.btnBuildepub_Click);
            this.btnBuildmobi.Click += new RibbonControlEventHandler(this.btnBuildmobi_Click);
            this.btnSaveAsPDF.Click += new RibbonControlEventHandler(this.btnSaveAsPDF_Click);
            this.btnSetting.Click += new RibbonControlEventHandler(this.btnSetting_Click);
            this.btnBrowseout.Click += new RibbonControlEventHandler(this.btnBrowseout_Click);
            this.btnAbout.Click += new RibbonControlEventHandler(this.btnAbout_Click);
            this.btnRegister.Click += new RibbonControlEventHandler(this.btnRegister_Click);
            this.btnProcessing.Click += new RibbonControlEventHandler(this.btnProcessing_Click);
            // 
            // processing_timer
            // 
            this.processing_timer.Interval = 500;
            this.processing_timer.Tick += new System.EventHandler(this.processing_timer_Tick);
            // 
            // import_opendialog
            // 
            this.import_opendialog.Multiselect = true;
            this.import_opendialog.Filter = "Documents (*.epub;*.txt;*.htm;*.html;*.doc;*.docx;*.rtf)|*.epub;*.txt;*.htm;*.html;*.doc;*.docx;*.rtf";
            // 
            // Ribbon1
            // 
            this.Name = "Ribbon1";
            this.RibbonType = "Microsoft.Word.Document";
            this.Tabs.Add(this.tab1);
            this.Load += new RibbonUIEventHandler(this.Ribbon1_Load);
        }

        private void Ribbon1_Load(object sender, RibbonUIEventArgs e)
        {
            ribbonShow();
            Globals.ThisAddIn.Application.DocumentOpen += new Word.ApplicationEvents4_DocumentOpenEventHandler(Application_DocumentOpen);
            Globals.ThisAddIn.Application.DocumentBeforeSave += new Word.ApplicationEvents4_DocumentBeforeSaveEventHandler(Application_DocumentBeforeSave);
            Globals.ThisAddIn.Application.DocumentBeforeClose += new Word.ApplicationEvents4_DocumentBeforeCloseEventHandler(Application_DocumentBeforeClose);
        }
    }
}
