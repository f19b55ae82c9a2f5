namespace HandheldApp
{
	using EVT.RetailFramework.Logging;
	using EVT.RetailFramework;
	using EVT.RetailFramework.BusinessTypes;
	using EVT.RetailFramework.Entities;

	/// <summary>
	/// This is a simple Task for Physical Inventory.
	/// Tasks are a way to pass along transaction -level data in a stateless web environment.
	/// </summary>
	public class InventorySheetTask : Task
	{
		#region Data Members

		private BusinessId _inventorySheetId;
		private TriState _addToWorkSheet;
		private BusinessId _selectedLineId;
		private string _initials;
		private System.Collections.ArrayList _inventoryList;

		#endregion

		/// <summary>
		/// Tasks of this type belong to PhysicalInventoryList.aspx.
		/// </summary>
		public InventorySheetTask() : base("PhysicalInventoryList.aspx")
		{
			// Unknown marks that the user has made no choice yet; the list page turns it into True
			// on first load.
			_addToWorkSheet = TriState.Unknown;
		}

		#region Properties

		public BusinessId InventorySheetId
		{
			get { return _inventorySheetId; }
			set { _inventorySheetId = value; }
		}

		public TriState AddToWorkSheet
		{
			get { return _addToWorkSheet; }
			set { _addToWorkSheet = value; }
		}

		public BusinessId SelectedLineId
		{
			get { return _selectedLineId; }
			set { _selectedLineId = value; }
		}

		public string Initials
		{
			get { return _initials; }
			set { _initials = value; }
		}

		public System.Collections.ArrayList InventoryList
		{
			get { return _inventoryList; }
			set { _inventoryList = value; }
		}
		#endregion
	}
}
