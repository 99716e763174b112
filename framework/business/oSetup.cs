/*
 * Holds the company's setup row in the same plain-property shape as oCustomer. Every oCustomer
 * property also appears here. Setup adds licenceDate, gmtTimeZone, vatRegistered, vatRate and
 * logoUploaded. Because xData maps by property name, each property needs a matching column in the
 * setup table. A missing column makes SaveTyped return 0 and UpdateTyped return false.
 */
using System;

namespace framework_business
{
    //  The company's setup row (pal_Setup)
    public class oSetup
    {
        public int recId { get; set; }
        public string code { get; set; } = string.Empty;
        public string licenceKey { get; set; } = string.Empty;
        public DateTime licenceDate { get; set; }
        public string customer { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
        public string surname { get; set; } = string.Empty;
        public string tel { get; set; } = string.Empty;
        public string email { get; set; } = string.Empty;
        public string contactMobile { get; set; } = string.Empty;
        public string versionNo { get; set; } = string.Empty;
        public DateTime versionDate { get; set; }
        public string typeOfBusiness { get; set; } = string.Empty;
        public string country { get; set; } = string.Empty;
        public string countryCode { get; set; } = string.Empty;
        public string gmtTimeZone { get; set; } = string.Empty;
        public string postalStreet { get; set; } = string.Empty;
        public string postalSuburb { get; set; } = string.Empty;
        public string postalCity { get; set; } = string.Empty;
        public string postalCode { get; set; } = string.Empty;
        public bool vatRegistered { get; set; }
        public string vatRegistrationNumber { get; set; } = string.Empty;
        /// <summary>
        /// If this is passed to utils.CalculateVAT, it must be a percentage: 15 turns 100 into 115,
        /// while 0.15 would give 100.15.
        /// </summary>
        public decimal vatRate { get; set; }
        public string financialYearEnd { get; set; } = string.Empty;
        public string vatPeriodStartMonth { get; set; } = string.Empty;
        public string physicalStreet { get; set; } = string.Empty;
        public string physicalSuburb { get; set; } = string.Empty;
        public string physicalCity { get; set; } = string.Empty;
        public string physicalCode { get; set; } = string.Empty;
        public string bankName { get; set; } = string.Empty;
        public string bankAccountNumber { get; set; } = string.Empty;
        public string bankBranch { get; set; } = string.Empty;
        public string bankBranchCode { get; set; } = string.Empty;
        public string bankSwift { get; set; } = string.Empty;
        /// <summary>
        /// The tests expect this to be empty until a logo is stored, and then to hold the bare file
        /// name of the image saved under upload/image.
        /// </summary>
        public string logoUploaded { get; set; } = string.Empty;
        public DateTime dateUpdated { get; set; }
        public bool isActive { get; set; }
    }
}
