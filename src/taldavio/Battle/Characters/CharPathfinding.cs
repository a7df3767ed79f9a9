using System.Collections.Generic;
using UnityEngine;
using DeenGames.Utils;
using DeenGames.Utils.AStarPathFinder;
using taldavio.Battle.Helpers;
using taldavio.Battle.Tile;

namespace taldavio.Battle.Characters
{
	/// <summary>
	/// Where one character can walk and the walk itself. A step goes to one of the four
	/// neighbouring tiles; it needs the tile to exist, no blocked path between the two, a height
	/// difference within the character's jump height, and no unit of another team on the tile.
	/// Allies can be walked through but not stopped on. The walk goes tile by tile: the character
	/// controller moves the wrapper from startCoords to destCoords and calls doneMove at each tile.
	/// </summary>
	public class CharPathfinding
	{
		public bool debugging;
		public Vector3 startCoords;
		public Vector3 destCoords;
		public float startMoveTime;

		/// <summary>
		/// Added to a tile's X and Z to give its node in the path grid, where no coordinate is
		/// negative; path nodes subtract it to give tiles again.
		/// </summary>
		public Point gridOffset;

		private readonly Character c;

		private Dictionary<TileID, TileID> cameFrom = new Dictionary<TileID, TileID>();
		private bool searchIgnoresHeights;
		private bool searchIgnoresCharacters;

		private List<TileID> path;
		private int pathIndex;
		private bool stepIsJump;
		private bool stepGoesDown;
		private bool jumpDone = true;

		/// <summary>
		/// A height difference above this is jumped rather than walked.
		/// </summary>
		private const decimal JUMP_STEP = 0.5m;

		public CharPathfinding(Character c)
		{
			this.c = c;
		}

		/// <summary>
		/// The tiles the character can reach within range steps. moveTiles holds where it can end
		/// its move, its own tile ("bluesquare8") and every free reachable tile ("blue8");
		/// passTiles the reachable tiles it can only walk through, held by allies ("gray8").
		/// ignoreCharacters lets steps go through units of any team, ignoreHeights through any
		/// height difference. The search also sets up getTestPath and the path that startPath walks.
		/// </summary>
		public void getMovementTiles(out Dictionary<TileID, TileColorPair> moveTiles, out Dictionary<TileID, TileColorPair> passTiles,
			bool ignoreHeights, bool forDisplay, int range, bool ignoreCharacters)
		{
			moveTiles = new Dictionary<TileID, TileColorPair>();
			passTiles = new Dictionary<TileID, TileColorPair>();
			setGridOffset();

			searchIgnoresHeights = ignoreHeights;
			searchIgnoresCharacters = ignoreCharacters;
			cameFrom = search(c.currentTile, range);
			foreach (TileID tid in cameFrom.Keys)
			{
				if (tid.Equals(c.currentTile))
				{
					moveTiles.Add(tid, new TileColorPair(tid, "bluesquare8"));
					continue;
				}
				BattleTile bt = BattleHelper.mapManager.getTile(tid);
				if (bt.isCharOnTile() && bt.charOnTile != c)
				{
					passTiles.Add(tid, new TileColorPair(tid, "gray8"));
				}
				else
				{
					moveTiles.Add(tid, new TileColorPair(tid, "blue8"));
				}
			}
		}

		/// <summary>
		/// The shortest way to target over the whole map, found on the path grid: a cell per tile,
		/// open unless a unit of another team holds it (open anyway when the last getMovementTiles
		/// ignored units); the target's own cell is open. Heights do not count here. Nodes are grid
		/// cells (see gridOffset) and run from the target back to the start. Null when there is no
		/// way.
		/// </summary>
		public List<PathFinderNode> getTestPath(TileID target)
		{
			if (target == null || c.currentTile == null)
			{
				return null;
			}
			setGridOffset();
			int width = 0, height = 0;
			foreach (TileID tid in BattleHelper.mapManager.getAllTiles().Keys)
			{
				width = Mathf.Max(width, tid.X + gridOffset.X + 1);
				height = Mathf.Max(height, tid.Z + gridOffset.Y + 1);
			}
			byte[,] grid = new byte[width, height];
			foreach (KeyValuePair<TileID, BattleTile> pair in BattleHelper.mapManager.getAllTiles())
			{
				BattleTile bt = pair.Value;
				bool held = !searchIgnoresCharacters && bt.isCharOnTile() && bt.charOnTile != c && bt.charOnTile.getTeam() != c.getTeam();
				grid[pair.Key.X + gridOffset.X, pair.Key.Z + gridOffset.Y] = held && !pair.Key.Equals(target) ? PathFinderHelper.BLOCKED_TILE : PathFinderHelper.EMPTY_TILE;
			}
			return new PathFinderFast(grid).FindPath(new Point(c.currentTile.X + gridOffset.X, c.currentTile.Z + gridOffset.Y),
				new Point(target.X + gridOffset.X, target.Z + gridOffset.Y));
		}

		/// <summary>
		/// Starts the walk to dest along the path found by the last getMovementTiles. A walk to the
		/// tile the character stands on ends at once.
		/// </summary>
		public void startPath(TileID dest)
		{
			path = new List<TileID>();
			if (cameFrom.ContainsKey(dest))
			{
				for (TileID t = dest; t != null; t = cameFrom[t])
				{
					path.Insert(0, t);
				}
			}
			else
			{
				path.Add(c.currentTile);
			}
			if (debugging)
			{
				D.Log(c.name + " walks " + string.Join(" > ", path.ConvertAll(t => t.X + "," + t.Z).ToArray()));
			}
			c.destTile = dest;
			pathIndex = 0;
			stepIsJump = false;
			stepGoesDown = false;
			if (path.Count < 2)
			{
				finishPath();
				return;
			}
			c.moving = true;
			beginStep();
		}

