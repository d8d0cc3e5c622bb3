/*
 * Drives the program's Options window through ProgramRunner, reading and setting private controls
 * by reflection and clicking its toolbar buttons, then checks the bound lists of allowed origins
 * and scanner profiles. A click that opens a dialog or message box is started with Post, so the
 * test thread stays free to find the dialog or answer the box with Answer. Plain control changes
 * go through the blocking Invoke. Scanner tests point Twain.SourcesVariable at a folder whose
 * subfolders show up as devices. The last two tests check that both lists survive Sair and a new
 * start, and that separate ConfiguracaoService instances sharing one file keep each other's keys.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cydebex.Interop.Forms;
using Cydebex.Interop.Models;
using Cydebex.Interop.Services;
using Xunit;

namespace Cydebex.Interop.Tests
{
    public class OptionsTests
    {
        /// <summary>
        /// Reads a private instance field by name. It is needed for ScannerForm's controls because
        /// ProgramRunner.Field only reads from the main form. A wrong name makes GetField return
        /// null, so the test fails with a NullReferenceException rather than an assertion.
        /// </summary>
        private static T Get<T>(object target, string name) => (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

        /// <summary>
        /// Makes two empty device folders under the shared Home and returns their parent.
        /// CreateDirectory does nothing for a folder that already exists, so later tests reuse the
        /// same folders. The tests expect the devices listed in folder-name order, "Scanner A" then
        /// "Scanner B".
        /// </summary>
        private static string TwoSources()
        {
            var folder = Path.Combine(ProgramRunner.Home, "scanners");
            Directory.CreateDirectory(Path.Combine(folder, "Scanner A"));
            Directory.CreateDirectory(Path.Combine(folder, "Scanner B"));
            return folder;
        }

        /// <summary>
        /// Fills the URL box and the Allowed checkbox, then clicks add, all in one blocking
        /// UI-thread call. The 0 is only there because Invoke needs a result. A URL that makes add
        /// show a message box would block this call, so such a caller must wrap it in Post.
        /// </summary>
        private static void AddOrigin(ProgramRunner runner, string url, bool allowed) => runner.Invoke(form =>
        {
            runner.Field<TextBox>("UrlTextBox").Text = url;
            runner.Field<CheckBox>("PermitidoCheckBox").Checked = allowed;
            runner.Field<ToolStripButton>("AllowOriginAddToolStripButton").PerformClick();
            return 0;
        });

        /// <summary>
        /// Picks the field by type: AllowOriginModel reads _allowOrigin and any other type reads
        /// _scanners. It returns the list object the form holds at that moment. Later Wait calls
        /// poll that same object, so they see the rows the form adds or removes.
        /// </summary>
        private static BindingList<T> List<T>(ProgramRunner runner) => runner.Invoke(form => Get<BindingList<T>>(form, typeof(T) == typeof(AllowOriginModel) ? "_allowOrigin" : "_scanners"));

        /// <summary>
        /// Clicks a toolbar button that opens ScannerForm and returns the form.
        /// </summary>
        private static ScannerForm OpenScanner(ProgramRunner runner, string button)
        {
            // Posted rather than invoked, so the test thread is not held by the click and can poll
            // with Dialog for the ScannerForm the click opens.
            runner.Post(form => runner.Field<ToolStripButton>(button).PerformClick());
            return runner.Dialog<ScannerForm>();
        }

        /// <summary>
        /// Sets the current cell to the row's first cell. The delete and edit buttons act on that
        /// row in the tests below. A row index past the grid's rows throws.
        /// </summary>
        private static void SelectRow(ProgramRunner runner, string grid, int row) => runner.Invoke(form =>
        {
            var view = runner.Field<DataGridView>(grid);
            view.CurrentCell = view.Rows[row].Cells[0];
            return 0;
        });

        [Fact]
        public void OriginIsAddedAndDeletedOnSimOnly()
        {
            using (var runner = new ProgramRunner())
            {
                runner.OpenOptions();
                AddOrigin(runner, "https://app.example.com", true);

                var origins = List<AllowOriginModel>(runner);
                Assert.Equal(new Uri("https://app.example.com"), origins.Single().Url);
                Assert.True(origins.Single().Allowed);
                // The grid must show exactly the one row, and its Allowed column must stay
                // editable.
                Assert.True(runner.Invoke(form => runner.Field<DataGridView>("AllowOriginDataGridView").Rows.Count == 1 && !runner.Field<DataGridView>("AllowOriginDataGridView").Columns["AllowedCheckBoxColumn"].ReadOnly));

                SelectRow(runner, "AllowOriginDataGridView", 0);
                runner.Post(form => runner.Field<ToolStripButton>("AllowOriginDelToolStripButton").PerformClick());
                // Answer returns the box's label texts joined with spaces. It waits until the box
                // has closed, so the Single check right after already sees the effect of answering
                // No.
                Assert.Contains("Tem certeza que deseja excluir esta origem?", runner.Answer(DialogResult.No));
                Assert.Single(origins);

                // A second click asks again, and this time Yes removes the origin. The removal is
                // polled because it may land after the box closes.
                runner.Post(form => runner.Field<ToolStripButton>("AllowOriginDelToolStripButton").PerformClick());
                runner.Answer(DialogResult.Yes);
                ProgramRunner.Wait(() => origins.Count == 0);
            }
        }

        [Fact]
        public void EmptyUrlAddsNothingAndInvalidUrlShowsItsError()
        {
            using (var runner = new ProgramRunner())
            {
                runner.OpenOptions();
                // An empty URL is dropped without any message box, so the blocking AddOrigin
                // returns.
                AddOrigin(runner, "", true);
                Assert.Empty(List<AllowOriginModel>(runner));

                // An invalid URL makes add show an error box. The call is posted so the blocking
                // Invoke inside AddOrigin cannot stop this thread from answering the box. The
                // error text must mention URI in any letter case, and the list must stay empty.
                runner.Post(form => AddOrigin(runner, "not a url", true));
                Assert.Contains("URI", runner.Answer(DialogResult.OK), StringComparison.OrdinalIgnoreCase);
                Assert.Empty(List<AllowOriginModel>(runner));
            }
        }

        [Fact]
        public void ScannerProfileIsAddedEditedAndDeleted()
        {
            // Set before the runner starts, so the program sees the two fake devices.
            Environment.SetEnvironmentVariable(Twain.SourcesVariable, TwoSources());
            using (var runner = new ProgramRunner())
            {
                runner.OpenOptions();
                var scanner = OpenScanner(runner, "ScannerAddToolStripButton");
                runner.Invoke(form =>
                {
                    var devices = Get<ComboBox>(scanner, "DispositivoComboBox");
                    // Devices come from the subfolders, in name order. Paper sizes, pixel types
                    // and a DPI default of 200 are filled before any choice is made.
                    Assert.Equal(new[] { "Scanner A", "Scanner B" }, devices.Items.Cast<TwainScannerModel>().Select(s => s.ProductName));
                    Assert.Contains(TwSs.A4, Get<ComboBox>(scanner, "PapelComboBox").Items.Cast<TwSs>());
                    Assert.Contains(TwPixelType.Gray, Get<ComboBox>(scanner, "QualidadeComboBox").Items.Cast<TwPixelType>());
                    Assert.Equal(200, Get<NumericUpDown>(scanner, "DpiNumericUpDown").Value);

                    // Index 1 is "Scanner B".
                    devices.SelectedIndex = 1;
                    Get<TextBox>(scanner, "DescricaoTextBox").Text = "Digitalizar";
                    Get<CheckBox>(scanner, "FrenteVersoCheckBox").Checked = true;
                    Get<CheckBox>(scanner, "UsarAlimentadorAutomaticoCheckBox").Checked = true;
                    Get<ComboBox>(scanner, "FrenteVersoComboBox").SelectedValue = TwainFlag.Yes;
                    // Checking the feeder box leaves its combo at its Question default, while the
                    // duplex combo takes the Yes set above.
                    Assert.Equal(TwainFlag.Question, Get<ComboBox>(scanner, "UsarAlimentadorAutomaticoComboBox").SelectedValue);
                    Get<Button>(scanner, "OkButton").PerformClick();
                    return 0;
                });

                var profiles = List<TwainProfileModel>(runner);
                // OK closes the form before the list changes, so the new profile is polled for.
                ProgramRunner.Wait(() => profiles.Count == 1);
                var profile = profiles[0];
                // Choosing the second device, "Scanner B", stores ScannerId 2 together with its
                // product name.
                Assert.Equal(("Digitalizar", "Scanner B", 2, TwainFlag.Yes, TwainFlag.Question), (profile.Description, profile.ScannerProductName, profile.ScannerId, profile.DuplexEnabled, profile.FeederEnabled));

                SelectRow(runner, "ScannerDataGridView", 0);
                scanner = OpenScanner(runner, "ScannerEditToolStripButton");
                runner.Invoke(form =>
                {
                    Assert.Equal("Digitalizar", Get<TextBox>(scanner, "DescricaoTextBox").Text);
                    // The edit form opens on the stored profile, with the device combo back on
                    // "Scanner B".
                    Assert.Equal("Scanner B", ((TwainScannerModel)Get<ComboBox>(scanner, "DispositivoComboBox").SelectedItem).ProductName);
                    Get<TextBox>(scanner, "DescricaoTextBox").Text = "Cancelado";
                    Get<Button>(scanner, "CancelarButton").PerformClick();
                    return 0;
                });
                // After Cancel the form is waited out of view, then the profile must still hold
                // its old description, so the typed "Cancelado" was never written to it.
                ProgramRunner.Wait(() => !runner.Invoke(form => scanner.Visible));
                Assert.Equal("Digitalizar", profile.Description);

                scanner = OpenScanner(runner, "ScannerEditToolStripButton");
                runner.Invoke(form =>
                {
                    // Switches to the first device, "Scanner A", and renames the profile.
                    Get<ComboBox>(scanner, "DispositivoComboBox").SelectedIndex = 0;
                    Get<TextBox>(scanner, "DescricaoTextBox").Text = "Alterado";
                    Get<Button>(scanner, "OkButton").PerformClick();
                    return 0;
                });
                ProgramRunner.Wait(() => profile.Description == "Alterado");
                // The edit changes the same object in place; it adds no second profile.
                Assert.Same(profile, profiles.Single());
                Assert.Equal("Scanner A", profile.ScannerProductName);
                // The grid's first cell shows the new name, so the grid redraws from the changed
                // object.
                Assert.Equal("Alterado", runner.Invoke(form => runner.Field<DataGridView>("ScannerDataGridView").Rows[0].Cells[0].FormattedValue));

                runner.Post(form => runner.Field<ToolStripButton>("ScannerDelToolStripButton").PerformClick());
                // Like the origins, profile deletion asks first. No keeps the profile and Yes
                // removes it.
                Assert.Contains("Tem certeza que deseja excluir este perfil?", runner.Answer(DialogResult.No));
                Assert.Single(profiles);
                runner.Post(form => runner.Field<ToolStripButton>("ScannerDelToolStripButton").PerformClick());
                runner.Answer(DialogResult.Yes);
                ProgramRunner.Wait(() => profiles.Count == 0);
            }
        }

        [Fact]
        public void OkWithNoSourceShowsTheErrorInTheMessageBox()
        {
            // The folder "no-scanners" is never created, so the device list is empty.
            Environment.SetEnvironmentVariable(Twain.SourcesVariable, Path.Combine(ProgramRunner.Home, "no-scanners"));
            using (var runner = new ProgramRunner())
            {
                runner.OpenOptions();
                var scanner = OpenScanner(runner, "ScannerAddToolStripButton");
                runner.Post(form => Get<Button>(scanner, "OkButton").PerformClick());
                // OK with no device selected shows this error, and no profile is saved.
                Assert.Contains("Nenhum scanner foi selecionado.", runner.Answer(DialogResult.OK));
                Assert.Empty(List<TwainProfileModel>(runner));
            }
        }

        [Fact]
        public void ListsAreThereAgainAfterSairAndANewStart()
        {
            Environment.SetEnvironmentVariable(Twain.SourcesVariable, TwoSources());
            using (var runner = new ProgramRunner())
            {
                runner.OpenOptions();
                AddOrigin(runner, "https://kept.example.com", false);
                var scanner = OpenScanner(runner, "ScannerAddToolStripButton");
                runner.Invoke(form => { Get<TextBox>(scanner, "DescricaoTextBox").Text = "Mantido"; Get<Button>(scanner, "OkButton").PerformClick(); return 0; });
                ProgramRunner.Wait(() => List<TwainProfileModel>(runner).Count == 1);
                // Exit must report that the program ended, so the first run is over before the
                // second reads the settings file.
                Assert.True(runner.Exit());
            }

            // clearSettings false keeps the file that the first run left.
            using (var runner = new ProgramRunner(clearSettings: false))
            {
                runner.OpenOptions();
                var origin = List<AllowOriginModel>(runner).Single();
                // Both the URL and the false Allowed flag must come back as they were saved.
                Assert.Equal((new Uri("https://kept.example.com"), false), (origin.Url, origin.Allowed));
                Assert.Equal("Mantido", List<TwainProfileModel>(runner).Single().Description);
            }
        }

        [Fact]
        public void EachConfiguracaoServiceKeepsTheOtherInstancesKeys()
        {
            // Starts from no file, so GetValue returns the default given for a missing key.
            File.Delete(ConfiguracaoService.FilePath);
            var profiles = new ConfiguracaoService();
            var origins = new ConfiguracaoService();
            Assert.Empty(profiles.GetValue("Scanner", new TwainProfileModel[0]));

            // Each instance sets only its own key.
            profiles.SetValue("Scanner", new[] { new TwainProfileModel { Description = "Perfil", SupportedSize = TwSs.A4, DpiX = 300, FeederEnabled = TwainFlag.No } });
            origins.SetValue("AllowOrigin", new[] { new AllowOriginModel { Url = new Uri("https://a.example.com"), Allowed = true } });
            // Both instances are disposed before a fresh one reads the file. That fresh instance
            // must find both keys, so the later write did not drop the earlier instance's key.
            profiles.Dispose();
            origins.Dispose();

            var read = new ConfiguracaoService();
            var profile = read.GetValue<TwainProfileModel[]>("Scanner", null).Single();
            // DpiX is compared as the float 300f. The SupportedSize and FeederEnabled enum values
            // must round-trip unchanged.
            Assert.Equal(("Perfil", TwSs.A4, 300f, TwainFlag.No), (profile.Description, profile.SupportedSize, profile.DpiX, profile.FeederEnabled));
            Assert.True(read.GetValue<AllowOriginModel[]>("AllowOrigin", null).Single().Allowed);
        }
    }
}
