namespace HandheldApp
{
	using EVT.RetailFramework.Logging;
	using EVT.RetailFramework;
	using EVT.RetailFramework.BusinessTypes;
	using EVT.RetailFramework.Entities;

	/// <summary>
	/// This is a simple Task for Pricing.
	/// Tasks are a way to pass along transaction -level data in a stateless web environment.
	/// </summary>
	public class PricingTask : Task
	{
		/// <summary>
		/// Tasks of this type belong to Pricing.aspx.
		/// </summary>
		public PricingTask() : base("Pricing.aspx")
		{
		}
	}
}
