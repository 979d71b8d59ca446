using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace LanguageInterface
{
    /// <summary>
    /// Texts of the licence dialogs from LicLanguage.ini: one [Language] section per language,
    /// KEY=text lines (';' starts a comment line).
    /// </summary>
    public sealed class ModuleLanguage
    {
        private static List<CLanguage> m_Languages = new List<CLanguage>();
        private static CLanguage m_SelectedLanguage = new CLanguage(string.Empty);

        public static List<CLanguage> Languages{
            get { return m_Languages; }
        }

        public static CLanguage SelectedLanguage{
            get { return m_SelectedLanguage; }
        }

        /// <summary>
        /// Loads every language of the file, in file order, and selects the one at the index. A
        /// missing file or index selects an empty language, so the callers' defaults show.
        /// </summary>
        public static void InitializeLanguages(string _iniFile, int _index){
            List<CLanguage> list = new List<CLanguage>();
            CLanguage current = null;
            if (File.Exists(_iniFile)){
                foreach (string l in File.ReadAllLines(_iniFile)){
                    string line = l.Trim();
                    int p = line.IndexOf('=');
                    if (line.StartsWith("[") && line.EndsWith("]")){
                        current = new CLanguage(line.Substring(1, line.Length - 2).Trim());
                        list.Add(current);
                    }
                    else if (current != null && p > 0 && !line.StartsWith(";"))
                        current.Values[line.Substring(0, p).Trim()] = line.Substring(p + 1).Trim();
                }
            }

            m_Languages = list;
            m_SelectedLanguage = (_index >= 0 && _index < list.Count) ? list[_index] : new CLanguage(string.Empty);
        }

        public static string GetValue(string _key, string _default = ""){
            return m_SelectedLanguage.GetValue(_key, _default);
        }

        public static void CercaControlli(Control _c){
            m_SelectedLanguage.CercaControlli(ref _c);
        }
    }

    public class CLanguage
    {
        private string m_Description;
        internal Dictionary<string, string> Values = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

        internal CLanguage(string _description){
            m_Description = _description;
        }

        public string Description{
            get { return m_Description; }
        }

        internal string GetValue(string _key, string _default){
            string v;
            if (_key != null && Values.TryGetValue(_key, out v)) return v;
            return _default;
        }

        /// <summary>
        /// Sets the text of the control and of all the controls it holds whose Tag is a key of
        /// this language; the others keep their text.
        /// </summary>
        public void CercaControlli(ref Control _c){
            string key = _c.Tag as string;
            string v;
            if (!string.IsNullOrEmpty(key) && Values.TryGetValue(key, out v)) _c.Text = v;
            foreach (Control child in _c.Controls){
                Control c = child;
                CercaControlli(ref c);
            }
        }
    }
}
