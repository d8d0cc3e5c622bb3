using System.ComponentModel;
using System.Windows.Forms;

namespace Cydebex.Interop.Forms
{
    public partial class ScannerForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private IContainer components = null;

        private TableLayoutPanel ScannerTableLayoutPanel;

        private Label DispositivoLabel;

        private Label ExibirInterfaceLabel;

        private ComboBox DispositivoComboBox;

        private CheckBox ExibirInterfaceCheckBox;

        private Label PapelLabel;

        private FlowLayoutPanel BotoesPanel;

        private Button OkButton;

        private Button CancelarButton;

        private Label FrenteVersoLabel;

        private Label UsarAlimentadorAutomaticoLabel;

        private FlowLayoutPanel PapelFlowLayoutPanel;

        private CheckBox PapelCheckBox;

        private ComboBox PapelComboBox;

        private FlowLayoutPanel UsarAlimentadorAutomaticoFlowLayoutPanel;

        private CheckBox UsarAlimentadorAutomaticoCheckBox;

        private ComboBox UsarAlimentadorAutomaticoComboBox;

        private FlowLayoutPanel FrenteVersoFlowLayoutPanel;

        private CheckBox FrenteVersoCheckBox;

        private ComboBox FrenteVersoComboBox;

        private Label SolicitarNovoEscaneamentoLabel;

        private Label QualidadeLabel;

        private Label DpiLabel;

        private ComboBox QualidadeComboBox;

        private FlowLayoutPanel DpiFlowLayoutPanel;

        private CheckBox DpiCheckBox;

        private NumericUpDown DpiNumericUpDown;

        private CheckBox SolicitarNovoEscaneamentoCheckBox;

        private Label DescricaoLabel;

        private TextBox DescricaoTextBox;

        private ErrorProvider ScannerErrorProvider;

        private Label CorrigirInclinacaoLabel;

        private CheckBox CorrigirInclinacaoCheckBox;

        private CheckBox OcrCheckBox;

