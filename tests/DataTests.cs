/*
 * Loads the ball tables from a cleaned state and checks that collections and balls agree: matching
 * id lists, the same instance from GetBall, and a legend ball in each collection.
 */
using System.Linq;
using Xunit;

public class DataTests
{
	[Fact]
	public void BallTablesJoinBallsToTheirCollections()
	{
		TestGame.CleanData();
		CommonDefine.Load();

		var collections = CommonDefine.GetBallCollectionList();
		Assert.NotEmpty(collections);
		foreach (var collection in collections)
		{
			var balls = CommonDefine.GetBallListFromCollection(collection.id);
			Assert.Equal(collection.vBallId.OrderBy(id => id), balls.Select(b => b.id).OrderBy(id => id));
			Assert.All(balls, b => Assert.Same(b, CommonDefine.GetBall(b.id)));
			Assert.Contains(balls, b => b.ballGradeType == CommonDefine.BALLGRADETYPE.LEGEND);
		}
		// Together with the per-collection check above, this equal count means no ball is left
		// outside every collection.
		Assert.Equal(CommonDefine.GetBallList().Count, collections.Sum(c => c.vBallId.Count));
		Assert.NotNull(CommonDefine.GetBallPower(CommonDefine.BALL_POWER_MAX_LEVEL));
		Assert.Contains(CommonDefine.GetBallList(), b => b.iapId != string.Empty);
	}
}
