namespace HandheldApp
{
    using EVT.RetailFramework.BusinessTypes;
    using EVT.RetailFramework.Entities;
    using EVT.RetailFramework.Logging;

    /// <summary>
    /// Provides helper methods for working with EVT.RetailFramework.Entities.
    /// </summary>
    public static class EntityHelper
    {
        /// <summary>
        /// Returns the product with specified LookupCode from the products list, or null
        /// if no product matches lookupCode.
        /// </summary>
        /// <param name="lookupCode">The lookUp code to search for.</param>
        /// <param name="useAlias">Use alias if no matching products exist.</param>
        /// <returns>Product with specified LookupCode.</returns>
        public static Product GetProductByLookup(BusinessString lookupCode, bool useAlias)
        {
            // The exact lookup code always wins; aliases are tried only when no product has that
            // code.
            Product product = BusinessRegistry.Factory.Find<Product>("LookupCode", lookupCode);

            if (product == null)
            {
                if (useAlias)
                {
                    ProductAlias prodAlias = BusinessRegistry.Factory.Find<ProductAlias>(
                        "Alias", lookupCode );
                    if (prodAlias != null )
                    {
                        // An alias whose product no longer loads yields null, the same as no
                        // match.
                        product = BusinessRegistry.Factory.Load<Product>(prodAlias.ProductId);
                    }
                }
            }
            return product;
        }
    }
}
