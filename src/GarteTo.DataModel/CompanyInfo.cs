namespace GarteTo.DataModel
{
    /// <summary>
    /// Holds the constant company and product strings. Their Russian summaries name the company,
    /// the product, the rights and the trademark.
    /// </summary>
    internal static class CompanyInfo
    {
        /// <summary>
        /// Название компании.
        /// </summary>
        internal const string Company = "Alvolia Software LLC";

        /// <summary>
        /// Название продукта.
        /// </summary>
        internal const string Product = "SQL Schema Sync";

        /// <summary>
        /// Права.
        /// </summary>
        internal const string Copyright = "Copyright © Alvolia Software LLC 2007-2009";

        /// <summary>
        /// Торговая марка.
        /// </summary>
        internal const string Trademark = "SQL Schema Sync";
    }
}
