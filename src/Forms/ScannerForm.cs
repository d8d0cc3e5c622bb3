/*
 * Edits one TWAIN scan profile held in a TwainProfileModel. The constructor lists the available
 * sources and binds them to the device box. Choosing a device fills the paper and quality lists
 * from that device and sets the DPI. The Model setter copies a profile into the controls, and the
 * OK click copies the controls back into it and closes with OK. The _current field holds the
 * chosen scanner and is read later by the DPI check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DryIoc.ImTools;
using Cydebex.Interop.Models;

namespace Cydebex.Interop.Forms
{
    public partial class ScannerForm : Form
    {
        /// <summary>
        /// Scanner chosen in the device box; it stays null until a selection is made and is set in
        /// DispositivoComboBoxSelectedIndexChanged.
        /// </summary>
        private TwainScannerModel _current;

        /// <summary>
        /// One entry per source found while the form is built; it feeds the device box and is
        /// searched by Id in the Model setter.
        /// </summary>
        private readonly BindingList<TwainScannerModel> _scanners;

        private TwainProfileModel _model;

        /// <summary>
        /// The setter writes only the description when ScannerId is 0. The constructor relies on
        /// this, because it assigns Model before _scanners exists.
        /// </summary>
        public TwainProfileModel Model
        {
            get => _model;
            set
            {
                _model = value;
                DescricaoTextBox.Text = _model.Description;
                if (_model.ScannerId != 0)
                {
                    // The device is selected first, because that fires
                    // DispositivoComboBoxSelectedIndexChanged, which fills the paper and quality
                    // lists the lines below select from.
                    DispositivoComboBox.SelectedItem = _scanners.FindFirst(f => f.Id == _model.ScannerId);
                    QualidadeComboBox.SelectedItem = _model.PixelType;
                    ExibirInterfaceCheckBox.Checked = _model.ShowUi;
                    // Each optional setting has the same shape: the checkbox shows whether the
                    // profile holds a value, and the paired control is set only when it does.
                    DpiCheckBox.Checked = _model.DpiX.HasValue;
                    if (_model.DpiX.HasValue)
                    {
                        // Written without decimals, so 300f shows as "300".
                        DpiNumericUpDown.Text = _model.DpiX.Value.ToString("0");
                    }

                    PapelCheckBox.Checked = _model.SupportedSize.HasValue;
                    if (_model.SupportedSize.HasValue)
                    {
                        PapelComboBox.SelectedItem = _model.SupportedSize.Value;
                    }

                    FrenteVersoCheckBox.Checked = _model.DuplexEnabled.HasValue;
                    if (_model.DuplexEnabled.HasValue)
                        FrenteVersoComboBox.SelectedValue = _model.DuplexEnabled.Value;

                    UsarAlimentadorAutomaticoCheckBox.Checked = _model.FeederEnabled.HasValue;
                    if (_model.FeederEnabled.HasValue)
                        UsarAlimentadorAutomaticoComboBox.SelectedValue = _model.FeederEnabled.Value;

                    SolicitarNovoEscaneamentoCheckBox.Checked = Model.Rescanning;
                    CorrigirInclinacaoCheckBox.Checked = Model.Deskew;
                    OcrCheckBox.Checked = Model.Ocr;
                }
            }
        }
        /// <summary>
        /// The three choices for the duplex and feeder boxes. Each box shows Description and yields
        /// Flag as its value.
        /// </summary>
        private readonly List<TwainFlagDescription> _flags = new()
        {
            new TwainFlagDescription(TwainFlag.Question, "Perguntar"),
            new TwainFlagDescription(TwainFlag.No, "Não"),
            new TwainFlagDescription(TwainFlag.Yes, "Sim")
        };

        public ScannerForm(IServiceProvider serviceProvider)
        {
            InitializeComponent();
            // The font is enlarged by a quarter, so an 8-point font becomes 10-point.
            Font = new Font(Font.FontFamily, Font.Size * 1.25f);
            // Controls[0] of a NumericUpDown is its up/down button pair; hiding it leaves only
            // typed entry, so values are checked in DpiNumericUpDownValidating.
            DpiNumericUpDown.Controls[0].Visible = false;

            // These boxes start disabled to match their unchecked checkboxes, and the
            // CheckedChanged handlers turn them on.
            PapelComboBox.Enabled =
                FrenteVersoComboBox.Enabled =
                    UsarAlimentadorAutomaticoComboBox.Enabled = false;

            Model = new TwainProfileModel { Description = "Perfil" };

            _scanners = new BindingList<TwainScannerModel>();
           
            // The Twain instance uses this form's handle and stays open until the constructor
            // ends, so it is still open while each TwainScannerModel is built.
            using var tw = new Twain(Handle);
            foreach (var scanner in tw.Sources())
                _scanners.Add(new TwainScannerModel(scanner, tw));

            // When the list is not empty, binding selects the first scanner and so runs
            // DispositivoComboBoxSelectedIndexChanged.
            DispositivoComboBox.DataSource = _scanners;
            // Each combo gets its own list: two combos bound to one list share its currency
            // manager, so choosing in one would move the other.
            FrenteVersoComboBox.DataSource = _flags;
            UsarAlimentadorAutomaticoComboBox.DataSource = _flags.ToList();
        }
      
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The form has AutoSize on, so asking for zero height makes it shrink to the height
            // its controls need.
            var size = Size;
            size.Height = 0;
            Size = size;
        }

        private void ExibirInterfaceCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            // A checked box disables every settings row. The paper row also stays off when the
            // device reported no sizes.
            var enabled = !((CheckBox)sender).Checked;

            PapelLabel.Enabled =
                PapelFlowLayoutPanel.Enabled =
                    enabled && PapelComboBox.DataSource != null;

            QualidadeLabel.Enabled =
                QualidadeComboBox.Enabled =
                    DpiLabel.Enabled =
                        DpiFlowLayoutPanel.Enabled =
                            FrenteVersoLabel.Enabled =
                                FrenteVersoFlowLayoutPanel.Enabled =
                                    UsarAlimentadorAutomaticoLabel.Enabled =
                                        UsarAlimentadorAutomaticoFlowLayoutPanel.Enabled =
                                            enabled;
        }

        /// <summary>
        /// An unchecked checkbox makes OkButtonClick store null for its setting.
        /// </summary>
        private void PapelCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            PapelComboBox.Enabled = ((CheckBox)sender).Checked;
        }

        private void DpiCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            DpiNumericUpDown.Enabled = ((CheckBox)sender).Checked;
        }

        private void FrenteVersoCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            FrenteVersoComboBox.Enabled = ((CheckBox)sender).Checked;
        }

        private void UsarAlimentadorAutomaticoCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            UsarAlimentadorAutomaticoComboBox.Enabled = ((CheckBox)sender).Checked;
        }

        private void DispositivoComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            _current = (TwainScannerModel)((ComboBox)sender).SelectedItem;

            if (_current == null)
            {
                return;
            }

            // The list is null when the device gives no sizes. For example, a null SupportedSize
            // leaves DataSource null and the paper row disabled.
            PapelComboBox.DataSource = _current.SupportedSize?.Values?.OrderBy(ob => ob).ToList();

            PapelLabel.Enabled =
            PapelFlowLayoutPanel.Enabled =
                PapelComboBox.DataSource != null && !ExibirInterfaceCheckBox.Checked;

            // The list is sorted the same way as the sizes and is also null when the device lists
            // no pixel types.
            QualidadeComboBox.DataSource = _current.PixelType?.Values?.OrderBy(ob => ob).ToList();

            // A device that reports no Y resolution keeps the value shown.
            int res = (int)(_current.YResolution?.Current ?? (float)DpiNumericUpDown.Value);
            // A device value outside the box's Minimum and Maximum would throw when assigned to
            // Value, so it is brought within them.
            DpiNumericUpDown.Value = Math.Max(DpiNumericUpDown.Minimum, Math.Min(DpiNumericUpDown.Maximum, res));
        }

        /// <summary>
        /// The controls are copied into _model in order. Only after every step succeeds does the
        /// dialog close with OK.
        /// </summary>
        private void OkButtonClick(object sender, EventArgs e)
        {
            try
            {
                _model.Description = DescricaoTextBox.Text;

                _model.ShowUi = ExibirInterfaceCheckBox.Checked;

                // SelectedItem is null when no scanner exists, and the box says so.
                var scanner = (TwainScannerModel)DispositivoComboBox.SelectedItem ?? throw new InvalidOperationException("Nenhum scanner foi selecionado.");
                _model.ScannerId = scanner.Id;
                _model.ScannerProductName = scanner.ProductName;

                // PapelComboBox has no ValueMember, so SelectedValue is the TwSs item itself.
                _model.SupportedSize = PapelCheckBox.Checked ? (TwSs?)PapelComboBox.SelectedValue : null;

                // When the device lists no pixel types, SelectedItem is null and the profile keeps its own.
                _model.PixelType = (TwPixelType?)QualidadeComboBox.SelectedItem ?? _model.PixelType;

                // Both axes get the same figure, parsed from the typed text, so "300" gives DpiX =
                // DpiY = 300f.
                _model.DpiY = _model.DpiX = DpiCheckBox.Checked ? float.Parse(DpiNumericUpDown.Text) : (float?)null;

                // SelectedValue is the Flag of the chosen _flags entry.
                _model.DuplexEnabled = FrenteVersoCheckBox.Checked ? (TwainFlag ?)FrenteVersoComboBox.SelectedValue : null;
                _model.FeederEnabled = UsarAlimentadorAutomaticoCheckBox.Checked ? (TwainFlag ?)UsarAlimentadorAutomaticoComboBox.SelectedValue : null;
                _model.Deskew = CorrigirInclinacaoCheckBox.Checked;
                _model.Ocr = OcrCheckBox.Checked;
                _model.Rescanning = SolicitarNovoEscaneamentoCheckBox.Checked;
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // The dialog stays open, so another source or value can be chosen.
                Program.MessageBox(this, ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
            }
        }

        private void DpiNumericUpDownValidating(object sender, CancelEventArgs e)
        {
            var dpi = (NumericUpDown)sender;

            // No check is made before a scanner is chosen, or when the device lists no Y
            // resolutions.
            if (_current?.YResolution?.Values == null)
                return;

            // The value must match one of the device's resolutions after truncation to int. With
            // {150, 300, 600}, typing 400 cancels the change and keeps focus in the box.
            e.Cancel = !_current.YResolution.Values.Select(s => (int)s).Contains((int)dpi.Value);

            if (e.Cancel)
            {
                ScannerErrorProvider.SetError(dpi, "Valor inválido");
            }
            else
            {
                // Clear removes every error on the provider, and only this box ever gets one.
                ScannerErrorProvider.Clear();
            }
        }
    }
}
