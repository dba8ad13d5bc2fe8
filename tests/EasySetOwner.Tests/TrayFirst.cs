using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("EasySetOwner.Tests.TrayFirst", "EasySetOwner.Tests")]

namespace EasySetOwner.Tests
{
	/// <summary>
	/// Runs the tray test before the others: after menus were picked through their tracker, a
	/// mouse click on a later menu inside Application.Run no longer reaches it under Mono. The older
	/// version's tests, whose menu is clicked too, come next by name.
	/// </summary>
	public class TrayFirst : ITestCollectionOrderer
	{
		public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
		{
			return collections.OrderBy(c => c.DisplayName.Contains("TrayTests") ? 0 : 1).ThenBy(c => c.DisplayName);
		}
	}
}
