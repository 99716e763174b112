// Stand-in for the country web services named by appSettings CountryNameWebService and
// CountryDetailsWebService, on 127.0.0.1:8091. It answers an XML document whose text is a
// NewDataSet of Table rows: every country's Name, or with ?CountryName= that country's Name and
// CurrencyCode, taken from .NET's RegionInfo.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Security;
using System.Text;

class countries
{
    static void Main()
    {
        SortedDictionary<string, string> _currencies = new SortedDictionary<string, string>();
        foreach (CultureInfo _culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
        {
            try
            {
                RegionInfo _region = new RegionInfo(_culture.Name);
                _currencies[_region.EnglishName] = _region.ISOCurrencySymbol;
            }
            catch (ArgumentException) { }
        }
        HttpListener _listener = new HttpListener();
        _listener.Prefixes.Add("http://127.0.0.1:8091/");
        _listener.Start();
        while (true)
        {
            HttpListenerContext _context = _listener.GetContext();
            string _country = _context.Request.QueryString["CountryName"];
            StringBuilder _rows = new StringBuilder("<NewDataSet>");
            foreach (KeyValuePair<string, string> _pair in _currencies)
            {
                if (_country == null)
                    _rows.Append("<Table><Name>" + SecurityElement.Escape(_pair.Key) + "</Name></Table>");
                else if (_pair.Key == _country)
                    _rows.Append("<Table><Name>" + SecurityElement.Escape(_pair.Key) + "</Name><CurrencyCode>" + _pair.Value + "</CurrencyCode></Table>");
            }
            byte[] _body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><string>" + SecurityElement.Escape(_rows + "</NewDataSet>") + "</string>");
            _context.Response.ContentType = "text/xml";
            _context.Response.OutputStream.Write(_body, 0, _body.Length);
            _context.Response.Close();
        }
    }
}
