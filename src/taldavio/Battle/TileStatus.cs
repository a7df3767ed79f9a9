/*
 * Models timed statuses placed on map tiles and the lists that hold them. TileStatus carries a
 * status code, caster team, turn count and five generic values, with empty hooks for creating a
 * visual, characters entering or leaving, and expiry. Two subclasses override the visual hooks to
 * spawn a prefab on the tile once and destroy it on expiry. Each class's clone copies the data
 * fields into a new instance of the same type. TileStatusList keeps statuses in a hash set and
 * removes them by status code.
 */
using UnityEngine;
using System.Collections.Generic;
using taldavio.Battle.Characters;
using taldavio.Battle.Tile;

namespace taldavio.Battle
{
    public class TileStatus : Object
    {
    	public int usedOn;
    	public int casterTeam;
        public int status;
        public int turnsLeft;
        public int val1;
        public int val2;
        public int val3;
        public int val4;
        public int val5;
        public CharStatus cs;
        public GameObject fxGO;
        
        public TileStatus()
        {
        }

        public virtual void createEffect(TileID tid)
        {
        }

        public virtual void onCharEnter(Character c)
        {
        }

        public virtual void onCharLeave(Character c)
        {
        }

        public virtual void onExpire()
        {
        }

        public virtual TileStatus clone()
        {
            // fxGO is not copied, so the clone starts without a visual, and a later createEffect
            // call on it builds its own.
            return new TileStatus() { usedOn = this.usedOn, casterTeam = this.casterTeam, status = this.status, 
                turnsLeft = this.turnsLeft, val1 = this.val1, val2 = this.val2, val3 = this.val3, val4 = this.val4, val5 = this.val5, cs = this.cs};
        }
    }

    public class MoondruidTileStatus : TileStatus
    {
        public MoondruidTileStatus()
        {
        }

        /// <summary>
        /// The null check on fxGO makes repeated calls harmless: the prefab is created and placed
        /// at the tile's coordinates only on the first call.
        /// </summary>
        public override void createEffect(TileID tid)
        {
            // only build it once
            if (fxGO == null)
            {
                Debug.Log("moondruid tile status effect create");
                fxGO = GameObject.Instantiate(Resources.Load("prefabs/Moondruid_tile")) as GameObject;

                Vector3 pos = TileTools.getTileCoords(tid, true);

                fxGO.transform.position = pos;
                TileTools.updateY(fxGO);
            }
        }

        public override void onExpire()
        {
            if (fxGO != null)
            {
                Debug.Log("moondruid tile status effect destroy");
                GameObject.Destroy(fxGO);
            }
        }

        public override TileStatus clone()
        {
            // The copy is created as MoondruidTileStatus so it keeps the overridden effect hooks;
            // like the base clone, it leaves fxGO unset.
            TileStatus ts = new MoondruidTileStatus();
            ts.usedOn = this.usedOn;
            ts.casterTeam = this.casterTeam;
            ts.status = this.status;
            ts.turnsLeft = this.turnsLeft;
            ts.val1 = this.val1;
            ts.val2 = this.val2;
            ts.val3 = this.val3;
            ts.val4 = this.val4;
            ts.val5 = this.val5;
            ts.cs = this.cs;
            return ts;
        }
    }

    public class PoisonCloudTileStatus : TileStatus
    {
        public PoisonCloudTileStatus()
        {
        }

        public override void createEffect(TileID tid)
        {
            // only build it once
            if (fxGO == null)
            {
                Debug.LogError("poison cloud tile status effect create");
                fxGO = GameObject.Instantiate(Resources.Load("prefabs/Poison_cloud")) as GameObject;
                Vector3 pos = TileTools.getTileCoords(tid, true);
                fxGO.name = "persEffect poison";
                fxGO.transform.position = pos;
                TileTools.updateY(fxGO);
            }
        }

        public override void onExpire()
        {
            if (fxGO != null)
            {
                Debug.LogError("poison cloud tile status effect destroy");
                GameObject.Destroy(fxGO);
            }
        }
        public override TileStatus clone()
        {
            // The copy is created as PoisonCloudTileStatus so it keeps its own effect hooks, and
            // it starts with no fxGO.
            TileStatus ts = new PoisonCloudTileStatus();
            ts.usedOn = this.usedOn;
            ts.casterTeam = this.casterTeam;
            ts.status = this.status;
            ts.turnsLeft = this.turnsLeft;
            ts.val1 = this.val1;
            ts.val2 = this.val2;
            ts.val3 = this.val3;
            ts.val4 = this.val4;
            ts.val5 = this.val5;
            ts.cs = this.cs;
            return ts;
        }
    }

    public class TileStatusList { 

        public HashSet<TileStatus> tsl;

        public TileStatusList()
        {
            tsl = new HashSet<TileStatus>();
        }

        /// <summary>
        /// Removes at most one entry: the first one whose status equals tileStatus in the set's
        /// iteration order, which a HashSet does not fix. Other entries with the same code stay in
        /// the set. Removal waits until after the loop because changing the set during foreach
        /// would throw. If nothing matches, the set is left unchanged.
        /// </summary>
        public void removeStatus(int tileStatus)
        {
            TileStatus toremove = null;
            foreach (TileStatus ts in tsl)
            {
                if (ts.status == tileStatus)
                {
                    toremove = ts;
                    break;
                }
            }
            if (toremove != null)
            {
                tsl.Remove(toremove);
            }
        }        
    }
}
