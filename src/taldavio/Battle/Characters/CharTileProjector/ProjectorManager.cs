/*
 * Builds a transparent 256×256 texture, paints an 8×8 pixel block for each highlighted tile at its
 * offset from the character's current tile, and sets it as the projector material's _ShadowTex.
 * Each highlight call replaces and destroys the texture from the previous call, so only one
 * texture is live per manager. Tile images are loaded by color name from Resources.
 */
using System.Collections.Generic;
using taldavio.Battle.Tile;
using UnityEngine;

namespace taldavio.Battle.Characters.CharTileProjector
{
	public class ProjectorManager
    {
        private const int BG_TEXTURE_SIZE = 256;
        public const int GRID_SIZE = 32;
        private static Color32[] emptyColorArray;

        private bool highlightToggle;
        private Texture2D lastBGTexture;

        private readonly Character c;
        private readonly Projector p;


        public ProjectorManager(Character c, Projector p)
        {
            this.c = c;
            this.p = p;

            // Set to 256 and then inverted, the mask ignores every layer except layer 8.
            p.ignoreLayers = BG_TEXTURE_SIZE;
            p.ignoreLayers = ~p.ignoreLayers;

            p.orthographicSize = GRID_SIZE;
        }

        public void disableProjector()
        {
            this.p.enabled = false;
        }

        public void highlightTiles(Dictionary<TileID, TileColorPair> pairs)
        {
            highlightToggle = !highlightToggle;
            Texture2D bgTexture = getNewEmptyBGTexture();
            Texture2D tileTexture = null;
            var oldColorName = string.Empty;

            // The tile texture is reloaded only when the color differs from the previous entry's,
            // so consecutive same-colored entries share one load.
            foreach(var tileID in pairs)
            {
                TileColorPair pair = tileID.Value;
                if (pair.color != oldColorName)
                {
                    tileTexture = getTileTextureByColorName(pair.color);
                }
                oldColorName = pair.color;

                addTileToBG(tileTexture, bgTexture, pair.tileID);
            }
            bgTexture.Apply();
            this.p.material.SetTexture("_ShadowTex" , bgTexture);
            this.p.enabled = true;
        }

        public void highlightSingleTile(TileID tileID, string color)
        {
            Texture2D tileTexture = getTileTextureByColorName(color);
            Texture2D bgTexture = getNewEmptyBGTexture();

            addTileToBG(tileTexture, bgTexture, tileID);
            bgTexture.Apply();
            this.p.material.SetTexture("_ShadowTex" , bgTexture);
            this.p.enabled = true;
        }

        private void addTileToBG(Texture2D tileText, Texture2D bgText, TileID tileID)
        {
            // The whole tile image is written into an 8×8 block, so it must hold exactly 64
            // pixels.
            var texCols = tileText.GetPixels();
            var addTileID = new TileID(tileID.X - c.currentTile.X, tileID.Z - c.currentTile.Z);
            // With the character's tile at the centre, offset (1,-2) maps to x=8+124=132 and
            // y=-16+124=108. The block fits in the 256 texture only for offsets from -15 to 15.
            bgText.SetPixels(addTileID.X*8 + 128 - 4, addTileID.Z*8 + 128 - 4, 8, 8, texCols);
        }

        private Texture2D getNewEmptyBGTexture()
        {
            if (lastBGTexture != null)
            {
                UnityEngine.Object.Destroy(lastBGTexture);
            }
            var newText = new Texture2D(BG_TEXTURE_SIZE, BG_TEXTURE_SIZE, TextureFormat.ARGB32, false);
            lastBGTexture = newText;
            newText.filterMode = FilterMode.Point;
            var bgTexture = newText;
            // The cleared pixel array is built once and shared by every instance.
            if (emptyColorArray == null)
            {
                var emptyColors = new Color32[BG_TEXTURE_SIZE*BG_TEXTURE_SIZE];
                for (var i = 0; i < emptyColors.Length; i++)
                {
                    emptyColors[i] = Color.clear;
                }
                emptyColorArray = emptyColors;
            }
            bgTexture.SetPixels32(emptyColorArray);
            bgTexture.wrapMode = TextureWrapMode.Clamp;

            return bgTexture;
        }

        private Texture2D getTileTextureByColorName(string color)
        {
            // The as cast gives null if the asset is missing or is not a Texture2D.
            return Resources.Load("Battle/Textures/ProjectorTiles/" + color, typeof (Texture2D)) as Texture2D;
        }
    }
}
