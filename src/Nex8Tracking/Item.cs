/*
 * Describes one product as a JSON object with short keys, filled once from a fluent builder. Each
 * builder setter stores one value and returns the builder. Build passes the builder to the private
 * constructor, which copies its values into the object. String fields are always written and are
 * empty when never set. The numeric fields are written only when they differ from a minimum-value
 * marker that means unset.
 */
using Nex8Tracking.Internal.Serialize;

namespace Nex8Tracking {
    public sealed class Item : JsonObject
    {
        /// <summary>
        /// Example: new Item.Builder().SetName("Tea").SetQuantity(2).Build() gives twelve string
        /// keys, eleven of them empty strings, plus eq set to 2, and no est, ecp, eup or ea.
        /// </summary>
        private Item(Item.Builder builder)
        {
            // A string set to null is written as JSON null instead of an empty string.
            Put("ec1", builder.Category1);
            Put("ec2", builder.Category2);
            Put("ec3", builder.Category3);
            Put("en", builder.Name);
            Put("ew", builder.WebUrl);
            Put("eu", builder.UrlScheme);
            Put("ei", builder.Code);
            Put("es", builder.Sku);
            Put("ee", builder.Explanation);
            Put("ecy", builder.Currency);
            Put("ei1", builder.LargeImageUrl);
            Put("ei2", builder.SmallImageUrl);
            // int.MinValue marks the count as unset; passing int.MinValue to the setter therefore
            // also leaves the key out.
            if(builder.Stock != int.MinValue) {
                Put("est", builder.Stock);
            }
            if(builder.Quantity != int.MinValue) {
                Put("eq", builder.Quantity);
            }
            // The price checks use double.MinValue the same way, so zero and negative prices other
            // than that value are still written.
            if(builder.CostPrice != double.MinValue) {
                Put("ecp", builder.CostPrice);
            }
            if(builder.UnitPrice != double.MinValue) {
                Put("eup", builder.UnitPrice);
            }
            if(builder.AmountPrice != double.MinValue) {
                Put("ea", builder.AmountPrice);
            }
        }

        /// <summary>
        /// Setters may be called in any order and more than once, and the last value wins. The same
        /// builder can build several items, and later setter calls do not change items already
        /// built, because Build copies the values.
        /// </summary>
        public class Builder
        {
            /// <summary>
            /// Strings start empty, so an unset field serializes as "".
            /// </summary>
            string category1 = string.Empty;
            string category2 = string.Empty;
            string category3 = string.Empty;
            string name = string.Empty;
            string webUrl = string.Empty;
            string urlScheme = string.Empty;
            string code = string.Empty;
            string sku = string.Empty;
            string explanation = string.Empty;
            string currency = string.Empty;
            string largeImageUrl = string.Empty;
            string smallImageUrl = string.Empty;
            /// <summary>
            /// Minimum values act as the unset markers that the Item constructor checks.
            /// </summary>
            int stock = int.MinValue;
            int quantity = int.MinValue;
            double costPrice = double.MinValue;
            double unitPrice = double.MinValue;
            double amountPrice = double.MinValue;

            public Builder()
            {
            }

            public Item.Builder SetCategory1(string category1){
                this.category1 = category1;
                return this;
            }

            public Item.Builder SetCategory2(string category2){
                this.category2 = category2;
                return this;
            }

            public Item.Builder SetCategory3(string category3){
                this.category3 = category3;
                return this;
            }

            public Item.Builder SetName(string name){
                this.name = name;
                return this;
            }

            public Item.Builder SetWebSiteUrl(string webUrl){
                this.webUrl = webUrl;
                return this;
            }

            public Item.Builder SetAppUrlScheme(string urlScheme){
                this.urlScheme = urlScheme;
                return this;
            }

            public Item.Builder SetCode(string code){
                this.code = code;
                return this;
            }

            public Item.Builder SetSku(string sku){
                this.sku = sku;
                return this;
            }

            public Item.Builder SetExplanation(string explanation){
                this.explanation = explanation;
                return this;
            }

            public Item.Builder SetCurrency(string currency){
                this.currency = currency;
                return this;
            }

            public Item.Builder SetLargeImageUrl(string largeImageUrl){
                this.largeImageUrl = largeImageUrl;
                return this;
            }

            public Item.Builder SetSmallImageUrl(string smallImageUrl){
                this.smallImageUrl = smallImageUrl;
                return this;
            }

            /// <summary>
            /// Zero and negative counts are stored as given; no range check is made.
            /// </summary>
            public Item.Builder SetStock(int stock){
                this.stock = stock;
                return this;
            }

            public Item.Builder SetQuantity(int quantity){
                this.quantity = quantity;
                return this;
            }

            public Item.Builder SetAmountPrice(double amountPrice){
                this.amountPrice = amountPrice;
                return this;
            }

            public Item.Builder SetUnitPrice(double unitPrice){
                this.unitPrice = unitPrice;
                return this;
            }

            public Item.Builder SetCostPrice(double costPrice){
                this.costPrice = costPrice;
                return this;
            }

            /// <summary>
            /// Each call creates a new Item from the builder's current values.
            /// </summary>
            public Item Build()
            {
                return new Item(this);
            }

            /// <summary>
            /// Read-only accessors through which the Item constructor reads the builder's private
            /// fields.
            /// </summary>
            internal string Category1 {
                get { return category1; }
            }
            internal string Category2 {
                get { return category2; }
            }
            internal string Category3 {
                get { return category3; }
            }
            internal string Name {
                get { return name; }
            }
            internal string WebUrl {
                get { return webUrl; }
            }
            internal string UrlScheme {
                get { return urlScheme; }
            }
            internal string Code {
                get { return code; }
            }
            internal string Sku {
                get { return sku; }
            }
            internal string Explanation {
                get { return explanation; }
            }
            internal string Currency {
                get { return currency; }
            }
            internal string LargeImageUrl {
                get { return largeImageUrl; }
            }
            internal string SmallImageUrl {
                get { return smallImageUrl; }
            }
            internal int Stock {
                get { return stock; }
            }
            internal int Quantity {
                get { return quantity; }
            }
            internal double CostPrice {
                get { return costPrice; }
            }
            internal double UnitPrice {
                get { return unitPrice; }
            }
            internal double AmountPrice {
                get { return amountPrice; }
            }
        }
    }
}
