/*
 * Defines a map tile and its coordinate key. BattleTile holds per-tile battle data such as height,
 * dodge, starting-team placement, blocked paths and the character standing on it. TileID is an (X,
 * Z) pair with value equality, so freshly built ids find tiles in the dictionaries keyed by it,
 * and TileColorPair pairs a tile id with a color string.
 */
using taldavio.Battle.Actions;
using taldavio.Battle.Characters;
using taldavio.Battle.Helpers;
using taldavio.Battle.Interfaces;
using System;
using System.Collections.Generic;
using UnityEngine;
using Database;
using taldavio.Battle.Tile;

namespace taldavio.Battle.Tile
{
    public class BattleTile
    {
        public const int PREFER_BACK_CHAR = 0;
        public const int PREFER_FRONT_CHAR = 1;

        public readonly TileID id;
        /// <summary>
        /// Neither constructor sets walkable or flyable, so they stay false unless assigned later.
        /// </summary>
        public bool walkable, flyable, startingTile;
        public int startCharPreference;  //0 = back, 1 = front

        public int startUnitID;
        public ICharacter charOnTile;
        public float dodge;
        public float defense;

        public decimal height;

        public bool startSwappable = true; // false in some instances, for example when using swap. Set to true at start of battle or at start of new turn
        public int startingTeam; //team 0 is the team
        public List<TileID> blockedPaths;

        public BattleTile(TileID id)
        {
            this.id = id;
        }

        public BattleTile(TileID id, bool startingTile, int startingTeam, decimal height, int mapID, int sp, int ddodge)
        {
            this.startingTile = startingTile;
            this.id = id;
            this.startingTeam = startingTeam;
            this.height = height;
 
            // The whole-number dodge from the tile file is stored as a float.
            dodge = ddodge;

            // Paths blocked from this tile come from BlockedTileDB for this map and tile.
            blockedPaths = BlockedTileDB.getData(mapID, id);
 
            startCharPreference = sp;
        }

        public bool isCharOnTile()
        {
            if (charOnTile == null)
            {
                return false;
            }
            return true;
        }
    }

    

    public class TileColorPair
    {
        public string color;
        public TileID tileID;

        public TileColorPair(TileID tileID, string color)
        {
            this.tileID = tileID;
            this.color = color;
        }

        public override string ToString()
        {
            return string.Format("TileColorPair: {0}, {1}", tileID, color);
        }
    }

    public class TileID : IEquatable<TileID>
    {
        private int _x;
        /// <summary>
        /// X and Z feed Equals and GetHashCode, so a TileID already used as a dictionary key must
        /// not be changed, or it can no longer be found.
        /// </summary>
        public int X
        {
            get { return _x; }
            set { _x = value; }
        }

        private int _z;
        public int Z
        {
            get { return _z; }
            set { _z = value; }
        }

        public TileID(int x, int z)
        {
            _x = x; _z = z;
        }

        public override string ToString()
        {
            return string.Format("TileID: {0}, {1}",X, Z);
        }

        public int getDistanceToTile(TileID otherTile)
        {
            int dx = Math.Abs(otherTile.X - X);
            int dz = Math.Abs(otherTile.Z - Z);
            // Grid (Manhattan) distance: from (1, 2) to (4, 0) is 3 + 2 = 5.
            return dx + dz;
        }

        public bool Equals(TileID id)
        {
            if (id == null)
            {
                return false;
            }
            return X == id.X && Z == id.Z;
        }

        public override bool Equals(System.Object obj)
        {
            // Only an exact TileID type matches, and the comparison then falls to Equals(TileID).
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            TileID ti = (TileID)obj;
            return Equals(ti);
        }

        public override int GetHashCode()
        { 
            // Equal ids always get equal hashes; mirrored ids share one too, as (1, 2) and (2, 1)
            // both give 3, and Equals still tells them apart.
            return X ^ Z;
        }

        public static bool operator ==(TileID a, TileID b)
        {
            // Covers both sides being null as well as both being the same object.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // Casting to object keeps these null checks from calling this operator again.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            return a.X == b.X && a.Z == b.Z;
        }

        public static bool operator !=(TileID a, TileID b)
        {
            return !(a == b);
        }
        
    }
}
