using UnityEngine;

/// <summary>
/// Loadscreen for fights
/// </summary>
public class LoadShieldMenu : GameMenu
{
    public SpriteText txtTip;
	
    void Awake()
    {
    }
	
    void Start()
    {
    }
}
