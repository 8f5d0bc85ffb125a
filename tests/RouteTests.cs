/*
 * Tests PathData routing and Path shapes on one small graph: points A(0,0), B(4,0), C(8,0), D(2,3)
 * and E(6,3), with a rock linked on B. Links are set in one direction before PathData is added,
 * and adding it runs its Awake through the stub's AddComponent, which sets up the graph. The Awake
 * test shows that this drops null links, links each pair both ways and numbers the points in child
 * order. Routes are compared as point names or as walk-point text.
 */
using System.Linq;

using UnityEngine;
using Xunit;

using Game;
using Game.Classes.Path;
using Game.Services;

public class RouteTests
{
	private readonly GameObject graph = new GameObject("Path");
	private readonly GameObject rock = new GameObject("Rock");
	/// <summary>
	/// xUnit creates a new RouteTests for each test, so each test starts with its own untouched
	/// graph and rock.
	/// </summary>
	private readonly PathPoint a, b, c, d, e;

	// A - B - C straight on, with a rock on B; A - D - E - C around it. Woken by each test.
	public RouteTests()
	{
		a = Point("A", 0, 0);
		b = Point("B", 4, 0);
		c = Point("C", 8, 0);
		d = Point("D", 2, 3);
		e = Point("E", 6, 3);
		a.links = new[] { b, d };
		b.links = new[] { c };
		d.links = new[] { e };
		e.links = new[] { c };
		b.objectLinks = new[] { rock };
	}

