/*
 * Small row and message types with no logic of their own. Their strings start as null, unlike
 * those of oCustomer and oSetup, so a fresh instance has null text until it is set or xData fills
 * it. xData finds the table by dropping the type's first letter, so oBank maps to prefix + Bank.
 */
using System;
using System.Collections.Generic;

namespace framework_business
{
    public class oRelease
    {
        public int recId { get; set; }
        public string versionNo { get; set; }
        public DateTime versionDate { get; set; }
        public string ReleaseNotes { get; set; }
        public bool isAvailable { get; set; }
    }

    public class oBusinessType
    {
        public int recId { get; set; }
        public string businessType { get; set; }
        public int sequence { get; set; }
        public bool isActive { get; set; }
    }

    public class oBank
    {
        public int recId { get; set; }
        public string BankName { get; set; }
    }

    public class oUser
    {
        public int recId { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public bool isSetup { get; set; }
    }

    public class oLicence
    {
        public string customerCode { get; set; }
    }

    public class oResult
    {
        public bool successful { get; set; }
    }

    public class oEmail
    {
        public string Subject { get; set; }
        public string toAddress { get; set; }
        public string fromAddress { get; set; }
        public string Body { get; set; }
        /// <summary>
        /// Starts as an empty list so communication.SendAnEmail can loop over it when nothing is
        /// attached; each entry is a file path handed to Attachment.
        /// </summary>
        public List<string> Attachments { get; set; } = new List<string>();
    }
}