        private Label OcrLabel;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ScannerTableLayoutPanel = new TableLayoutPanel();
            OcrCheckBox = new CheckBox();
            OcrLabel = new Label();
            SolicitarNovoEscaneamentoLabel = new Label();
            UsarAlimentadorAutomaticoFlowLayoutPanel = new FlowLayoutPanel();
            UsarAlimentadorAutomaticoCheckBox = new CheckBox();
            UsarAlimentadorAutomaticoComboBox = new ComboBox();
            FrenteVersoFlowLayoutPanel = new FlowLayoutPanel();
            FrenteVersoCheckBox = new CheckBox();
            FrenteVersoComboBox = new ComboBox();
            DispositivoLabel = new Label();
            ExibirInterfaceLabel = new Label();
            DispositivoComboBox = new ComboBox();
            ExibirInterfaceCheckBox = new CheckBox();
            PapelLabel = new Label();
            QualidadeLabel = new Label();
            DpiLabel = new Label();
            QualidadeComboBox = new ComboBox();
            FrenteVersoLabel = new Label();
            UsarAlimentadorAutomaticoLabel = new Label();
            PapelFlowLayoutPanel = new FlowLayoutPanel();
            PapelCheckBox = new CheckBox();
            PapelComboBox = new ComboBox();
            DpiFlowLayoutPanel = new FlowLayoutPanel();
            DpiCheckBox = new CheckBox();
            DpiNumericUpDown = new NumericUpDown();
            SolicitarNovoEscaneamentoCheckBox = new CheckBox();
            DescricaoLabel = new Label();
            DescricaoTextBox = new TextBox();
            CorrigirInclinacaoLabel = new Label();
            CorrigirInclinacaoCheckBox = new CheckBox();
            BotoesPanel = new FlowLayoutPanel();
            OkButton = new Button();
            CancelarButton = new Button();
            ScannerErrorProvider = new ErrorProvider(components);
            ScannerTableLayoutPanel.SuspendLayout();
            UsarAlimentadorAutomaticoFlowLayoutPanel.SuspendLayout();
            FrenteVersoFlowLayoutPanel.SuspendLayout();
            PapelFlowLayoutPanel.SuspendLayout();
            DpiFlowLayoutPanel.SuspendLayout();
            ((ISupportInitialize)DpiNumericUpDown).BeginInit();
            BotoesPanel.SuspendLayout();
            ((ISupportInitialize)ScannerErrorProvider).BeginInit();
            SuspendLayout();
            // 
            // ScannerTableLayoutPanel
            // 
            ScannerTableLayoutPanel.AutoSize = true;
            ScannerTableLayoutPanel.ColumnCount = 2;
            ScannerTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 39.48919F));
            ScannerTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60.51081F));
            ScannerTableLayoutPanel.Controls.Add(OcrCheckBox, 1, 9);
            ScannerTableLayoutPanel.Controls.Add(OcrLabel, 0, 9);
            ScannerTableLayoutPanel.Controls.Add(SolicitarNovoEscaneamentoLabel, 0, 10);
            ScannerTableLayoutPanel.Controls.Add(UsarAlimentadorAutomaticoFlowLayoutPanel, 1, 7);
            ScannerTableLayoutPanel.Controls.Add(FrenteVersoFlowLayoutPanel, 1, 6);
            ScannerTableLayoutPanel.Controls.Add(DispositivoLabel, 0, 1);
            ScannerTableLayoutPanel.Controls.Add(ExibirInterfaceLabel, 0, 2);
            ScannerTableLayoutPanel.Controls.Add(DispositivoComboBox, 1, 1);
            ScannerTableLayoutPanel.Controls.Add(ExibirInterfaceCheckBox, 1, 2);
            ScannerTableLayoutPanel.Controls.Add(PapelLabel, 0, 3);
            ScannerTableLayoutPanel.Controls.Add(QualidadeLabel, 0, 4);
            ScannerTableLayoutPanel.Controls.Add(DpiLabel, 0, 5);
            ScannerTableLayoutPanel.Controls.Add(QualidadeComboBox, 1, 4);
            ScannerTableLayoutPanel.Controls.Add(FrenteVersoLabel, 0, 6);
            ScannerTableLayoutPanel.Controls.Add(UsarAlimentadorAutomaticoLabel, 0, 7);
            ScannerTableLayoutPanel.Controls.Add(PapelFlowLayoutPanel, 1, 3);
            ScannerTableLayoutPanel.Controls.Add(DpiFlowLayoutPanel, 1, 5);
            ScannerTableLayoutPanel.Controls.Add(SolicitarNovoEscaneamentoCheckBox, 1, 10);
            ScannerTableLayoutPanel.Controls.Add(DescricaoLabel, 0, 0);
            ScannerTableLayoutPanel.Controls.Add(DescricaoTextBox, 1, 0);
            ScannerTableLayoutPanel.Controls.Add(CorrigirInclinacaoLabel, 0, 8);
            ScannerTableLayoutPanel.Controls.Add(CorrigirInclinacaoCheckBox, 1, 8);
            ScannerTableLayoutPanel.Dock = DockStyle.Top;
            ScannerTableLayoutPanel.Location = new System.Drawing.Point(5, 5);
            ScannerTableLayoutPanel.Name = "ScannerTableLayoutPanel";
            ScannerTableLayoutPanel.RowCount = 11;
            ScannerTableLayoutPanel.RowStyles.Add(new RowStyle());
            ScannerTableLayoutPanel.RowStyles.Add(new RowStyle());
            ScannerTableLayoutPanel.RowStyles.Add(new RowStyle());
            ScannerTableLayoutPanel.RowStyles.Add(new RowStyle());
            ScannerTableLayoutPanel.RowStyles.Add(new RowStyle());
            ScannerTableLayoutPanel.RowStyles.Add(new RowStyle());
            ScannerTableLayoutPanel.RowStyles.Add(new RowStyle());
            ScannerTableLayoutPanel.RowStyles.Add(new RowStyle());
            ScannerTableLayoutPanel.RowStyles.Add(new RowStyle());
            ScannerTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            ScannerTableLayoutPanel.RowStyles.Add(new RowStyle());
            ScannerTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            ScannerTableLayoutPanel.Size = new System.Drawing.Size(499, 267);
            ScannerTableLayoutPanel.TabIndex = 0;
            // 
            // OcrCheckBox
            // 
            OcrCheckBox.AutoSize = true;
            OcrCheckBox.Location = new System.Drawing.Point(200, 230);
            OcrCheckBox.Name = "OcrCheckBox";
            OcrCheckBox.Size = new System.Drawing.Size(15, 14);
            OcrCheckBox.TabIndex = 19;
            OcrCheckBox.UseVisualStyleBackColor = true;
            // 
            // OcrLabel
            // 
            OcrLabel.AutoSize = true;
            OcrLabel.Dock = DockStyle.Fill;
            OcrLabel.Location = new System.Drawing.Point(3, 227);
            OcrLabel.Name = "OcrLabel";
            OcrLabel.Size = new System.Drawing.Size(191, 20);
            OcrLabel.TabIndex = 18;
            OcrLabel.Text = "OCR";
            OcrLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SolicitarNovoEscaneamentoLabel
            // 
            SolicitarNovoEscaneamentoLabel.AutoSize = true;
            SolicitarNovoEscaneamentoLabel.Dock = DockStyle.Fill;
            SolicitarNovoEscaneamentoLabel.Location = new System.Drawing.Point(3, 247);
            SolicitarNovoEscaneamentoLabel.Name = "SolicitarNovoEscaneamentoLabel";
            SolicitarNovoEscaneamentoLabel.Size = new System.Drawing.Size(191, 20);
            SolicitarNovoEscaneamentoLabel.TabIndex = 21;
            SolicitarNovoEscaneamentoLabel.Text = "Solicitar novo escaneamento";
            SolicitarNovoEscaneamentoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // UsarAlimentadorAutomaticoFlowLayoutPanel
            // 
            UsarAlimentadorAutomaticoFlowLayoutPanel.AutoSize = true;
            UsarAlimentadorAutomaticoFlowLayoutPanel.Controls.Add(UsarAlimentadorAutomaticoCheckBox);
            UsarAlimentadorAutomaticoFlowLayoutPanel.Controls.Add(UsarAlimentadorAutomaticoComboBox);
            UsarAlimentadorAutomaticoFlowLayoutPanel.Location = new System.Drawing.Point(197, 180);
            UsarAlimentadorAutomaticoFlowLayoutPanel.Margin = new Padding(0);
            UsarAlimentadorAutomaticoFlowLayoutPanel.Name = "UsarAlimentadorAutomaticoFlowLayoutPanel";
            UsarAlimentadorAutomaticoFlowLayoutPanel.Size = new System.Drawing.Size(148, 27);
            UsarAlimentadorAutomaticoFlowLayoutPanel.TabIndex = 15;
            // 
            // UsarAlimentadorAutomaticoCheckBox
            // 
            UsarAlimentadorAutomaticoCheckBox.AutoSize = true;
            UsarAlimentadorAutomaticoCheckBox.Dock = DockStyle.Fill;
            UsarAlimentadorAutomaticoCheckBox.Location = new System.Drawing.Point(3, 3);
            UsarAlimentadorAutomaticoCheckBox.Name = "UsarAlimentadorAutomaticoCheckBox";
            UsarAlimentadorAutomaticoCheckBox.Size = new System.Drawing.Size(15, 21);
            UsarAlimentadorAutomaticoCheckBox.TabIndex = 0;
            UsarAlimentadorAutomaticoCheckBox.UseVisualStyleBackColor = true;
            UsarAlimentadorAutomaticoCheckBox.CheckedChanged += UsarAlimentadorAutomaticoCheckBoxCheckedChanged;
            // 
            // UsarAlimentadorAutomaticoComboBox
            // 
            UsarAlimentadorAutomaticoComboBox.DisplayMember = "Description";
            UsarAlimentadorAutomaticoComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            UsarAlimentadorAutomaticoComboBox.FormattingEnabled = true;
            UsarAlimentadorAutomaticoComboBox.Location = new System.Drawing.Point(24, 3);
            UsarAlimentadorAutomaticoComboBox.Name = "UsarAlimentadorAutomaticoComboBox";
            UsarAlimentadorAutomaticoComboBox.Size = new System.Drawing.Size(121, 21);
            UsarAlimentadorAutomaticoComboBox.TabIndex = 1;
            UsarAlimentadorAutomaticoComboBox.ValueMember = "Flag";
            // 
            // FrenteVersoFlowLayoutPanel
            // 
            FrenteVersoFlowLayoutPanel.AutoSize = true;
            FrenteVersoFlowLayoutPanel.Controls.Add(FrenteVersoCheckBox);
            FrenteVersoFlowLayoutPanel.Controls.Add(FrenteVersoComboBox);
            FrenteVersoFlowLayoutPanel.Location = new System.Drawing.Point(197, 153);
            FrenteVersoFlowLayoutPanel.Margin = new Padding(0);
            FrenteVersoFlowLayoutPanel.Name = "FrenteVersoFlowLayoutPanel";
            FrenteVersoFlowLayoutPanel.Size = new System.Drawing.Size(148, 27);
            FrenteVersoFlowLayoutPanel.TabIndex = 13;
            // 
            // FrenteVersoCheckBox
            // 
            FrenteVersoCheckBox.AutoSize = true;
            FrenteVersoCheckBox.Dock = DockStyle.Fill;
            FrenteVersoCheckBox.Location = new System.Drawing.Point(3, 3);
            FrenteVersoCheckBox.Name = "FrenteVersoCheckBox";
            FrenteVersoCheckBox.Size = new System.Drawing.Size(15, 21);
            FrenteVersoCheckBox.TabIndex = 0;
            FrenteVersoCheckBox.UseVisualStyleBackColor = true;
            FrenteVersoCheckBox.CheckedChanged += FrenteVersoCheckBoxCheckedChanged;
            // 
            // FrenteVersoComboBox
            // 
            FrenteVersoComboBox.DisplayMember = "Description";
            FrenteVersoComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            FrenteVersoComboBox.FormattingEnabled = true;
            FrenteVersoComboBox.Location = new System.Drawing.Point(24, 3);
            FrenteVersoComboBox.Name = "FrenteVersoComboBox";
            FrenteVersoComboBox.Size = new System.Drawing.Size(121, 21);
            FrenteVersoComboBox.TabIndex = 1;
            FrenteVersoComboBox.ValueMember = "Flag";
            // 
            // DispositivoLabel
            // 
            DispositivoLabel.AutoSize = true;
            DispositivoLabel.Dock = DockStyle.Fill;
            DispositivoLabel.Location = new System.Drawing.Point(3, 26);
            DispositivoLabel.Name = "DispositivoLabel";
            DispositivoLabel.Size = new System.Drawing.Size(191, 27);
            DispositivoLabel.TabIndex = 2;
            DispositivoLabel.Text = "Dispositivo";
            DispositivoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ExibirInterfaceLabel
            // 
            ExibirInterfaceLabel.AutoSize = true;
            ExibirInterfaceLabel.Dock = DockStyle.Fill;
            ExibirInterfaceLabel.Location = new System.Drawing.Point(3, 53);
            ExibirInterfaceLabel.Name = "ExibirInterfaceLabel";
            ExibirInterfaceLabel.Size = new System.Drawing.Size(191, 20);
            ExibirInterfaceLabel.TabIndex = 4;
            ExibirInterfaceLabel.Text = "Exibir interface";
            ExibirInterfaceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DispositivoComboBox
            // 
            DispositivoComboBox.DisplayMember = "ProductName";
            DispositivoComboBox.Dock = DockStyle.Fill;
            DispositivoComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            DispositivoComboBox.FormattingEnabled = true;
            DispositivoComboBox.Location = new System.Drawing.Point(200, 29);
            DispositivoComboBox.Name = "DispositivoComboBox";
            DispositivoComboBox.Size = new System.Drawing.Size(296, 21);
            DispositivoComboBox.TabIndex = 3;
            DispositivoComboBox.ValueMember = "Identity";
            DispositivoComboBox.SelectedIndexChanged += DispositivoComboBoxSelectedIndexChanged;
            // 
            // ExibirInterfaceCheckBox
            // 
            ExibirInterfaceCheckBox.AutoSize = true;
            ExibirInterfaceCheckBox.Location = new System.Drawing.Point(200, 56);
            ExibirInterfaceCheckBox.Name = "ExibirInterfaceCheckBox";
            ExibirInterfaceCheckBox.Size = new System.Drawing.Size(15, 14);
            ExibirInterfaceCheckBox.TabIndex = 5;
            ExibirInterfaceCheckBox.UseVisualStyleBackColor = true;
            ExibirInterfaceCheckBox.CheckedChanged += ExibirInterfaceCheckBoxCheckedChanged;
            // 
            // PapelLabel
            // 
            PapelLabel.AutoSize = true;
            PapelLabel.Dock = DockStyle.Fill;
            PapelLabel.Location = new System.Drawing.Point(3, 73);
            PapelLabel.Name = "PapelLabel";
            PapelLabel.Size = new System.Drawing.Size(191, 27);
            PapelLabel.TabIndex = 6;
            PapelLabel.Text = "Papel";
            PapelLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // QualidadeLabel
            // 
            QualidadeLabel.AutoSize = true;
            QualidadeLabel.Dock = DockStyle.Fill;
            QualidadeLabel.Location = new System.Drawing.Point(3, 100);
            QualidadeLabel.Name = "QualidadeLabel";
            QualidadeLabel.Size = new System.Drawing.Size(191, 27);
            QualidadeLabel.TabIndex = 8;
            QualidadeLabel.Text = "Qualidade";
            QualidadeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DpiLabel
            // 
            DpiLabel.AutoSize = true;
            DpiLabel.Dock = DockStyle.Fill;
            DpiLabel.Location = new System.Drawing.Point(3, 127);
            DpiLabel.Name = "DpiLabel";
            DpiLabel.Size = new System.Drawing.Size(191, 26);
            DpiLabel.TabIndex = 10;
            DpiLabel.Text = "DPI";
            DpiLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // QualidadeComboBox
            // 
            QualidadeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            QualidadeComboBox.FormattingEnabled = true;
            QualidadeComboBox.Location = new System.Drawing.Point(200, 103);
            QualidadeComboBox.Name = "QualidadeComboBox";
            QualidadeComboBox.Size = new System.Drawing.Size(203, 21);
            QualidadeComboBox.TabIndex = 9;
            // 
            // FrenteVersoLabel
            // 
            FrenteVersoLabel.AutoSize = true;
            FrenteVersoLabel.Dock = DockStyle.Fill;
            FrenteVersoLabel.Location = new System.Drawing.Point(3, 153);
            FrenteVersoLabel.Name = "FrenteVersoLabel";
            FrenteVersoLabel.Size = new System.Drawing.Size(191, 27);
            FrenteVersoLabel.TabIndex = 12;
            FrenteVersoLabel.Text = "Frente e Verso";
            FrenteVersoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // UsarAlimentadorAutomaticoLabel
            // 
            UsarAlimentadorAutomaticoLabel.AutoSize = true;
            UsarAlimentadorAutomaticoLabel.Dock = DockStyle.Fill;
            UsarAlimentadorAutomaticoLabel.Location = new System.Drawing.Point(3, 180);
            UsarAlimentadorAutomaticoLabel.Name = "UsarAlimentadorAutomaticoLabel";
            UsarAlimentadorAutomaticoLabel.Size = new System.Drawing.Size(191, 27);
            UsarAlimentadorAutomaticoLabel.TabIndex = 14;
            UsarAlimentadorAutomaticoLabel.Text = "Usar alimentador automático";
            UsarAlimentadorAutomaticoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PapelFlowLayoutPanel
            // 
            PapelFlowLayoutPanel.AutoSize = true;
            PapelFlowLayoutPanel.Controls.Add(PapelCheckBox);
            PapelFlowLayoutPanel.Controls.Add(PapelComboBox);
            PapelFlowLayoutPanel.Location = new System.Drawing.Point(197, 73);
            PapelFlowLayoutPanel.Margin = new Padding(0);
            PapelFlowLayoutPanel.Name = "PapelFlowLayoutPanel";
            PapelFlowLayoutPanel.Size = new System.Drawing.Size(148, 27);
            PapelFlowLayoutPanel.TabIndex = 7;
            // 
            // PapelCheckBox
            // 
            PapelCheckBox.AutoSize = true;
            PapelCheckBox.Dock = DockStyle.Fill;
            PapelCheckBox.Location = new System.Drawing.Point(3, 3);
            PapelCheckBox.Name = "PapelCheckBox";
            PapelCheckBox.Size = new System.Drawing.Size(15, 21);
            PapelCheckBox.TabIndex = 0;
            PapelCheckBox.UseVisualStyleBackColor = true;
            PapelCheckBox.CheckedChanged += PapelCheckBoxCheckedChanged;
            // 
            // PapelComboBox
            // 
            PapelComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            PapelComboBox.FormattingEnabled = true;
            PapelComboBox.Location = new System.Drawing.Point(24, 3);
            PapelComboBox.Name = "PapelComboBox";
            PapelComboBox.Size = new System.Drawing.Size(121, 21);
            PapelComboBox.TabIndex = 1;
            // 
            // DpiFlowLayoutPanel
            // 
            DpiFlowLayoutPanel.AutoSize = true;
            DpiFlowLayoutPanel.Controls.Add(DpiCheckBox);
            DpiFlowLayoutPanel.Controls.Add(DpiNumericUpDown);
            DpiFlowLayoutPanel.Dock = DockStyle.Fill;
            DpiFlowLayoutPanel.Location = new System.Drawing.Point(197, 127);
            DpiFlowLayoutPanel.Margin = new Padding(0);
            DpiFlowLayoutPanel.Name = "DpiFlowLayoutPanel";
            DpiFlowLayoutPanel.Size = new System.Drawing.Size(302, 26);
            DpiFlowLayoutPanel.TabIndex = 11;
            // 
            // DpiCheckBox
            // 
            DpiCheckBox.AutoSize = true;
            DpiCheckBox.Checked = true;
            DpiCheckBox.CheckState = CheckState.Checked;
            DpiCheckBox.Dock = DockStyle.Fill;
            DpiCheckBox.Location = new System.Drawing.Point(3, 3);
            DpiCheckBox.Name = "DpiCheckBox";
            DpiCheckBox.Size = new System.Drawing.Size(15, 20);
            DpiCheckBox.TabIndex = 0;
            DpiCheckBox.UseVisualStyleBackColor = true;
            DpiCheckBox.CheckedChanged += DpiCheckBoxCheckedChanged;
            // 
            // DpiNumericUpDown
            // 
            DpiNumericUpDown.Location = new System.Drawing.Point(24, 3);
            DpiNumericUpDown.Maximum = 1200;
            DpiNumericUpDown.Minimum = 50;
            DpiNumericUpDown.Name = "DpiNumericUpDown";
            DpiNumericUpDown.Size = new System.Drawing.Size(62, 20);
            DpiNumericUpDown.TabIndex = 1;
            DpiNumericUpDown.Value = 300;
            DpiNumericUpDown.Validating += DpiNumericUpDownValidating;
            // 
            // SolicitarNovoEscaneamentoCheckBox
            // 
            SolicitarNovoEscaneamentoCheckBox.AutoSize = true;
            SolicitarNovoEscaneamentoCheckBox.Checked = true;
            SolicitarNovoEscaneamentoCheckBox.CheckState = CheckState.Checked;
            SolicitarNovoEscaneamentoCheckBox.Location = new System.Drawing.Point(200, 250);
            SolicitarNovoEscaneamentoCheckBox.Name = "SolicitarNovoEscaneamentoCheckBox";
            SolicitarNovoEscaneamentoCheckBox.Size = new System.Drawing.Size(15, 14);
            SolicitarNovoEscaneamentoCheckBox.TabIndex = 22;
            SolicitarNovoEscaneamentoCheckBox.UseVisualStyleBackColor = true;
            // 
            // DescricaoLabel
            // 
            DescricaoLabel.AutoSize = true;
            DescricaoLabel.Dock = DockStyle.Fill;
            DescricaoLabel.Location = new System.Drawing.Point(3, 0);
            DescricaoLabel.Name = "DescricaoLabel";
            DescricaoLabel.Size = new System.Drawing.Size(191, 26);
            DescricaoLabel.TabIndex = 0;
            DescricaoLabel.Text = "Descrição";
            DescricaoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DescricaoTextBox
            // 
            DescricaoTextBox.Dock = DockStyle.Fill;
            DescricaoTextBox.Location = new System.Drawing.Point(200, 3);
            DescricaoTextBox.MaxLength = 255;
            DescricaoTextBox.Name = "DescricaoTextBox";
            DescricaoTextBox.Size = new System.Drawing.Size(296, 20);
            DescricaoTextBox.TabIndex = 1;
            // 
            // CorrigirInclinacaoLabel
            // 
            CorrigirInclinacaoLabel.AutoSize = true;
            CorrigirInclinacaoLabel.Dock = DockStyle.Fill;
            CorrigirInclinacaoLabel.Location = new System.Drawing.Point(3, 207);
            CorrigirInclinacaoLabel.Name = "CorrigirInclinacaoLabel";
            CorrigirInclinacaoLabel.Size = new System.Drawing.Size(191, 20);
            CorrigirInclinacaoLabel.TabIndex = 16;
            CorrigirInclinacaoLabel.Text = "Corrigir inclinação";
            CorrigirInclinacaoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CorrigirInclinacaoCheckBox
            // 
            CorrigirInclinacaoCheckBox.AutoSize = true;
            CorrigirInclinacaoCheckBox.Location = new System.Drawing.Point(200, 210);
            CorrigirInclinacaoCheckBox.Name = "CorrigirInclinacaoCheckBox";
            CorrigirInclinacaoCheckBox.Size = new System.Drawing.Size(15, 14);
            CorrigirInclinacaoCheckBox.TabIndex = 17;
            CorrigirInclinacaoCheckBox.UseVisualStyleBackColor = true;
            // 
            // BotoesPanel
            // 
            BotoesPanel.AutoSize = true;
            BotoesPanel.Controls.Add(OkButton);
            BotoesPanel.Controls.Add(CancelarButton);
            BotoesPanel.Dock = DockStyle.Top;
            BotoesPanel.FlowDirection = FlowDirection.RightToLeft;
            BotoesPanel.Location = new System.Drawing.Point(5, 272);
            BotoesPanel.Name = "BotoesPanel";
            BotoesPanel.Size = new System.Drawing.Size(499, 29);
            BotoesPanel.TabIndex = 1;
            // 
            // OkButton
            // 
            OkButton.Location = new System.Drawing.Point(421, 3);
            OkButton.Name = "OkButton";
            OkButton.Size = new System.Drawing.Size(75, 23);
            OkButton.TabIndex = 1;
            OkButton.Text = "&OK";
            OkButton.UseVisualStyleBackColor = true;
            OkButton.Click += OkButtonClick;
            // 
            // CancelarButton
            // 
            CancelarButton.DialogResult = DialogResult.Cancel;
            CancelarButton.Location = new System.Drawing.Point(340, 3);
            CancelarButton.Name = "CancelarButton";
            CancelarButton.Size = new System.Drawing.Size(75, 23);
            CancelarButton.TabIndex = 0;
            CancelarButton.Text = "&Cancelar";
            CancelarButton.UseVisualStyleBackColor = true;
            // 
            // ScannerErrorProvider
            // 
            ScannerErrorProvider.ContainerControl = this;
            // 
            // ScannerForm
            // 
            AcceptButton = OkButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            CancelButton = CancelarButton;
            ClientSize = new System.Drawing.Size(509, 297);
            Controls.Add(BotoesPanel);
            Controls.Add(ScannerTableLayoutPanel);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "ScannerForm";
            Padding = new Padding(5);
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Scanner";
            ScannerTableLayoutPanel.ResumeLayout(false);
            ScannerTableLayoutPanel.PerformLayout();
            UsarAlimentadorAutomaticoFlowLayoutPanel.ResumeLayout(false);
            UsarAlimentadorAutomaticoFlowLayoutPanel.PerformLayout();
            FrenteVersoFlowLayoutPanel.ResumeLayout(false);
            FrenteVersoFlowLayoutPanel.PerformLayout();
            PapelFlowLayoutPanel.ResumeLayout(false);
            PapelFlowLayoutPanel.PerformLayout();
            DpiFlowLayoutPanel.ResumeLayout(false);
            DpiFlowLayoutPanel.PerformLayout();
            ((ISupportInitialize)DpiNumericUpDown).EndInit();
            BotoesPanel.ResumeLayout(false);
            ((ISupportInitialize)ScannerErrorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
