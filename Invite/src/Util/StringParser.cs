/*
 * Replaces HTML accent entities with the accented characters from the fixed WebDictionary table.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Invite.Util
{
    public static class StringParser
    {
        public static string Parse(Dictionary<string, string> dic, string stringToParse)
        {
            StringBuilder returnString = new StringBuilder(stringToParse);
            // Each key is replaced everywhere in the text, one key after another, so
            // "Se&ntilde;al" becomes "Señal"; text with no keys comes back unchanged.
            foreach (KeyValuePair<String, String> kvp in dic)
                returnString.Replace(kvp.Key, kvp.Value);
            return returnString.ToString();
        }

        public static Dictionary<string, string> WebDictionary
        {
            get
            {
                // A new dictionary is built on every read, so changes a caller makes to it do not
                // persist.
                return new Dictionary<string, string>
                {
                    { "&aacute;", "á" }, { "&eacute;", "é" }, { "&iacute;", "í" }, { "&oacute;", "ó" }, { "&uacute;", "ú" }, 
                    { "&Aacute;", "Á" }, { "&Eacute;", "É" }, { "&Iacute;", "Í" }, { "&Oacute;", "Ó" }, { "&Uacute;", "Ú" },
                    { "&ntilde;", "ñ" }, { "&Ntilde;", "Ñ" }
                };
            }
        }
    }
}
