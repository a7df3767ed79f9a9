using UnityEngine;

/// <summary>
/// Types m_TextToType into the sprite text one letter at a time, then shows the full original text
/// and removes itself.
/// </summary>
public class BTUT_TextTyper : MonoBehaviour {

    public SpriteText m_SpriteTextToUpdate;
    public float m_DelayPerLetter = 0.05f; //note: remember this will be called at 100 times !!
    public string m_TextToType = string.Empty;

    private string m_FinalText = string.Empty; //incase we put in the color/trigger sequences

    private float m_Timer = 0; //tells us how many elapsed seconds since last letter call
    private int m_Index = 0;
    private float m_LastUpdate = 0;

    private void Start() {

        // Keep the unstripped text so the color sequences can be put back once typing ends.
        m_FinalText = m_TextToType;

        // Each pass removes a 9-character block at the first "[#" and then the next "[#]" marker.
        // That way colour codes are never typed out letter by letter. The loop only runs while a
        // "[#]" is still present.
        while (m_TextToType.Contains("[#]")) {

            int index = m_TextToType.IndexOf("[#");
            if (index != -1) {

                m_TextToType = m_TextToType.Remove(index, 9);
                index = m_TextToType.IndexOf("[#]");
                if (index != -1) {
                    m_TextToType = m_TextToType.Remove(index, 3); //the '[#]' part
                }
            }
        }

        if (m_SpriteTextToUpdate != null) {
            // The repeat rate stays fixed at 0.01 s. Real letter pacing comes from
            // m_DelayPerLetter measured against Time.time.
            InvokeRepeating("UpdateText", 0, 0.01f); //always set to 100th of second!
        }
        else {
            Destroy(this); //remove script component from game object
        }
    }

    private void UpdateText() {

        if (m_SpriteTextToUpdate != null && m_TextToType.Length > 0) {

            // Adds the real time since the last call. m_LastUpdate starts at 0, so the first call
            // adds all of Time.time and the first letter appears at once.
            m_Timer += Time.time - m_LastUpdate;
            if (m_Timer > m_DelayPerLetter) {
                m_Timer = 0;

                if (m_Index < m_TextToType.Length) {
                    m_Index++;
                    m_SpriteTextToUpdate.Text = m_TextToType.Substring(0, m_Index);
                }
                else {
                    // Runs one call after the last letter, so the coloured final text replaces the
                    // plain typed text.
                    m_SpriteTextToUpdate.Text = m_FinalText; //restore proper color/sequences
                    CancelInvoke("UpdateText");
                    Destroy(this); //remove script component from game object
                    return; //break out of function, since we are finished
                }
            }

            m_LastUpdate = Time.time;
        }
        else {
            CancelInvoke("UpdateText");
            Destroy(this); //remove script component from game object
        }

    }
}
