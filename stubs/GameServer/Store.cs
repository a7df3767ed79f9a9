// Stand-in for the game's server: the store back end's pre-purchase check that a real-money pack asks
// before its Google Play purchase (at the hosts the game's code names), and the crowns of the packs bought
// (hexworld.goldPurchasedGoogle). A pack counts as bought only when the billing stand-in holds it as paid
// with a payload that the check gave this player, as the back end asks Google; the crowns are the pack's
// "gold" in googleIAB.json, the number the client shows.
using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json.Linq;
using StandIn;

namespace GameServer
{
    public partial class LocalGameServer
    {
        /// <summary>The hosts of the pre-purchase check (StoreItemBlock2, StoreListItemSpecial).</summary>
        public const string StoreHost = "lh.store-backend.example";
        public const string PackStoreHost = "store.example";

        /// <summary>The payloads given out and not yet paid out, with the player each was given to.</summary>
        private readonly Dictionary<string, int> payloads = new Dictionary<string, int>();

        private void ServeStore()
        {
            Engine.WebHosts[StoreHost] = Prepurchase;
            Engine.WebHosts[PackStoreHost] = Prepurchase;
        }

        /// <summary>A payload for a known player's next purchase, else "error" (the answer the client reads as refused).</summary>
        private string Prepurchase(string url, byte[] post)
        {
            if (new Uri(url).AbsolutePath != "/verifyGooglePrepurchase.php")
            {
                throw new WebException("The requested URL was not found: " + url);
            }
            int userID = 0;
            string form = System.Text.Encoding.UTF8.GetString(post);
            foreach (string field in form.Split('&'))
            {
                if (field.StartsWith("userID=")) int.TryParse(field.Substring(7), out userID);
            }
            lock (world)
            {
                if (FindAccount(userID) == null) return "error";
                string payload = userID + "-" + Guid.NewGuid().ToString("N");
                payloads[payload] = userID;
                return payload;
            }
        }

        /// <summary>The crowns of the packs paid with this player's payloads since they were given out; each is paid out once.</summary>
        internal int PaidPackGold(int userID)
        {
            int gold = 0;
            foreach (GooglePurchase purchase in GoogleIAB.owned)
            {
                int owner;
                if (!payloads.TryGetValue(purchase.developerPayload, out owner) || owner != userID) continue;
                payloads.Remove(purchase.developerPayload);
                foreach (JObject pack in GameData.Records("googleIAB.json"))
                {
                    if (GameData.Str(pack, "productID") == purchase.productId) gold += GameData.Int(pack, "gold");
                }
            }
            return gold;
        }
    }
}
