/*
 * Shows a line of text and destroys itself when its lifetime, one second unless Setup sets
 * another, counts down to zero.
 */
using UnityEngine;

public class TextPopup : GameMenu
{
    public SpriteText txtHead;

    float life = 1;

    public void Setup(string txt, float lifeTime)
    {
        life = lifeTime;
        txtHead.Text = txt;
    }

    void Update()
    {
        life -= Time.deltaTime;
        if (life <= 0)
        {
            D.Log("REMOVE");
            Destroy(gameObject);
        }
    }
}
