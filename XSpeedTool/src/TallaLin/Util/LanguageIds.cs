/*
 * An XML-serializable list of language entries, each pairing a name with a list of integer ids.
 * LoadLanguageIds returns null when the file is missing or any read or deserialization error
 * occurs. Save returns false on any error, and Test writes a sample file with two entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace TallaLin.Util
{
    [Serializable]
    public class LanguageId
    {
        string _Name;
        List<int> _Id;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public List<int> Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        /// <summary>
        /// Starts with an empty id list, so callers such as Test can Add straight away.
        /// </summary>
        public LanguageId()
        {
            _Id = new List<int>();
        }
    }

    [Serializable]
    public class LanguageIds
    {
        List<LanguageId> _Lang;

        public List<LanguageId> Lang
        {
            get { return _Lang; }
            set { _Lang = value; }
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor, and this one also makes Lang
        /// usable at once.
        /// </summary>
        public LanguageIds()
        {
            _Lang = new List<LanguageId>();
        }

        public static LanguageIds LoadLanguageIds(string filepath)
        {
            LanguageIds lids = null;

            if (File.Exists(filepath))
            {
                FileStream fs = null;
                try
                {
                    // FileShare.Read lets other readers open the file while it is being
                    // deserialized.
                    fs = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    XmlSerializer xml = new XmlSerializer(typeof(LanguageIds));
                    lids = (LanguageIds)xml.Deserialize(fs);
                }
                catch (Exception) { }
                finally
                {
                    if (fs != null)
                        fs.Close();
                }
            }
            return lids;
        }

        public bool Save(string filepath)
        {
            FileStream fs = null;
            try
            {
                XmlSerializer xml = new XmlSerializer(typeof(LanguageIds));
                // FileMode.Create truncates an existing file before writing.
                fs = new FileStream(filepath, FileMode.Create);
                xml.Serialize(fs, this);
                return true;
            }
            catch (Exception) { return false; }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }

        public static void Test(string filepath)
        {
            LanguageIds lids = new LanguageIds();
            LanguageId l1 = new LanguageId();
            l1.Name = "Italiano";
            l1.Id.Add(0x00000410);
            l1.Id.Add(0x00000810);        
            lids.Lang.Add(l1);
            LanguageId l2 = new LanguageId();
            l2.Name = "English";
            l2.Id.Add(0x00000409);        
            l2.Id.Add(0x00000809);
            lids.Lang.Add(l2);
            lids.Save(filepath);
        }
    }
}
