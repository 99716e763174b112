//  Stand-in for the vendor's licence server, which can't be had here. It always refuses:
//  no licence carries a customer code and no validation is successful.
using System;
using framework_business;

namespace framework_library
{
    public static class licenceHandler
    {
        public static oLicence GetLicence(string licenceKey)
        {
            return new oLicence();
        }

        public static oResult ValidateLicence(string customer, string licenceKey, DateTime licenceDate, string code)
        {
            return new oResult();
        }
    }
}
