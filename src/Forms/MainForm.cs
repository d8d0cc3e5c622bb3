/*
 * A tray-resident options window that hides itself until the tray menu's options item is chosen.
 * It edits two binding lists taken from the service provider in OnLoad: scanner profiles, which
 * are edited through a ScannerForm dialog on clones, and allowed origins, which are entered
 * through a URL box and a checkbox. Closing with the window's close button only hides the form.
 * The exit menu item sets a flag, hides the tray icon and ends the application. Every handler
 * reports exceptions through Program.MessageBox with the exception message.
 */
using Cydebex.Interop.Extensions;
using Cydebex.Interop.Models;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Cydebex.Interop.Forms
{
    public class MainForm : Form
    {
        #region Fields

        /// <summary>
        /// Resolves the two lists in OnLoad and a new ScannerForm for each add or edit.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// Each of these lists is also the DataSource of its grid, so Add and Remove here show up
        /// in the grid through the BindingList change notifications.
        /// </summary>
        private BindingList<TwainProfileModel> _scanners;
        private BindingList<AllowOriginModel> _allowOrigin;

        /// <summary>
        /// SetVisibleCore forces the form hidden while this is false. Only the options menu item
        /// sets it, and nothing shown here resets it.
        /// </summary>
        private bool _allowVisible;
        /// <summary>
        /// Lets OnFormClosing pass the close through instead of hiding. Only the exit menu item
        /// sets it.
        /// </summary>
        private bool _allowClose;

        private IContainer components;

        private TabControl OpcoesTabControl;
        private TabPage ScannerTabPage;
        private ToolStrip ScannerToolStrip;
        private ToolStripButton ScannerAddToolStripButton;
        private ToolStripButton ScannerDelToolStripButton;
        private DataGridView ScannerDataGridView;
        private ToolStripButton ScannerEditToolStripButton;
        private DataGridViewTextBoxColumn DescriptionTextBoxColumn;
        private DataGridViewTextBoxColumn DispositivoTextBoxColumn;
        private TabPage AllowOriginTabPage;
        private Panel AllowOriginPanel;
        private Label UrlLabel;
        private TextBox UrlTextBox;
        private ToolStrip AllowOriginToolStrip;
        private ToolStripButton AllowOriginAddToolStripButton;
        private ToolStripButton AllowOriginDelToolStripButton;
        private DataGridView AllowOriginDataGridView;
        private DataGridViewLinkColumn UrlLinkColumn;
        private DataGridViewCheckBoxColumn AllowedCheckBoxColumn;
        private CheckBox PermitidoCheckBox;
        private NotifyIcon NotifyIcon;
        private ContextMenuStrip NotifyIconContextMenuStrip;
        private ToolStripMenuItem OpcoesToolStripMenuItem;
        private ToolStripSeparator SeparadorToolStripSeparator;
        private ToolStripMenuItem SairToolStripMenuItem;

        #endregion
        #region Imports blocks

        /// <summary>
        /// Calls the shell32 function, which returns an icon handle for the file. lpiIcon receives
        /// an icon index that the wrapper below discards.
        /// </summary>
        [DllImport(@"shell32.dll", EntryPoint = "ExtractAssociatedIcon")]
        private static extern IntPtr ExtractAssociatedIcon(IntPtr hInst, StringBuilder lpIconPath, out ushort lpiIcon);

        #endregion
        #region Form blocks

        public MainForm(IServiceProvider serviceProvider)
        {
            InitializeComponent();

            // Enlarges the form font by 15 percent; for example, an 8.25 pt font becomes about
            // 9.49 pt.
            Font = new Font(Font.FontFamily, Font.Size * 1.15f);

            _serviceProvider = serviceProvider;

            var assembly = Assembly.GetExecutingAssembly();

            Text = @"Cydebex.Interop - " + assembly.GetName().Version;

            // One icon from the running executable serves as both the window icon and the tray
            // icon, and the dialogs copy it from Icon.
            NotifyIcon.Icon = Icon = ExtractAssociatedIcon(assembly.Location);
            // The tray context menu is not a child control of the form, so it gets the same 15
            // percent enlargement separately.
            NotifyIcon.ContextMenuStrip.Font = new Font(NotifyIcon.ContextMenuStrip.Font.FontFamily, NotifyIcon.ContextMenuStrip.Font.Size * 1.15f);
        }

        /// <summary>
        /// Wraps the path in a StringBuilder because the native signature takes a writable buffer.
        /// </summary>
        public static Icon ExtractAssociatedIcon(string fileName)
        {
            var iconPath = new StringBuilder(fileName);
            var handle = ExtractAssociatedIcon(IntPtr.Zero, iconPath, out _);

            return Icon.FromHandle(handle);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // With column generation off, only the designer columns appear, each bound by its
            // DataPropertyName.
            ScannerDataGridView.AutoGenerateColumns = false;
            ScannerDataGridView.DataSource = _scanners = _serviceProvider.GetService<BindingList<TwainProfileModel>>();

            AllowOriginDataGridView.AutoGenerateColumns = false;
            AllowOriginDataGridView.DataSource = _allowOrigin = _serviceProvider.GetService<BindingList<AllowOriginModel>>();
        }

        /// <summary>
        /// Any request to show the form while _allowVisible is false is turned into a hide. The
        /// handle is still created, so the form has a window handle without ever appearing.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            if (!_allowVisible)
            {
                value = false;
                if (!IsHandleCreated)
                {
                    CreateHandle();
                }
            }
            base.SetVisibleCore(value);
        }

        /// <summary>
        /// The close button only hides the window and cancels the close. Only the exit menu item
        /// sets _allowClose and lets the form really close, or Windows when it shuts down or logs off.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Hide passes false through SetVisibleCore, so it works whatever _allowVisible holds.
            // e.Cancel is set before the base call, so FormClosing subscribers see the
            // cancellation.
            if (!_allowClose && e.CloseReason != CloseReason.WindowsShutDown)
            {
                Hide();
                e.Cancel = true;
            }

            base.OnFormClosing(e);
        }

        /// <summary>
        /// The dialog is resolved fresh and disposed by the using block. Its title becomes the main
        /// title, a backslash, then its own title.
        /// </summary>
        private void ScannerAddToolStripButtonClick(object sender, EventArgs e)
        {
            try
            {
                using (var scannerForm = _serviceProvider.GetService<ScannerForm>())
                {
                    scannerForm.Text = Text + @" \ " + scannerForm.Text;
                    scannerForm.Icon = Icon;

                    if (scannerForm.ShowDialog(this) != DialogResult.OK) return;

                    // A clone with a new Guid is added, so the list item is not the instance held
                    // by the disposed dialog.
                    var newModel = scannerForm.Model.Clone();
                    newModel.Id = Guid.NewGuid();

                    _scanners.Add(newModel);
                }
            }
            catch (Exception ex)
            {
                Program.MessageBox(this, ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
            }
        }

        private void ScannerEditToolStripButtonClick(object sender, EventArgs e)
        {
            // CurrentRow is null when the grid has no rows, which makes the button do nothing.
            var model = (TwainProfileModel)ScannerDataGridView.CurrentRow?.DataBoundItem;
            if (model == null) return;

            try
            {
                using (var scannerForm = _serviceProvider.GetService<ScannerForm>())
                {
                    scannerForm.Text = Text + @" \ " + scannerForm.Text;
                    scannerForm.Icon = Icon;
                    // The dialog edits a clone, so Cancel or an exception leaves the bound item
                    // unchanged.
                    scannerForm.Model = model.Clone();

                    if (scannerForm.ShowDialog(this) != DialogResult.OK) return;

                    // On OK the values are copied onto the original instance, so it keeps its Id
                    // and its place in the list. A model property missing from this list is not
                    // saved by an edit.
                    model.DuplexEnabled = scannerForm.Model.DuplexEnabled;
                    model.FeederEnabled = scannerForm.Model.FeederEnabled;
                    model.Description = scannerForm.Model.Description;
                    model.DpiX = scannerForm.Model.DpiX;
                    model.DpiY = scannerForm.Model.DpiY;
                    model.ShowUi = scannerForm.Model.ShowUi;
                    model.Rescanning = scannerForm.Model.Rescanning;
                    model.Deskew = scannerForm.Model.Deskew;
                    model.Ocr = scannerForm.Model.Ocr;
                    model.SupportedSize = scannerForm.Model.SupportedSize;
                    model.PixelType = scannerForm.Model.PixelType;
                    model.ScannerId = scannerForm.Model.ScannerId;
                    model.ScannerProductName = scannerForm.Model.ScannerProductName;
                }
            }
            catch (Exception ex)
            {
                Program.MessageBox(this, ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
            }
        }

        private void ScannerDelToolStripButtonClick(object sender, EventArgs e)
        {
            var model = (TwainProfileModel)ScannerDataGridView.CurrentRow?.DataBoundItem;
            if (model == null) return;

            try
            {
                // Removal only happens after the user answers Yes.
                var result = Program.MessageBox(this, "Tem certeza que deseja excluir este perfil?", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Hand, true);
                if (result != DialogResult.Yes) return;

                _scanners.Remove(model);
            }
            catch (Exception ex)
            {
                Program.MessageBox(this, ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
            }
        }

        private void AllowOriginAddToolStripButtonClick(object sender, EventArgs e)
        {
            // An empty box is ignored.
            if (string.IsNullOrEmpty(UrlTextBox.Text)) return;

            try
            {
                // The Uri constructor throws for text it cannot parse as an absolute URI, for
                // example a bare host name without a scheme. The catch below reports this in an
                // error box.
                var model = new AllowOriginModel()
                {
                    Url = new Uri(UrlTextBox.Text),
                    Allowed = PermitidoCheckBox.Checked
                };

                _allowOrigin.Add(model);
            }
            catch (Exception ex)
            {
                Program.MessageBox(this, ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
            }
        }

        private void AllowOriginDelToolStripButtonClick(object sender, EventArgs e)
        {
            var allowOrigin = (AllowOriginModel)AllowOriginDataGridView.CurrentRow?.DataBoundItem;
            if (allowOrigin == null) return;

            try
            {
                var result = Program.MessageBox(this, "Tem certeza que deseja excluir esta origem?", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Hand, true);
                if (result != DialogResult.Yes) return;

                _allowOrigin.Remove(allowOrigin);
            }
            catch (Exception ex)
            {
                Program.MessageBox(this, ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
            }
        }

        private void OpcoesToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Once set, the flag stays true, so later Show calls display the form and closing
            // still only hides it.
            _allowVisible = true;
            Show();
        }

        private void SairToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Set before Application.Exit so that OnFormClosing lets the resulting close go
            // through.
            _allowClose = true;

            // Hides the tray icon before the process ends.
            NotifyIcon.Visible = false;

            Application.Exit();
        }

        #endregion
        #region Dispose method

        protected override void Dispose(bool disposing)
        {
            // components owns the NotifyIcon and its context menu, so disposing it also removes
            // the tray icon.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Designer

        /// <summary>
        /// Builds two tabs. The origins tab is added first and binds its columns to Url and
        /// Allowed. The scanner tab binds to Description and ScannerProductName. Each toolbar
        /// button's Click is wired to its handler here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            OpcoesTabControl = new TabControl();
            AllowOriginTabPage = new TabPage();
            AllowOriginDataGridView = new DataGridView();
            UrlLinkColumn = new DataGridViewLinkColumn();
            AllowedCheckBoxColumn = new DataGridViewCheckBoxColumn();
            AllowOriginPanel = new Panel();
            PermitidoCheckBox = new CheckBox();
            UrlLabel = new Label();
            UrlTextBox = new TextBox();
            AllowOriginToolStrip = new ToolStrip();
            AllowOriginAddToolStripButton = new ToolStripButton();
            AllowOriginDelToolStripButton = new ToolStripButton();
            ScannerTabPage = new TabPage();
            ScannerDataGridView = new DataGridView();
            DescriptionTextBoxColumn = new DataGridViewTextBoxColumn();
            DispositivoTextBoxColumn = new DataGridViewTextBoxColumn();
            ScannerToolStrip = new ToolStrip();
            ScannerAddToolStripButton = new ToolStripButton();
            ScannerEditToolStripButton = new ToolStripButton();
            ScannerDelToolStripButton = new ToolStripButton();
            NotifyIcon = new NotifyIcon(components);
            NotifyIconContextMenuStrip = new ContextMenuStrip(components);
            OpcoesToolStripMenuItem = new ToolStripMenuItem();
            SeparadorToolStripSeparator = new ToolStripSeparator();
            SairToolStripMenuItem = new ToolStripMenuItem();
            OpcoesTabControl.SuspendLayout();
            AllowOriginTabPage.SuspendLayout();
            ((ISupportInitialize)AllowOriginDataGridView).BeginInit();
            AllowOriginPanel.SuspendLayout();
            AllowOriginToolStrip.SuspendLayout();
            ScannerTabPage.SuspendLayout();
            ((ISupportInitialize)ScannerDataGridView).BeginInit();
            ScannerToolStrip.SuspendLayout();
            NotifyIconContextMenuStrip.SuspendLayout();
            SuspendLayout();
            // 
            // OpcoesTabControl
            // 
            OpcoesTabControl.Controls.Add(AllowOriginTabPage);
            OpcoesTabControl.Controls.Add(ScannerTabPage);
            OpcoesTabControl.Dock = DockStyle.Fill;
            OpcoesTabControl.Location = new Point(5, 5);
            OpcoesTabControl.Name = "OpcoesTabControl";
            OpcoesTabControl.SelectedIndex = 0;
            OpcoesTabControl.Size = new Size(574, 351);
            OpcoesTabControl.TabIndex = 0;
            // 
            // AllowOriginTabPage
            // 
            AllowOriginTabPage.Controls.Add(AllowOriginDataGridView);
            AllowOriginTabPage.Controls.Add(AllowOriginPanel);
            AllowOriginTabPage.Controls.Add(AllowOriginToolStrip);
            AllowOriginTabPage.Location = new Point(4, 22);
            AllowOriginTabPage.Name = "AllowOriginTabPage";
            AllowOriginTabPage.Padding = new Padding(3);
            AllowOriginTabPage.Size = new Size(566, 325);
            AllowOriginTabPage.TabIndex = 1;
            AllowOriginTabPage.Text = "Origens";
            AllowOriginTabPage.UseVisualStyleBackColor = true;
            // 
            // AllowOriginDataGridView
            // 
            AllowOriginDataGridView.AllowUserToAddRows = false;
            AllowOriginDataGridView.AllowUserToResizeColumns = false;
            AllowOriginDataGridView.AllowUserToResizeRows = false;
            AllowOriginDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            AllowOriginDataGridView.Columns.AddRange(new DataGridViewColumn[] { UrlLinkColumn, AllowedCheckBoxColumn });
            AllowOriginDataGridView.Dock = DockStyle.Fill;
            AllowOriginDataGridView.Location = new Point(3, 49);
            AllowOriginDataGridView.Name = "AllowOriginDataGridView";
            AllowOriginDataGridView.Size = new Size(523, 273);
            AllowOriginDataGridView.TabIndex = 1;
            // 
            // UrlLinkColumn
            // 
            UrlLinkColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            UrlLinkColumn.DataPropertyName = "Url";
            UrlLinkColumn.HeaderText = "Url";
            UrlLinkColumn.Name = "UrlLinkColumn";
            UrlLinkColumn.ReadOnly = true;
            UrlLinkColumn.Resizable = DataGridViewTriState.True;
            UrlLinkColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // AllowedCheckBoxColumn
            // 
            AllowedCheckBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            AllowedCheckBoxColumn.DataPropertyName = "Allowed";
            AllowedCheckBoxColumn.HeaderText = "Permitido";
            AllowedCheckBoxColumn.Name = "AllowedCheckBoxColumn";
            AllowedCheckBoxColumn.Resizable = DataGridViewTriState.True;
            AllowedCheckBoxColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            AllowedCheckBoxColumn.Width = 75;
            // 
            // AllowOriginPanel
            // 
            AllowOriginPanel.AutoSize = true;
            AllowOriginPanel.Controls.Add(PermitidoCheckBox);
            AllowOriginPanel.Controls.Add(UrlLabel);
            AllowOriginPanel.Controls.Add(UrlTextBox);
            AllowOriginPanel.Dock = DockStyle.Top;
            AllowOriginPanel.Location = new Point(3, 3);
            AllowOriginPanel.Name = "AllowOriginPanel";
            AllowOriginPanel.Size = new Size(523, 46);
            AllowOriginPanel.TabIndex = 0;
            // 
            // PermitidoCheckBox
            // 
            PermitidoCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            PermitidoCheckBox.AutoSize = true;
            PermitidoCheckBox.Location = new Point(451, 3);
            PermitidoCheckBox.Name = "PermitidoCheckBox";
            PermitidoCheckBox.RightToLeft = RightToLeft.Yes;
            PermitidoCheckBox.Size = new Size(69, 17);
            PermitidoCheckBox.TabIndex = 2;
            PermitidoCheckBox.Text = "Permitido";
            PermitidoCheckBox.UseVisualStyleBackColor = true;
            // 
            // UrlLabel
            // 
            UrlLabel.AutoSize = true;
            UrlLabel.Location = new Point(5, 7);
            UrlLabel.Name = "UrlLabel";
            UrlLabel.Size = new Size(20, 13);
            UrlLabel.TabIndex = 0;
            UrlLabel.Text = "Url";
            // 
            // UrlTextBox
            // 
            UrlTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            UrlTextBox.Location = new Point(5, 23);
            UrlTextBox.Name = "UrlTextBox";
            UrlTextBox.Size = new Size(515, 20);
            UrlTextBox.TabIndex = 1;
            // 
            // AllowOriginToolStrip
            // 
            AllowOriginToolStrip.Dock = DockStyle.Right;
            AllowOriginToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            AllowOriginToolStrip.ImageScalingSize = new Size(32, 32);
            AllowOriginToolStrip.Items.AddRange(new ToolStripItem[] { AllowOriginAddToolStripButton, AllowOriginDelToolStripButton });
            AllowOriginToolStrip.Location = new Point(526, 3);
            AllowOriginToolStrip.Name = "AllowOriginToolStrip";
            AllowOriginToolStrip.Size = new Size(37, 319);
            AllowOriginToolStrip.TabIndex = 2;
            AllowOriginToolStrip.TabStop = true;
            // 
            // AllowOriginAddToolStripButton
            // 
            AllowOriginAddToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            AllowOriginAddToolStripButton.Image = Properties.Resources.Oxygen_Icons_org_Oxygen_Actions_list_add_32;
            AllowOriginAddToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            AllowOriginAddToolStripButton.Name = "AllowOriginAddToolStripButton";
            AllowOriginAddToolStripButton.Size = new Size(34, 36);
            AllowOriginAddToolStripButton.Text = "Incluir";
            AllowOriginAddToolStripButton.Click += AllowOriginAddToolStripButtonClick;
            // 
            // AllowOriginDelToolStripButton
            // 
            AllowOriginDelToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            AllowOriginDelToolStripButton.Image = Properties.Resources.Oxygen_Icons_org_Oxygen_Actions_list_remove_32;
            AllowOriginDelToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            AllowOriginDelToolStripButton.Name = "AllowOriginDelToolStripButton";
            AllowOriginDelToolStripButton.Size = new Size(34, 36);
            AllowOriginDelToolStripButton.Text = "Excluir";
            AllowOriginDelToolStripButton.Click += AllowOriginDelToolStripButtonClick;
            // 
            // ScannerTabPage
            // 
            ScannerTabPage.Controls.Add(ScannerDataGridView);
            ScannerTabPage.Controls.Add(ScannerToolStrip);
            ScannerTabPage.Location = new Point(4, 22);
            ScannerTabPage.Name = "ScannerTabPage";
            ScannerTabPage.Padding = new Padding(3);
            ScannerTabPage.Size = new Size(576, 335);
            ScannerTabPage.TabIndex = 0;
            ScannerTabPage.Text = "Scanner";
            ScannerTabPage.UseVisualStyleBackColor = true;
            // 
            // ScannerDataGridView
            // 
            ScannerDataGridView.AllowUserToAddRows = false;
            ScannerDataGridView.AllowUserToResizeColumns = false;
            ScannerDataGridView.AllowUserToResizeRows = false;
            ScannerDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            ScannerDataGridView.Columns.AddRange(new DataGridViewColumn[] { DescriptionTextBoxColumn, DispositivoTextBoxColumn });
            ScannerDataGridView.Dock = DockStyle.Fill;
            ScannerDataGridView.Location = new Point(3, 3);
            ScannerDataGridView.Name = "ScannerDataGridView";
            ScannerDataGridView.Size = new Size(533, 329);
            ScannerDataGridView.TabIndex = 0;
            // 
            // DescriptionTextBoxColumn
            // 
            DescriptionTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            DescriptionTextBoxColumn.DataPropertyName = "Description";
            DescriptionTextBoxColumn.HeaderText = "Descrição";
            DescriptionTextBoxColumn.Name = "DescriptionTextBoxColumn";
            DescriptionTextBoxColumn.ReadOnly = true;
            // 
            // DispositivoTextBoxColumn
            // 
            DispositivoTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            DispositivoTextBoxColumn.DataPropertyName = "ScannerProductName";
            DispositivoTextBoxColumn.HeaderText = "Dispositivo";
            DispositivoTextBoxColumn.Name = "DispositivoTextBoxColumn";
            DispositivoTextBoxColumn.ReadOnly = true;
            // 
            // ScannerToolStrip
            // 
            ScannerToolStrip.Dock = DockStyle.Right;
            ScannerToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            ScannerToolStrip.ImageScalingSize = new Size(32, 32);
            ScannerToolStrip.Items.AddRange(new ToolStripItem[] { ScannerAddToolStripButton, ScannerEditToolStripButton, ScannerDelToolStripButton });
            ScannerToolStrip.Location = new Point(536, 3);
            ScannerToolStrip.Name = "ScannerToolStrip";
            ScannerToolStrip.Size = new Size(37, 329);
            ScannerToolStrip.TabIndex = 1;
            ScannerToolStrip.TabStop = true;
            // 
            // ScannerAddToolStripButton
            // 
            ScannerAddToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ScannerAddToolStripButton.Image = Properties.Resources.Oxygen_Icons_org_Oxygen_Actions_list_add_32;
            ScannerAddToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            ScannerAddToolStripButton.Name = "ScannerAddToolStripButton";
            ScannerAddToolStripButton.Size = new Size(34, 36);
            ScannerAddToolStripButton.Text = "Incluir";
            ScannerAddToolStripButton.Click += ScannerAddToolStripButtonClick;
            // 
            // ScannerEditToolStripButton
            // 
            ScannerEditToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ScannerEditToolStripButton.Image = Properties.Resources.Oxygen_Icons_org_Oxygen_Actions_document_edit_32;
            ScannerEditToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            ScannerEditToolStripButton.Name = "ScannerEditToolStripButton";
            ScannerEditToolStripButton.Size = new Size(34, 36);
            ScannerEditToolStripButton.Text = "toolStripButton1";
            ScannerEditToolStripButton.ToolTipText = "Alterar";
            ScannerEditToolStripButton.Click += ScannerEditToolStripButtonClick;
            // 
            // ScannerDelToolStripButton
            // 
            ScannerDelToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ScannerDelToolStripButton.Image = Properties.Resources.Oxygen_Icons_org_Oxygen_Actions_list_remove_32;
            ScannerDelToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            ScannerDelToolStripButton.Name = "ScannerDelToolStripButton";
            ScannerDelToolStripButton.Size = new Size(34, 36);
            ScannerDelToolStripButton.Text = "Excluir";
            ScannerDelToolStripButton.Click += ScannerDelToolStripButtonClick;
            // 
            // NotifyIcon
            // 
            NotifyIcon.ContextMenuStrip = NotifyIconContextMenuStrip;
            NotifyIcon.Text = "Cydebex.Interop";
            NotifyIcon.Visible = true;
            // 
            // NotifyIconContextMenuStrip
            // 
            NotifyIconContextMenuStrip.Items.AddRange(new ToolStripItem[] { OpcoesToolStripMenuItem, SeparadorToolStripSeparator, SairToolStripMenuItem });
            NotifyIconContextMenuStrip.Name = "NotifyIconContextMenuStrip";
            NotifyIconContextMenuStrip.Size = new Size(115, 54);
            // 
            // OpcoesToolStripMenuItem
            // 
            OpcoesToolStripMenuItem.Name = "OpcoesToolStripMenuItem";
            OpcoesToolStripMenuItem.Size = new Size(114, 22);
            OpcoesToolStripMenuItem.Text = "&Opções";
            OpcoesToolStripMenuItem.Click += OpcoesToolStripMenuItemClick;
            // 
            // SeparadorToolStripSeparator
            // 
            SeparadorToolStripSeparator.Name = "SeparadorToolStripSeparator";
            SeparadorToolStripSeparator.Size = new Size(111, 6);
            // 
            // SairToolStripMenuItem
            // 
            SairToolStripMenuItem.Name = "SairToolStripMenuItem";
            SairToolStripMenuItem.Size = new Size(114, 22);
            SairToolStripMenuItem.Text = "&Sair";
            SairToolStripMenuItem.Click += SairToolStripMenuItemClick;
            // 
            // MainForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(584, 361);
            Controls.Add(OpcoesTabControl);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Name = "MainForm";
            Padding = new Padding(5);
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Opções";
            OpcoesTabControl.ResumeLayout(false);
            AllowOriginTabPage.ResumeLayout(false);
            AllowOriginTabPage.PerformLayout();
            ((ISupportInitialize)AllowOriginDataGridView).EndInit();
            AllowOriginPanel.ResumeLayout(false);
            AllowOriginPanel.PerformLayout();
            AllowOriginToolStrip.ResumeLayout(false);
            AllowOriginToolStrip.PerformLayout();
            ScannerTabPage.ResumeLayout(false);
            ScannerTabPage.PerformLayout();
            ((ISupportInitialize)ScannerDataGridView).EndInit();
            ScannerToolStrip.ResumeLayout(false);
            ScannerToolStrip.PerformLayout();
            NotifyIconContextMenuStrip.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
