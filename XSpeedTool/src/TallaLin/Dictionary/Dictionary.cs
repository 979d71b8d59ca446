/*
 * Scans a folder for .ini language files, records every file whose first non-empty line is a
 * bracketed language name, and picks the one whose name matches the requested language, ignoring
 * case. Text resolves a label in three steps: the in-memory special texts first, then a fresh read
 * of the chosen file, and finally the default value; the pipe escapes are rewritten afterwards.
 * The scan runs only from the constructor, so setting Language or LanguageFolder later does not
 * change LanguageFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;

namespace TallaLin.Dictionary
{
    public class Dictionary
    {
        public class LanguageItem
        {
            public string LanguageName;
            public string LanguageFile;
            public string FlagFile;

            public LanguageItem() { }            
        }

        public class TextItem
        {
            public string Label;
            public string Value;

            public TextItem(string label, string value)
            {
                Label = label;
                Value = value;
            }
        }

        string _Language;
        string _LanguageFolder;
        string _LanguageFile;
        /// <summary>
        /// Stays null rather than empty when no .ini file has a valid header, so callers of
        /// AvailableLanguage must check for null.
        /// </summary>
        List<Dictionary.LanguageItem> _AvailableLanguage;
        /// <summary>
        /// Created on the first AddSpecialText call; entries here take precedence over the language
        /// file.
        /// </summary>
        List<Dictionary.TextItem> _SpecialTexts;       

        public Dictionary(string language_folder, string language)
        {
            _Language = language;
            _LanguageFolder = language_folder;
            SearchLanguageFile();            
        }

        void SearchLanguageFile()
        {
            // An empty path makes Text skip the file and fall back to the default value.
            _LanguageFile = "";
            if (_LanguageFolder != "" && Directory.Exists(_LanguageFolder))
            {
                // Matches a header such as "[English]" with optional spaces around it; the greedy
                // group runs to the last closing bracket on the line.
                Regex reg_lang = new Regex(@"^[\x20]*\[(?<lang>[\w\W]+)\][\x20]*$");
                // The flag line must start exactly with FLAG=" with no leading spaces, and the
                // value must not be empty.
                Regex reg_flag = new Regex("^FLAG=\"(?<value>.+)\"$");                    
                DirectoryInfo dir =  new DirectoryInfo(_LanguageFolder);
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files)
                {
                    if (file.Extension.ToLowerInvariant() == ".ini")
                    {
                        // The StreamReader reads the file as UTF-16 little-endian unless a byte
                        // order mark names another encoding.
                        StreamReader strmrdr = new StreamReader(file.FullName, Encoding.Unicode);
                        string line;
                        // Skips empty lines only; a line holding just spaces counts as content and
                        // will fail the header match.
                        do { line = strmrdr.ReadLine(); } while (line != null && line.Length == 0);
                        if (line != null && line.Length > 0)
                        {
                            Match m = reg_lang.Match(line);
                            if (m.Success)
                            {
                                string l = m.Groups["lang"].Value;
                                Dictionary.LanguageItem langItem = new Dictionary.LanguageItem();
                                langItem.LanguageName = l;
                                langItem.LanguageFile = file.FullName;
                                langItem.FlagFile = "";
                                // The flag is looked for only on the next non-empty line after the
                                // header; a FLAG line anywhere else is ignored.
                                do { line = strmrdr.ReadLine(); } while (line != null && line.Length == 0);
                                if (line != null && line.Length > 0)
                                {
                                    m = reg_flag.Match(line);
                                    if (m.Success)
                                    {
                                        string f = m.Groups["value"].Value;                                       
                                        if (File.Exists(_LanguageFolder + @"\Flags\" + f))
                                        {
                                            try
                                            {
                                                // The bitmap is loaded only to prove the file is a
                                                // readable image; if loading throws, FlagFile stays
                                                // empty.
                                                Bitmap bmp = new Bitmap(_LanguageFolder + @"\Flags\" + f);
                                                langItem.FlagFile = _LanguageFolder + @"\Flags\" + f;
                                            }
                                            catch (Exception) { langItem.FlagFile = ""; } 
                                        }
                                    }
                                }
                                if (_AvailableLanguage == null)
                                    _AvailableLanguage = new List<Dictionary.LanguageItem>();
                                _AvailableLanguage.Add(langItem);
                                // If several files carry the same language name, the last one
                                // enumerated becomes the active file.
                                if (l.ToLowerInvariant() == _Language.ToLowerInvariant())
                                {
                                    _LanguageFile = file.FullName;
                                }
                            }
                        }
                        strmrdr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Precedence is special text, then the file entry, then defvalue. A special text is
        /// returned as is, while file values and defvalue both go through the pipe rewriting below.
        /// </summary>
        public string Text(string label, string defvalue)
        {
            string val = defvalue;

            if (_SpecialTexts != null && _SpecialTexts.Count > 0)
            {
                foreach (Dictionary.TextItem ti in _SpecialTexts)
                {
                    // Compares labels ignoring case, and the first special text added wins.
                    if (ti.Label.ToUpperInvariant() == label.ToUpperInvariant())
                    {
                        return ti.Value;
                    }
                }
            }

            if (_LanguageFile != "")
            {                
                // For KEY="Hello" the label is KEY and the value is Hello. An entry with empty
                // quotes does not match, so it falls back to defvalue.
                Regex reg = new Regex(@"^(?<label>.+)=""(?<value>.+)""$");                
                // The file is opened again on every call, so edits to it show up without
                // reloading.
                StreamReader strmrdr = new StreamReader(_LanguageFile, Encoding.Unicode);
                string line;
                while ((line = strmrdr.ReadLine()) != null)
                {
                    Match m = reg.Match(line);
                    if (m.Success)
                    {
                        string l = m.Groups["label"].Value;
                        string v = m.Groups["value"].Value;
                        if (l.ToUpperInvariant() == label.ToUpperInvariant())
                        {
                            val = v;
                            // The first matching line wins, so later duplicates of a label are
                            // ignored.
                            break;
                        }
                    }
                }
                strmrdr.Close();
            }

            // "||" becomes "|", a single "|" before a character becomes a line break, and a
            // trailing single "|" is dropped. For example "A|B||C|" becomes "A", newline, "B|C".
            if (val != "")
            {
                string newval = "";
                bool processnext = false;

                for (int i = 0; i < val.Length; i++)
                {
                    if (val[i] == '|')
                    {
                        if (processnext)
                        {
                            processnext = false;
                            newval += "|";
                        }
                        else
                        {
                            processnext = true;
                        }
                    }
                    else
                    {
                        if (processnext)
                        {
                            processnext = false;
                            newval += "\n";
                        }
                        newval += val[i].ToString();
                    }
                }
                val = newval;
            }

            return val;
        }
        
        public string Language
        {
            get { return _Language; }
            set { _Language = value; }
        }

        public string LanguageFile
        {
            get { return _LanguageFile; }
            // Setting this directly bypasses the folder scan; Text reads whatever path is stored
            // here.
            set { _LanguageFile = value; }
        }

        public string LanguageFolder
        {
            get { return _LanguageFolder; }
            set { _LanguageFolder = value; }
        }

        public List<Dictionary.LanguageItem> AvailableLanguage
        {
            get { return _AvailableLanguage; }
        }

        /// <summary>
        /// Null items are ignored. Duplicate labels are kept, but only the earliest one is ever
        /// returned by Text.
        /// </summary>
        public void AddSpecialText(Dictionary.TextItem item)
        {
            if (item != null)
            {
                if (_SpecialTexts == null)
                    _SpecialTexts = new List<Dictionary.TextItem>();
                _SpecialTexts.Add(item);
            }
        }
    }    
}