		/// <summary>
		/// The character has reached the end of the current step: the next one starts, or the walk
		/// ends on its last tile.
		/// </summary>
		public void doneMove()
		{
			if (path == null)
			{
				return;
			}
			pathIndex++;
			if (pathIndex >= path.Count - 1)
			{
				finishPath();
				return;
			}
			beginStep();
		}

		/// <summary>
		/// Ends the walk at once on its last tile (the skip button).
		/// </summary>
		public void skipToEnd()
		{
			if (!c.moving || path == null)
			{
				return;
			}
			pathIndex = path.Count - 1;
			finishPath();
		}

		/// <summary>
		/// The jump animation reports it has landed.
		/// </summary>
		public void setJumpDone(bool done)
		{
			jumpDone = done;
		}

		/// <summary>
		/// True when the walk ended going down a slope, so the character slides to a stop.
		/// </summary>
		public bool shouldSlide()
		{
			return stepGoesDown;
		}

		private void beginStep()
		{
			TileID from = path[pathIndex];
			TileID to = path[pathIndex + 1];
			decimal diff = BattleHelper.mapManager.getTile(to).height - BattleHelper.mapManager.getTile(from).height;
			stepIsJump = diff > JUMP_STEP || diff < -JUMP_STEP;
			stepGoesDown = diff < 0;
			jumpDone = !stepIsJump;
			startCoords = TileTools.getTileCoords(from, true);
			destCoords = TileTools.getTileCoords(to, true);
			startMoveTime = Time.time;
			if (c.cc != null)
			{
				c.cc.transform.LookAt(new Vector3(destCoords.x, c.cc.transform.position.y, destCoords.z));
				if (stepIsJump && c.cc.animation != null && c.cc.animation["jump0"] != null)
				{
					c.cc.animation.CrossFade("jump0", 0.1f);
				}
			}
		}

		private void finishPath()
		{
			c.moving = false;
			TileID last = path[path.Count - 1];
			if (c.charWrapper != null)
			{
				Vector3 pos = TileTools.getTileCoords(last, true);
				c.charWrapper.transform.position = new Vector3(pos.x, 0, pos.z);
				if (c.cc != null)
				{
					c.cc.updateY(false);
				}
			}
			path = null;
			c.movementDone(stepIsJump);
		}

		/// <summary>
		/// Breadth-first search from start: every tile reachable within range steps with the tile it
		/// is reached from (the start maps to null).
		/// </summary>
		private Dictionary<TileID, TileID> search(TileID start, int range)
		{
			Dictionary<TileID, TileID> from = new Dictionary<TileID, TileID>();
			Dictionary<TileID, int> steps = new Dictionary<TileID, int>();
			if (start == null || BattleHelper.mapManager.getTile(start) == null)
			{
				return from;
			}
			Queue<TileID> open = new Queue<TileID>();
			from.Add(start, null);
			steps.Add(start, 0);
			open.Enqueue(start);
			while (open.Count > 0)
			{
				TileID cur = open.Dequeue();
				if (steps[cur] >= range)
				{
					continue;
				}
				BattleTile curTile = BattleHelper.mapManager.getTile(cur);
				foreach (TileID next in neighbours(cur))
				{
					if (from.ContainsKey(next))
					{
						continue;
					}
					if (!canStep(curTile, next))
					{
						continue;
					}
					from.Add(next, cur);
					steps.Add(next, steps[cur] + 1);
					open.Enqueue(next);
				}
			}
			return from;
		}

		private bool canStep(BattleTile fromTile, TileID next)
		{
			BattleTile toTile = BattleHelper.mapManager.getTile(next);
			if (toTile == null)
			{
				return false;
			}
			if ((fromTile.blockedPaths != null && fromTile.blockedPaths.Contains(next))
				|| (toTile.blockedPaths != null && toTile.blockedPaths.Contains(fromTile.id)))
			{
				return false;
			}
			if (!searchIgnoresHeights)
			{
				decimal diff = toTile.height - fromTile.height;
				if (diff > c.attributes.jumpHeight || diff < -c.attributes.jumpHeight)
				{
					return false;
				}
			}
			if (!searchIgnoresCharacters && toTile.isCharOnTile() && toTile.charOnTile != c
				&& toTile.charOnTile.getTeam() != c.getTeam())
			{
				return false;
			}
			return true;
		}

		private static IEnumerable<TileID> neighbours(TileID t)
		{
			yield return new TileID(t.X + 1, t.Z);
			yield return new TileID(t.X - 1, t.Z);
			yield return new TileID(t.X, t.Z + 1);
			yield return new TileID(t.X, t.Z - 1);
		}

		private void setGridOffset()
		{
			int minX = 0, minZ = 0;
			foreach (TileID tid in BattleHelper.mapManager.getAllTiles().Keys)
			{
				minX = Mathf.Min(minX, tid.X);
				minZ = Mathf.Min(minZ, tid.Z);
			}
			gridOffset = new Point(-minX, -minZ);
		}
	}
}
