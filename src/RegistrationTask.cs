/*
 * Holds one customer per task, created empty on first read, so the getter never returns null.
 */
using EVT.RetailFramework.Entities;

namespace HandheldApp {
    public class RegistrationTask : Task {
        private Customer customer;

        public RegistrationTask() : base("main.htm", "main.htm") {
		}

		public Customer Customer 
		{
			get 
			{
				// Later reads return this same instance, so changes made through it persist.
				if (customer == null)
				{
					customer = new Customer();
				}
				return customer;
			}
		}
	}
}