	private static GameObject Place(string name, float x, float y, Transform parent = null)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.position = new Vector3(x, y, 0);
		// A null parent leaves the object at the root, as for walkers and houses.
		gameObject.transform.parent = parent;
		return gameObject;
	}

	private PathPoint Point(string name, float x, float y)
	{
		return Place(name, x, y, graph.transform).AddComponent<PathPoint>();
	}

	private static string Names(PathPoint[] points)
	{
		return string.Join(" ", points.Select(point => point.gameObject.name));
	}

	private static string Walk(Path path)
	{
		return string.Join(" ", path.walkPoints);
	}

	[Fact]
	public void Awake_DropsNullLinksAndLinksBothWays()
	{
		a.links = new[] { b, null, d };
		c.objectLinks = new GameObject[] { null, rock };
		graph.AddComponent<PathData>();
		Assert.Equal("B D", Names(a.links));
		// Reverse links are appended as the points are visited in index order: A adds itself to B
		// and D, B adds itself to C, and then E adds itself to C, which gives B "C A" and C "B E".
		Assert.Equal("C A", Names(b.links));
		Assert.Equal("B E", Names(c.links));
		Assert.Equal(new[] { rock }, c.objectLinks);
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, new[] { a, b, c, d, e }.Select(point => point.Index));
	}

	[Fact]
	public void SearchPath_GoesAroundTheObstacleAndThroughPortals()
	{
		PathData pathData = graph.AddComponent<PathData>();
		// With the rock on B blocking A B C, which is 8 long, the route bends through D and E,
		// which is about 3.61 + 4 + 3.61 = 11.21.
		Assert.Equal("A D E C", Names(pathData.SearchPath(a, c, false).points));
		Assert.Equal("A D E", Names(pathData.SearchPath(new Vector3(0.5f, 0, 0), new Vector3(8, 0.5f, 0)).points));

		// Two portals far below: two hops of 0.1, then the walk up to C.
		PathPoint in1 = Point("In", 0, -10), out1 = Point("Out", 8, -10);
		in1.portal = out1.portal = true;
		a.links = new[] { b, d, in1 };
		in1.links = new[] { out1 };
		out1.links = new[] { c };
		// A fresh PathData is added so that its Awake takes in the two new points and their links.
		pathData = graph.AddComponent<PathData>();
		Assert.Equal("A In Out C", Names(pathData.SearchPath(a, c, false).points));
	}

	[Fact]
	public void SearchPathAdvanced_EndsAtTheEntryPointElseAtTheLinkedPointOrTheTarget()
	{
		PathData pathData = graph.AddComponent<PathData>();
		GameObject walker = Place("Walker", 0, 0);
		walker.AddComponent<Mover>();
		GameObject house = Place("House", 9, 0);
		Assert.Equal("A D E", Names(pathData.SearchPathAdvanced(walker, house).points));

		e.objectLinks = new[] { house };
		Assert.Equal("A D", Names(pathData.SearchPathAdvanced(walker, house).points));

		e.objectLinks = new GameObject[0];
		Place("EntryPoint0", 8, 1, house.transform);
		// With an entry point, the walk points are A's and D's positions followed by the entry
		// point itself.
		Assert.Equal("(0, 0, 0) (2, 3, 0) (8, 1, 0)", Walk(pathData.SearchPathAdvanced(walker, house)));
	}

	[Fact]
	public void SearchPathAdvanced_TakesTheNearestEntryWhenNoneIsGiven()
	{
		PathData pathData = graph.AddComponent<PathData>();
		GameObject house = Place("House", 9, 0);
		Place("EntryPoint0", 8, 1, house.transform);
		Assert.Equal("(0, 0, 0) (2, 3, 0) (8, 1, 0)", Walk(pathData.SearchPathAdvanced(Place("Walker", 0, 0), house, -1)));
		// EntryPoint1 at (6, 2) is nearer than EntryPoint0 at (8, 1), both to the walker (6.32
		// against 8.06) and to D (4.12 against 6.32), so index -1 picks it.
		Place("EntryPoint1", 6, 2, house.transform);
		Assert.Equal("(0, 0, 0) (2, 3, 0) (6, 2, 0)", Walk(pathData.SearchPathAdvanced(Place("Walker", 0, 0), house, -1)));
	}

	[Fact]
	public void SearchPathGameObject_RoutesBetweenTheObjectsLinkedPoints()
	{
		GameObject walker = Place("Walker", 0, 10), house = Place("House", 9, 0);
		a.objectLinks = new[] { walker };
		c.objectLinks = new[] { house };
		PathData pathData = graph.AddComponent<PathData>();
		// The walker stands at (0, 10), far from every point, yet the route starts at A because A
		// holds the walker in its objectLinks.
		Assert.Equal("A D E C", Names(pathData.SearchPathGameObject(walker, house, false).points));
		Assert.Same(c, pathData.GetPointAttached(house));
		Assert.Null(pathData.GetPointAttached(Place("Tree", 0, 0)));
		// Not linked: the nearest point.
		Assert.Same(d, pathData.GetBestPointFor(Place("Tree", 2, 2)));
	}

	[Fact]
	public void SearchPathRaw_AvoidsOnlyADisabledStickyObstacle()
	{
		PathData pathData = graph.AddComponent<PathData>();
		Assert.Equal("A B", Names(pathData.SearchPathRaw(a, c).points));
		// For SearchPathRaw only a rock that carries a StickyObstacle counts. Without one the
		// route runs through B, a disabled one turns it toward D and E, and setting Enabled lets
		// it through B again.
		StickyObstacle sticky = rock.AddComponent<StickyObstacle>();
		Assert.Equal("A D E", Names(pathData.SearchPathRaw(a, c).points));
		sticky.Enabled = true;
		Assert.Equal("A B", Names(pathData.SearchPathRaw(a, c).points));
	}

	[Fact]
	public void ObjectLinks_AreFoundAndRemoved()
	{
		GameObject sign = new GameObject("Sign");
		e.objectWeakLinks = new[] { sign };
		PathData pathData = graph.AddComponent<PathData>();
		// The count is five, one for each point under the graph.
		Assert.Equal(5, pathData.GetPathCount());
		Assert.Equal(new[] { b }, pathData.GetLinkedPoints(rock));
		Assert.Equal(new[] { e }, pathData.GetAnnouncedPoints(sign));
		// Removing the rock from every point's objectLinks frees B, so the search goes straight
		// through it.
		pathData.RemoveObjectLink(rock);
		Assert.Empty(pathData.GetLinkedPoints(rock));
		Assert.Equal("A B", Names(pathData.SearchPath(a, c).points));
	}

	[Fact]
	public void Path_IsShapedAndMeasured()
	{
		Assert.False(new Path().IsValid());
		Path path = new Path { points = new[] { a, b, c } };
		path.InitWalkpoints();
		Assert.True(path.IsValid());
		// The length is 4 from A to B plus 4 from B to C.
		Assert.Equal(8f, path.GetLength());
		// (4, 0, 5) matches B at (4, 0, 0), so z is not compared. (4, 1, 0) is one unit off and
		// matches no point.
		Assert.Same(b, path.GetPoint(new Vector3(4, 0, 5)));
		Assert.Null(path.GetPoint(new Vector3(4, 1, 0)));
		// The points are followed by the same points in reverse, so the end point C appears twice.
		path.AddBackPath();
		Assert.Equal("A B C C B A", Names(path.points));
		path = new Path { points = new[] { a, b, c } };
		// No InitWalkpoints call comes before the check below, so MakeCycle itself fills
		// walkPoints, with the appended A at index 3.
		path.MakeCycle();
		Assert.Equal("A B C A", Names(path.points));
		Assert.Equal(new Vector3(0, 0, 0), path.walkPoints[3]);
	}

	[Fact]
	public void Path_FindsItsBarriersAndBlocker()
	{
		Path path = new Path { points = new[] { a, b, c } };
		path.InitWalkpoints();
		Assert.True(path.HasBarrier(rock));
		Assert.Equal(1, path.GetBarriersCount());
		Assert.Same(rock, path.GetBlockerObject());
		// With step 1 the walk moves from A toward the blocker at B (4, 0) one unit at a time and
		// stops at (3, 0), one step short of it.
		Assert.Equal("(0, 0, 0) (1, 0, 0) (2, 0, 0) (3, 0, 0)", string.Join(" ", path.GetPathToBlocker(1)));

		StickyObstacle sticky = rock.AddComponent<StickyObstacle>();
		Assert.True(path.IsBlocked());
		sticky.Enabled = true;
		Assert.False(path.IsBlocked());
		sticky.Enabled = false;
		// ignorepath is static, so it is set back to false before the test goes on.
		DebugService.ignorepath = true;
		Assert.False(path.IsBlocked());
		DebugService.ignorepath = false;

		// The start point never counts.
		path = new Path { points = new[] { b, c } };
		Assert.False(path.HasBarrier(rock));
		Assert.Equal(0, path.GetBarriersCount());
	}
}
