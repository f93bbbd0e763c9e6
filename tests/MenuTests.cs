using UnityEngine;
using Xunit;
using static Seaplane.Tests.Play;

namespace Seaplane.Tests
{
	public class MenuTests
	{
		[Fact]
		public void Start_ShowsLoadingThenTheIntroMenu()
		{
			Game game = Session;
			Assert.True(PoolManager.poolHolder != null);
			Assert.NotNull(Persistent.self);
			ToLevelSelect();
			Assert.Equal("moo_levelselectsimple", Menu);
		}
	}
}
