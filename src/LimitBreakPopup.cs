/*
 * Shows a popup with a unit avatar and a name, keeps it on screen for a set time and then
 * dismisses it and destroys its own object. Awake brings in the panel, Setup supplies the avatar,
 * text and lifetime, and Update moves through three stages: showing the name, counting down, and
 * destroying.
 */
using UnityEngine;

/// <summary>
/// Limit Break Pop Ups
/// </summary>
public class LimitBreakPopup : GameMenu
{
    UIPanelManager m_PanelManager;
    public PackedSpriteSelector avatar;
    bool m_BrangIn = false;
    bool m_BrangOut = false;
    public SpriteText txtName;
    string myname;
    /// <summary>
    /// Seconds on screen once the panel has arrived; 0.5 unless Setup gives another value.
    /// </summary>
    float m_Timer = 0.5f;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        m_PanelManager = this.gameObject.GetComponentInChildren<UIPanelManager>();
        if (m_PanelManager)
        {
            // Dismissing the panel at once before BringIn makes the panel transition in from its
            // hidden state.
            m_PanelManager.DismissImmediate();
            m_PanelManager.BringIn(0);
        }
    }

    public void Setup(int classID, string limitName, float lifeTime)
    {
        m_Timer = lifeTime;
        myname = limitName;
        if (Database.classDB.unitAvatars.ContainsKey(classID))
        {
            avatar.SetSprite(Database.classDB.unitAvatarsSmall[classID]); 
        }
    }

    void Update()
    {
        if (!m_BrangIn)
        {
            // Each stage waits until the panel has stopped transitioning, so the name appears only
            // once the panel is fully in.
            if(m_PanelManager.initialPanel != null && !m_PanelManager.initialPanel.IsTransitioning)
            {
                txtName.Text = myname;
                m_BrangIn = true;
            }
           
        }
        else if (!m_BrangOut)
        {
            if(m_PanelManager.initialPanel != null && !m_PanelManager.initialPanel.IsTransitioning)
            {
                m_Timer -= Time.deltaTime;
                if (m_Timer <= 0)
                {
                    txtName.Text = string.Empty;
                    m_PanelManager.Dismiss(UIPanelManager.MENU_DIRECTION.Auto);
                    m_BrangOut = true;
                }
            }
        }
        else
        {
            // Destroys the object only after the dismiss transition has finished.
            if(m_PanelManager.initialPanel != null && !m_PanelManager.initialPanel.IsTransitioning)
            {
                DestroyImmediate(this.gameObject);
            }
        }
    }
}
