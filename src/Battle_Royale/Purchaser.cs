/*
 * Keeps a fixed table of store products keyed by product id, with shown prices and analytics
 * values. BuyProductID starts a store purchase and reports revenue to analytics only when the
 * purchase succeeds.
 */
using System.Collections.Generic;

namespace Battle_Royale
{
    public class Purchaser
    {
        private class Product
        {
            public string price;
            public string fakePrice;
            public string currency;
            public string revenue;
        }

        /// <summary>
        /// A single product; the currency and revenue strings are passed to analytics as they
        /// stand.
        /// </summary>
        private readonly Dictionary<string, Product> products = new Dictionary<string, Product>
        {
            { "com.lastonestanding.starter_pack", new Product { price = "$1.99", fakePrice = "$4.99", currency = "USD", revenue = "1.99" } },
        };

        public string GetPrice(string id)
        {
            // An id not in the table throws KeyNotFoundException, as in the other lookups.
            return products[id].price;
        }

        /// <summary>
        /// The old price shown crossed out beside the offer.
        /// </summary>
        public string GetFakePrice(string id)
        {
            return products[id].fakePrice;
        }

        public void BuyProductID(string id)
        {
            Product product = products[id];
            // Nothing is reported when the store says the purchase wasn't paid.
            Store.Purchase(id, paid =>
            {
                if (paid)
                    Boot.Analytics.Purchase(product.currency, product.revenue);
            });
        }
    }
}
