/*
 * Loads each font file found in a folder into its own private font collection at construction
 * time. GetFont then returns the matching family by file name without its extension, or null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;

namespace TallaLin.Util
{
    public class CustomFonts
    {
        string _FontsDir;
        List<string> _FontsNames;
        List<FontFamily> _FontFamilies;

        public CustomFonts(string fonts_path)
        {
            _FontsDir = fonts_path;
            LoadFonts();
        }

        void LoadFonts()
        {
            // Carica in memoria i font trovati nella cartella _FontsDir
            if (Directory.Exists(_FontsDir))
            {
                DirectoryInfo dir = new DirectoryInfo(_FontsDir);
                // The "*.*tf" pattern picks up files such as .ttf and .otf.
                FileInfo[] files = dir.GetFiles("*.*tf");
                if (files != null && files.Length > 0)
                {
                    // The lists are created only when files exist, so GetFont returns null for a
                    // missing or empty folder.
                    _FontsNames = new List<string>();
                    _FontFamilies = new List<FontFamily>();
                    foreach (FileInfo file in files)
                    {
                        bool ok = true;
                        PrivateFontCollection fontCollection = null;
                        try
                        {
                            fontCollection = new PrivateFontCollection();
                            fontCollection.AddFontFile(file.FullName);
                        }
                        catch (Exception) { ok = false; }
                        if (ok && fontCollection != null)
                        {
                            // The file name without its extension is the key that GetFont
                            // compares, case-sensitively.
                            _FontsNames.Add(file.Name.Substring(0, file.Name.Length - file.Extension.Length));
                            // Only the first family in each file is kept; the two lists stay
                            // aligned by index.
                            _FontFamilies.Add(fontCollection.Families[0]);
                        }
                    }
                }
            }
        }

        public FontFamily GetFont(string font_name)
        {
            if (_FontsNames != null && _FontsNames.Count > 0)
            {
                for (int i = 0; i < _FontsNames.Count; i++)
                {
                    if (_FontsNames[i] == font_name)
                    {
                        return _FontFamilies[i];
                    }
                }
            }
            return null;
        }
    }
}
