/*
 * Applies a preset sprite name, and optionally a colour, to a linked PackedSpriteSelector on
 * Awake, in edit mode as well as play mode, but only when both the selector and the name are set.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class PSSPlacer : MonoBehaviour {
	public PackedSpriteSelector packed_sprite_selector;
	public string targetSprite = string.Empty;
	public bool changeColor = false;
	public Color targetColor = Color.white; // color according to tavern family
	

    void Awake() {
        if(packed_sprite_selector != null && !string.IsNullOrEmpty(targetSprite)){
            if(changeColor){
                packed_sprite_selector.SetColor(targetColor);
            }
            packed_sprite_selector.SetSprite(targetSprite);
        }
    }
}
