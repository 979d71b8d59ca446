/*
 * Checks ModuleCrypto's encodings of registration codes and ModuleLanguage's lookups against
 * LicLanguage.ini. The encoding tests compare fixed inputs with expected strings. The key test
 * scans source files for the keys they read and looks each one up in the shipped file's first
 * section. The last test writes its own ini, selects its second section and lets CercaControlli
 * set control texts by Tag. ModuleLanguage keeps its selection in static state, so that test
 * reloads the shipped file at index 0 in its finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ClassLicense;
using LanguageInterface;
using Xunit;

namespace XSpeedTool.Tests
{
    /// <summary>The encodings of the registration codes and the texts from LicLanguage.ini.</summary>
    [Collection("Licence")]
    public class LicenceTextTests
    {
        /// <summary>
        /// The compiler fills in this source file's path at build time, so the repository root can
        /// be found from it without relying on the output folder.
        /// </summary>
        static string SourceFile([CallerFilePath] string path = "") => path;

        static string Shipped => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LicLanguage.ini");

        [Fact]
        public void Base32Encode_FollowsRfc4648()
        {
            string[] plain = { "", "f", "fo", "foo", "foob", "fooba", "foobar" };
            // Each code pads to a multiple of eight characters with '='. For example, "f" is 8
            // bits, which gives two 5-bit symbols "MY" and then six padding characters.
            string[] coded = { "", "MY======", "MZXQ====", "MZXW6===", "MZXW6YQ=", "MZXW6YTB", "MZXW6YTBOI======" };
            Assert.Equal(coded, plain.Select(ModuleCrypto.Base32Encode));
        }

        [Fact]
        public void PhoneCode_IsBase64InDashedGroups()
        {
            Assert.Equal("Zm9vYmFy", ModuleCrypto.Base64Encode("foobar"));
            // FormatString cuts the text into groups of the given size joined by '-'. The last
            // group may be shorter, and no dash trails when the length divides evenly, as with 8
            // characters in groups of 4.
            Assert.Equal("ABCDE-FGHIJ-KL", ModuleCrypto.FormatString("ABCDEFGHIJKL", 5));
            Assert.Equal("ABCD-EFGH", ModuleCrypto.FormatString("ABCDEFGH", 4));
        }

        [Fact]
        public void LicLanguageIni_EnglishHoldsEveryKeyTheCodeReads()
        {
            // Goes two levels up from tests/XSpeedTool.Tests to the repository root.
            string root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourceFile()), "..", ".."));
            var sources = Directory.GetFiles(Path.Combine(root, "ClassLicense", "src"), "*.cs", SearchOption.AllDirectories)
                .Append(Path.Combine(root, "XSpeedTool", "src", "TallaLin", "Util", "LicenseManager.cs"));
            // Collects every quoted literal of the form LIC plus three digits or DALLAZA plus
            // digits; group 1 is the key without its quotes.
            var keys = sources.SelectMany(f => Regex.Matches(File.ReadAllText(f), "\"(LIC\\d{3}|DALLAZA\\d+)\"").Cast<Match>())
                .Select(m => m.Groups[1].Value).Distinct().ToList();
            ModuleLanguage.InitializeLanguages(Shipped, 0);
            Assert.Equal("English", ModuleLanguage.SelectedLanguage.Description);
            // Guards against a path or pattern that finds nothing, which would make the next
            // assertion pass with no keys checked.
            Assert.True(keys.Count > 40);
            // A null default makes GetValue return null only for a key missing from the selected
            // section.
            Assert.DoesNotContain(keys, k => ModuleLanguage.GetValue(k, null) == null);
        }

        [Fact]
        public void Languages_SelectedByIndex_SetControlTextsByTag_AndFallBackToTheDefault()
        {
            string ini = Path.GetTempFileName();
            try
            {
                // The file is written as UTF-16, with a comment line and two sections. The spaces
                // around "=" and after the LIC003 value check that keys and values are trimmed.
                File.WriteAllText(ini, "; comment\r\n[English]\r\nLIC003=Register Now\r\n[Italiano]\r\nLIC001=Software non registrato\r\nLIC003 = Registra ora \r\n", Encoding.Unicode);
                // Index 1 picks the second section, because Languages keeps the sections in file
                // order.
                ModuleLanguage.InitializeLanguages(ini, 1);
                Assert.Equal(new[] { "English", "Italiano" }, ModuleLanguage.Languages.Select(l => l.Description));
                Assert.Equal("Italiano", ModuleLanguage.SelectedLanguage.Description);
                // LIC005 is in neither section, so the given default comes back.
                Assert.Equal("fallback", ModuleLanguage.GetValue("LIC005", "fallback"));

                using (var form = new Form { Tag = "LIC001", Text = "x" })
                {
                    var box = new GroupBox();
                    var button = new Button { Tag = "LIC003", Text = "x" };
                    var other = new Label { Tag = "NOKEY", Text = "kept" };
                    box.Controls.Add(button);
                    form.Controls.Add(box);
                    form.Controls.Add(other);
                    // The button sits inside the group box, so a correct text shows that nested
                    // controls are searched. The label's Tag names no key, so its text must stay
                    // as it was.
                    ModuleLanguage.CercaControlli(form);
                    Assert.Equal("Software non registrato", form.Text);
                    Assert.Equal("Registra ora", button.Text);
                    Assert.Equal("kept", other.Text);
                }
            }
            finally
            {
                File.Delete(ini);
                ModuleLanguage.InitializeLanguages(Shipped, 0);
            }
        }
    }
}
