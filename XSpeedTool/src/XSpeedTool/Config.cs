/*
 * Holds the program's user settings and stores them as XML with XmlSerializer. LoadConfig reads a
 * file into a new instance, falling back to defaults when the file is missing or unreadable, and
 * SaveConfig writes the current values back. The path used is remembered in ConfigurationFile but
 * not written into the file. GetLanguageFromRegister reads an installer language number from the
 * Windows registry and looks it up in a language id list to get a language name.
 */
using System;
using System.IO;

using System.Xml.Serialization;

using Microsoft.Win32;

using TallaLin.Util;


namespace XSpeedTool
{
     [Serializable]   
    public class Config
    {
        /// <summary>
        /// Not set in the constructor, so a new Config starts as Expert, the 0 value.
        /// </summary>
        public enum eUsermode
        {
            Expert = 0,
            Advanced = 1,
        }

        public enum eProtocol
        {
            AsciiWrje = 0,
            Modbus = 1
        }

        /// <summary>
        /// Full registry path with the hive included, the form Registry.GetValue expects.
        /// </summary>
        public const string REG_LANG_KEYNAME = "HKEY_LOCAL_MACHINE\\Software\\Dallaza Lanvidex srl\\XSpeedTool";
        public const string REG_LANG_VALUENAME = "Installer Language";

        /// <summary>
        /// XmlSerializer does not write static fields, so these keep their coded values and are
        /// shared by all instances.
        /// </summary>
        public static int MAX_FILTERS = 3;
        public static int MAX_FILTERS_OLD = 3;

        private string _Language;
        private string _PortName;
        private int _Id;
        private int _Baud;

        public static string NET_PORT = "Net";
        public static string ETHERNET_FIELDBUS_PORT = "Ethernet Fieldbus";

        public static int MAX_ID = 31;

        private eUsermode _UserMode;
        private eProtocol _Protocol;

        private string _ConfigurationFile;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor and runs it before filling properties
        /// from the file. Elements missing from a file therefore keep these defaults: 9600 baud,
        /// Modbus and id 0.
        /// </summary>
        public Config()
        {
            _Language = "";
            _PortName = "";
            _Id = 0;
            _Baud = 9600;
            _Protocol = eProtocol.Modbus;
        }

        public string PortName
        {
            get { return _PortName; }
            set { _PortName = value; }
        }

        /// <summary>
        /// Left out of the XML; LoadConfig and SaveConfig set it from the path they are given.
        /// </summary>
        [XmlIgnore]
        public string ConfigurationFile
        {
            get { return _ConfigurationFile; }
            set { _ConfigurationFile = value; }
        }

        public string Language
        {
            get { return _Language; }
            set { _Language = value; }
        }

        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public int Baud
        {
            get { return _Baud; }
            set { _Baud = value; }
        }
        
        public eUsermode Usermode
        {
            get { return _UserMode; }
            set { _UserMode = value; }
        }

        public eProtocol Protocol
        {
            get { return _Protocol; }
            set { _Protocol = value; }
        }

        //static method
        public static Config LoadConfig( string config_file )
        {
            // Never returns null. A missing file or any read or parse error gives a default
            // instance, and the caller cannot tell which happened. The stream is closed in finally
            // on every path.
            FileStream fStream = null;
            try
            {
                FileInfo fi = new FileInfo( config_file );
                if (fi.Exists)
                {
                    fStream = new FileStream(config_file, FileMode.Open, FileAccess.Read);
                    XmlSerializer xmls = new XmlSerializer(typeof(Config));
                    Config machine_config = (Config)xmls.Deserialize(fStream);
                    machine_config.ConfigurationFile = config_file;
                    
                    return machine_config;
                }
                //return new instance whether the file doesn't exists
                else
                {
                    Config machine = new Config();
                    machine.ConfigurationFile = config_file;
                    return machine;
                }
            }
               catch (Exception )
            {
                Config machine = new Config();
                machine.ConfigurationFile = config_file;
                return machine;
            }
            finally
            {
                if (fStream != null)
                {
                    fStream.Close();
                }
            }
        }


        /// <summary>
        /// Creates or overwrites the file and returns false on any error instead of throwing. The
        /// path is stored in ConfigurationFile even when writing fails.
        /// </summary>
        public bool SaveConfig( string config_file )
        {
           
            FileStream fStream = null;
            _ConfigurationFile = config_file;

            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(Config));
                fStream = new FileStream(config_file, FileMode.Create);
                xs.Serialize( fStream, this);
                return true;
            }
            catch( Exception )
            {
                return false;
            }
            finally
            {
                if ( fStream != null )
                {
                    fStream.Close();
                }
            }
        }

        /// <summary>
        /// Returns the name of the first language whose id list contains the registry number. It
        /// returns an empty string when the key or value is missing, is not a string, does not
        /// parse as an integer, or matches no id.
        /// </summary>
        public string GetLanguageFromRegister( string ids_filepath )
        {
            // When the key exists but the value does not, the -1 default comes back as an int;
            // when the key is absent, the result is null. Both fail the string check below.
            object val = Microsoft.Win32.Registry.GetValue(REG_LANG_KEYNAME, REG_LANG_VALUENAME, -1);

            if ( val!= null && val.GetType() == typeof(string))
            {
                int lcid;
                
                // For example, a stored text of 1234 becomes 1234 and is compared with every id of
                // every language, and the first match wins.
                if (int.TryParse((string)val, out lcid))
                {
                    //released product
                    LanguageIds languageIds = LanguageIds.LoadLanguageIds( ids_filepath );

                    if (languageIds != null && languageIds.Lang.Count > 0)
                    {
                        foreach (LanguageId lang in languageIds.Lang)
                        {
                            foreach (int id in lang.Id)
                            {
                                if (id == lcid)
                                {
                                    //found
                                    return lang.Name;
                                }
                            }

                        }
                    }

                }
            }

            return "";
        }


    }
}
