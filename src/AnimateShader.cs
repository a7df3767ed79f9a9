/*
 * Scrolls a material's shader offset: Awake takes the renderer's material and, if there is one,
 * schedules CustomUpdate every 0.01 s to advance the offset.
 */
using UnityEngine;

public class AnimateShader : MonoBehaviour {
    public float rate = 1.0f;

    Material m_Material;
    float m_LastUpdate;
    float m_Offset = 0.0f;

	void Awake () 
    {
		
        m_Material = gameObject.renderer.material;
        if (m_Material != null)
        {
            InvokeRepeating("CustomUpdate", 0f, 0.01f);
        }
    }

    void CustomUpdate() 
    {
        // m_LastUpdate starts at 0, so the first dt is the whole Time.time up to that call.
        float dt = Time.time - m_LastUpdate;
        m_Offset += dt * rate;
        
        if (m_Material != null)
        {
            m_Material.SetVector("_Offset", new Vector4(0f, m_Offset, 250f, 250f));
        }

        m_LastUpdate = Time.time;
    }
}
