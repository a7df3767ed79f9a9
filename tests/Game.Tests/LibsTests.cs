// Tests of the outside libraries' replacements as the project's code uses them: game data read through
// JsonFx's JsonReader.
using StandIn;
using Xunit;

[Collection("Engine")]
public class LibsTests
{
	/// <summary>The store's data file read into storeDB's rows, and its lookups by store row ID.</summary>
	[Fact]
	public void StoreDataIsReadThroughJsonReader()
	{
		Engine.Reset();
		DownloadManager.reset();
		Database.storeDB.initData();

		Database.storeDB.StoreImport row = Database.storeDB.GetStoreItem(3);
		Assert.Equal(401, row.itemID);
		Assert.Equal(50, row.goldCost);
		Assert.Equal(401, Database.storeDB.GetItemID(3));
		// A row the data doesn't hold gives the code's "none" answer.
		Assert.Equal(-10, Database.storeDB.GetItemID(-1));
	}
}
