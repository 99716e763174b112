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
            return HttpContext.Current.Session[key] != null;
        }

        public static void disposeSession(string key)
        {
            HttpContext.Current.Session.Remove(key);
        }

        public static string returnFormattedDecimal(string value, bool flag)
        {
            decimal _value = 0;
            decimal.TryParse(value, out _value);
            return _value.ToString("F2");
        }

        //  reverse: take the VAT out of an inclusive amount, else add it to an exclusive one
        public static decimal CalculateVAT(decimal rate, decimal amount, bool reverse)
        {
            return reverse ? amount * 100 / (100 + rate) : amount * (100 + rate) / 100;
        }
    }
}
