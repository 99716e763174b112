/*
 * Rows for items that can be sold, their types and tariff rates, which xData maps to prefix +
 * SalesItem, SalesItemType and TariffRate.
 */
namespace framework_business
{
    public class oSalesItem
    {
        public int recId { get; set; }
        public string code { get; set; }
        public string description { get; set; }
        public int itemType { get; set; }
        public string comments { get; set; }
        public string unitMeasure { get; set; }
        public decimal BuyPriceExcl { get; set; }
        public decimal SellPriceExcl { get; set; }
        /// <summary>
        /// Nothing in these types defaults, so code, description and the other strings are null
        /// until they are set.
        /// </summary>
        public decimal SellPriceIncl { get; set; }
    }

    public class oSalesItemType
    {
        public int recId { get; set; }
        public string itemType { get; set; }
        public bool isActive { get; set; }
    }

    public class oTariffRate
    {
        public int recId { get; set; }
        public string procedureCode { get; set; }
    }
}
