/*
 * Static helpers for the web pages. They cover session checks on HttpContext.Current, decimal
 * formatting and VAT, folder and file I/O, XML loading into a DataSet, a time-zone list, random
 * codes and a text template merge. The merge takes two calls. BuildFieldCodeList turns an object's
 * public properties into {Name}/value pairs, and MergeHTMData then replaces each pair in the text,
 * in list order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Web;

namespace framework_library
{
    public static class utils
    {
        public static bool verifySession(string key)
        {
            // Needs a live request with session state; outside one, HttpContext.Current or its
            // Session is null and this throws.
            return HttpContext.Current.Session[key] != null;
        }

        public static void disposeSession(string key)
        {
            HttpContext.Current.Session.Remove(key);
        }

        public static string returnFormattedDecimal(string value, bool flag)
        {
            decimal _value = 0;
            // Text that doesn't parse leaves 0, so "abc" gives "0.00", while "12.3" gives "12.30";
            // parsing follows the current culture.
            decimal.TryParse(value, out _value);
            return _value.ToString("F2");
        }

        //  reverse: take the VAT out of an inclusive amount, else add it to an exclusive one
        public static decimal CalculateVAT(decimal rate, decimal amount, bool reverse)
        {
            // With rate 15, reverse on 115 gives 115 × 100 / 115 = 100, and forward on 100 gives
            // 100 × 115 / 100 = 115; the result is not rounded.
            return reverse ? amount * 100 / (100 + rate) : amount * (100 + rate) / 100;
        }

        public static void validateFolder(string path)
        {
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
        }

        public static void ConvertStringtoHTMLFile(string text, string path)
        {
            File.WriteAllText(path, text);
        }

        public static string ConvertHTMLFiletoString(string path)
        {
            return File.ReadAllText(path);
        }

        public static DataSet ConvertXMLToDataSet(string folder, string file)
        {
            DataSet _ds = new DataSet();
            // ReadXml infers the tables and columns from the XML itself; a missing file throws.
            _ds.ReadXml(Path.Combine(folder, file));
            return _ds;
        }

        public static bool ValidateDataSet(DataSet ds)
        {
            // Only the first table is checked, so a set whose first table is empty counts as
            // invalid even if later tables have rows.
            return ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0;
        }

        //  The machine's time zones as (id, "(UTC+hh:mm) id")
        public static List<KeyValuePair<string, string>> TimeZones()
        {
            List<KeyValuePair<string, string>> _zones = new List<KeyValuePair<string, string>>();
            foreach (TimeZoneInfo _zone in TimeZoneInfo.GetSystemTimeZones())
                _zones.Add(new KeyValuePair<string, string>(_zone.Id, string.Format("(UTC{0}{1:hh\\:mm}) {2}", _zone.BaseUtcOffset < TimeSpan.Zero ? "-" : "+", _zone.BaseUtcOffset, _zone.Id)));
            return _zones;
        }

        /// <summary>
        /// One shared instance, so calls in quick succession draw from one sequence instead of each
        /// new Random possibly starting from the same seed.
        /// </summary>
        private static Random random = new Random();

        public static string RandomString(int length, bool lowerCase)
        {
            string _chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", _result = "";
            // Draws from 36 uppercase letters and digits; lowerCase only affects the letters, so
            // length 4 could give "a7k2".
            for (int i = 0; i < length; i++) _result += _chars[random.Next(_chars.Length)];
            return lowerCase ? _result.ToLower() : _result;
        }

        //  The object's properties as field codes: {name} and its value
        public static List<KeyValuePair<string, string>> BuildFieldCodeList(object obj, bool flag)
        {
            List<KeyValuePair<string, string>> _codes = new List<KeyValuePair<string, string>>();
            foreach (PropertyInfo _property in obj.GetType().GetProperties())
                _codes.Add(new KeyValuePair<string, string>("{" + _property.Name + "}", Convert.ToString(_property.GetValue(obj, null))));
            return _codes;
        }

        public static void MergeHTMData(ref string text, List<KeyValuePair<string, string>> codes)
        {
            // Replacement is literal and case-sensitive, and it runs pair by pair, so a value that
            // itself contains a later code is replaced too.
            foreach (KeyValuePair<string, string> _code in codes) text = text.Replace(_code.Key, _code.Value);
        }
    }
}
