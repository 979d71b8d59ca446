/*
 * A serializable pair that links a language identifier string to its display text; both values are
 * plain get/set properties and are left null by the parameterless constructor.
 */
using System;

namespace TallaLin.Dictionary
{
    [Serializable]
    public class LanguagePair
    {
        string _LanguageId;
        string _LanguageText;

        public LanguagePair()
        {
        }

        public LanguagePair(string language_id, string language_text)
        {
            _LanguageId = language_id;
            _LanguageText = language_text;
        }

        public string LanguageId
        {
            get { return _LanguageId; }
            set { _LanguageId = value; }
        }

        public string LanguageText
        {
            get { return _LanguageText; }
            set { _LanguageText = value; }
        }
    }
}
