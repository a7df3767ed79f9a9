// Stands in for DeenGames.Utils.AStarPathFinder (the A* grid path finder library): a small A* of its own
// over a byte grid, grid[x, y] being the cost of stepping onto a cell and 0 (BLOCKED_TILE) a wall.
// A found path runs from the end node (index 0) back to the start node (last index), both included.
using System;
using System.Collections.Generic;

namespace DeenGames.Utils
{
	public struct Point
	{
		public int X;
		public int Y;

		public Point(int x, int y)
		{
			X = x;
			Y = y;
		}

		public override string ToString()
		{
			return "(" + X + ", " + Y + ")";
		}
	}
}

namespace DeenGames.Utils.AStarPathFinder
{
	public struct PathFinderNode
	{
		/// <summary>Cost so far plus the estimate to the end.</summary>
		public int F;
		/// <summary>Cost from the start.</summary>
		public int G;
		/// <summary>Estimated cost to the end.</summary>
		public int H;
		public int X;
		public int Y;
		/// <summary>The cell this one was reached from.</summary>
		public int PX;
		public int PY;
	}

	public class PathFinderFast
	{
		private readonly byte[,] grid;

		/// <summary>Weight of the distance estimate (Manhattan).</summary>
		public int HeuristicEstimate = 1;
		/// <summary>Adds a cost to each change of direction, giving straighter paths.</summary>
		public bool PunishChangeDirection = false;

		public PathFinderFast(byte[,] grid)
		{
			if (grid == null)
			{
				throw new ArgumentNullException("grid");
			}
			this.grid = grid;
		}

		/// <summary>The path from end (index 0) to start, or null when the end cannot be reached.</summary>
		public List<PathFinderNode> FindPath(Point start, Point end)
		{
			int w = grid.GetLength(0);
			int h = grid.GetLength(1);
			if (!Inside(start, w, h) || !Inside(end, w, h) || grid[end.X, end.Y] == PathFinderHelper.BLOCKED_TILE)
			{
				return null;
			}

			int[,] g = new int[w, h];
			int[,] parent = new int[w, h];
			byte[,] state = new byte[w, h]; // 0 unseen, 1 open, 2 closed
			for (int x = 0; x < w; x++)
			{
				for (int y = 0; y < h; y++)
				{
					g[x, y] = int.MaxValue;
					parent[x, y] = -1;
				}
			}

			// Open list ordered by F, then by insertion so equal costs are taken first come first served.
			SortedSet<(int f, long order, int x, int y)> open = new SortedSet<(int, long, int, int)>();
			long order = 0;
			g[start.X, start.Y] = 0;
			parent[start.X, start.Y] = start.X * h + start.Y;
			open.Add((Estimate(start.X, start.Y, end), order++, start.X, start.Y));
			state[start.X, start.Y] = 1;

			int[][] steps = new[] { new[] { 0, -1 }, new[] { 1, 0 }, new[] { 0, 1 }, new[] { -1, 0 } };

			bool found = false;
			while (open.Count > 0)
			{
				var cur = open.Min;
				open.Remove(cur);
				int cx = cur.x, cy = cur.y;
				if (state[cx, cy] == 2)
				{
					continue;
				}
				state[cx, cy] = 2;
				if (cx == end.X && cy == end.Y)
				{
					found = true;
					break;
				}
				int px = parent[cx, cy] / h, py = parent[cx, cy] % h;
				for (int i = 0; i < steps.Length; i++)
				{
					int nx = cx + steps[i][0], ny = cy + steps[i][1];
					if (nx < 0 || ny < 0 || nx >= w || ny >= h || state[nx, ny] == 2)
					{
						continue;
					}
					byte cost = grid[nx, ny];
					if (cost == PathFinderHelper.BLOCKED_TILE)
					{
						continue;
					}
					int ng = g[cx, cy] + cost;
					if (PunishChangeDirection && !(cx == start.X && cy == start.Y))
					{
						bool wasHorizontal = cx - px != 0;
						bool isHorizontal = nx - cx != 0;
						if (wasHorizontal != isHorizontal)
						{
							ng += 20;
						}
					}
					if (ng >= g[nx, ny])
					{
						continue;
					}
					g[nx, ny] = ng;
					parent[nx, ny] = cx * h + cy;
					state[nx, ny] = 1;
					open.Add((ng + Estimate(nx, ny, end), order++, nx, ny));
				}
			}
			if (!found)
			{
				return null;
			}

			List<PathFinderNode> path = new List<PathFinderNode>();
			int x0 = end.X, y0 = end.Y;
			while (true)
			{
				int p = parent[x0, y0];
				PathFinderNode node = new PathFinderNode();
				node.X = x0;
				node.Y = y0;
				node.G = g[x0, y0];
				node.H = Estimate(x0, y0, end);
				node.F = node.G + node.H;
				node.PX = p / h;
				node.PY = p % h;
				path.Add(node);
				if (x0 == start.X && y0 == start.Y)
				{
					break;
				}
				x0 = node.PX;
				y0 = node.PY;
			}
			return path;
		}

		private int Estimate(int x, int y, Point end)
		{
			int dx = Math.Abs(x - end.X), dy = Math.Abs(y - end.Y);
			return HeuristicEstimate * (dx + dy);
		}

		private static bool Inside(Point p, int w, int h)
		{
			return p.X >= 0 && p.Y >= 0 && p.X < w && p.Y < h;
		}
	}

	public static class PathFinderHelper
	{
		public const byte BLOCKED_TILE = 0;
		public const byte EMPTY_TILE = 1;

		/// <summary>A path over the grid without diagonal steps, from end (index 0) to start; null if none.</summary>
		public static List<PathFinderNode> FindPath(byte[,] grid, Point start, Point end)
		{
			return new PathFinderFast(grid).FindPath(start, end);
		}
	}
}
