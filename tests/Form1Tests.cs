/*
 * Drives Form1 through its private controls, found by reflection, to check its start state, SN
 * validation for each printer and the files it writes. Open gives each test a fresh shown form
 * with no leftover apply.dat, and Apply picks the printer, types the SN and clicks Apply.
 * AnswerFolderDialog runs alongside that click to close any folder dialog. Results are read from
 * the message label, from whether apply.dat exists beside the program, and, for a good SN, from
 * the zip in the Personal folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Ionic.Zip;
using Xunit;

namespace PrinterSNUpdateApply.Tests
{
    // Runs Form1 in a real window (under xvfb-run on Mono), through its own handlers as the program joins them.
    public class Form1Tests
    {
        /// <summary>
        /// Form1 writes apply.dat here when it accepts an SN, so the tests treat its existence as
        /// the sign that validation passed.
        /// </summary>
        static readonly string ApplyDat = Application.StartupPath + "/apply.dat";

        // Form1 packs the update tool from beside the program; under the test host that is the host's folder.
        static Form1Tests()
        {
            File.Copy("PrinterSNUpdateTool.exe", Application.StartupPath + "/PrinterSNUpdateTool.exe", true);
        }

        static Form1 Open()
        {
            Form1 form = new Form1();
            form.Show();
            // Deleted after the form opens, so a file left by an earlier test cannot make a
            // rejection look like an acceptance.
            File.Delete(ApplyDat);
            return form;
        }

        static T Get<T>(Form1 form, string name)
        {
            // Reads private fields by name; a misspelt name makes GetField return null, and the
            // call then throws.
            return (T)typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        // Chooses the printer, types the SN and clicks Apply; a folder dialog that opens is answered as ok says.
        static Label Apply(Form1 form, string printerName, string sn, bool ok = false)
        {
            Get<ComboBox>(form, "cb_PrinterName").SelectedItem = printerName;
            Get<TextBox>(form, "txt_PrinterSN").Text = sn;
            // The timer must be running before the click, because PerformClick does not return
            // while the modal dialog is open. Disposing the timer afterwards stops the polling
            // when no dialog appeared.
            using (AnswerFolderDialog(ok))
                Get<Button>(form, "btn_Apply").PerformClick();
            return Get<Label>(form, "lbl_Message");
        }

        // Answers the folder dialog: OK on the "Personal" folder, or Cancel.
        static Timer AnswerFolderDialog(bool ok)
        {
            // A Windows Forms timer ticks on the UI thread, which the modal dialog keeps pumping,
            // so the handler can reach the dialog's controls.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Browse For Folder");
                if (dialog == null)
                    return;
                // Stopped before clicking, so a later tick cannot act on the closing dialog again.
                timer.Stop();
                if (ok)
                {
                    TreeView tree = dialog.Controls.OfType<TreeView>().Single();
                    // Nodes[0] is the tree's root, and Personal must occur exactly once among its
                    // children.
                    tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Personal");
                }
                dialog.Controls.OfType<Button>().Single(b => b.Text == (ok ? "OK" : "Cancel")).PerformClick();
            };
            timer.Start();
            return timer;
        }

        [Fact]
        public void Start_ShowsSixPrinterNamesSnFieldAndDisabledApply()
        {
            using (Form1 form = Open())
            {
                Assert.Equal("Printer SN Update Apply", form.Text);
                Assert.Equal(6, Get<ComboBox>(form, "cb_PrinterName").Items.Count);
                Assert.True(Get<TextBox>(form, "txt_PrinterSN").Visible);
                Button apply = Get<Button>(form, "btn_Apply");
                Assert.Equal("Apply and Generate Tool", apply.Text);
                Assert.False(apply.Enabled);
            }
        }

        [Fact]
        public void TypingSn_EnablesApply()
        {
            using (Form1 form = Open())
            {
                Get<TextBox>(form, "txt_PrinterSN").Text = "3";
                Assert.True(Get<Button>(form, "btn_Apply").Enabled);
            }
        }

        [Fact]
        public void Apply_SnNot18Long_ShowsRedLengthErrorAndWritesNothing()
        {
            using (Form1 form = Open())
            {
                // This is 17 characters, 6 of prefix plus 11 digits, which is one short of the
                // required 18.
                Label message = Apply(form, "da Vinci nano", "3FNAXP12345678901");
                Assert.Equal("SN length should be 18 characters, please check!", message.Text);
                Assert.Equal(Color.Red, message.ForeColor);
                Assert.False(File.Exists(ApplyDat));
            }
        }

        [Theory]
        [InlineData("da Vinci miniMaker", "3FM1WP")]
        [InlineData("da Vinci Mini w", "3FM3WP")]
        [InlineData("da Vinci mini w+", "3FNAWP")]
        [InlineData("da Vinci nano w", "3FNAXP")]
        [InlineData("da Vinci nano", "3F1JOP")]
        [InlineData("da Vinci Jr. 1.0", "3FM1XP")]
        [InlineData(null, "3FNAXP")]
        public void Apply_SnOfAnotherPrinter_ShowsRedNameErrorAndWritesNothing(string printerName, string otherPrefix)
        {
            using (Form1 form = Open())
            {
                // The prefix plus 12 digits gives 18 characters, so only the prefix mismatch can
                // fail. The null row selects no printer at all.
                Label message = Apply(form, printerName, otherPrefix + "000000000001");
                Assert.Equal("Printer Name or SN error, please check!", message.Text);
                Assert.Equal(Color.Red, message.ForeColor);
                Assert.False(File.Exists(ApplyDat));
            }
        }

        [Theory]
        [InlineData("3FM1WP000000000001")]
        [InlineData("3FM1JP000000000001")]
        public void Apply_MiniWTakesBothPrefixes(string sn)
        {
            using (Form1 form = Open())
            {
                Apply(form, "da Vinci Mini w", sn);
                // Any folder dialog is cancelled here, so the file's existence shows that
                // apply.dat is written before the folder is asked for.
                Assert.True(File.Exists(ApplyDat));
            }
        }

        [Fact]
        public void Apply_GoodSn_SavesZipWithToolAndEncryptedSn()
        {
            const string sn = "3FM3WP000000000042";
            string zipPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), sn + ".zip");
            // Removed first, so a zip left by an earlier run cannot pass the test.
            File.Delete(zipPath);
            try
            {
                using (Form1 form = Open())
                {
                    Label message = Apply(form, "da Vinci mini w+", sn, true);
                    Assert.Equal("Successfully!", message.Text);
                    Assert.Equal(Color.Black, message.ForeColor);
                }

                using (ZipFile zip = ZipFile.Read(zipPath))
                using (MemoryStream data = new MemoryStream())
                {
                    Assert.True(zip.ContainsEntry("PrinterSNUpdateTool.exe"));
                    zip["apply.dat"].Extract(data);
                    data.Position = 0;
                    // ReadString expects a length-prefixed string, the form that
                    // BinaryWriter.Write(string) produces.
                    string encrypted = new BinaryReader(data, Encoding.UTF8).ReadString();
                    MethodInfo decrypt = typeof(Form1).GetMethod("AesDecryptBase64", BindingFlags.Static | BindingFlags.NonPublic);
                    // Decrypting the stored text with this key through the private static method
                    // must give back the typed SN.
                    Assert.Equal(sn, decrypt.Invoke(null, new object[] { encrypted, "YOUR_CRYPTO_KEY" }));
                }
            }
            finally
            {
                File.Delete(zipPath);
            }
        }
    }
}
