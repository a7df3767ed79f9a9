/*
 * Prepares a button for the bounce effect: it makes sure a MouseBloop is present and registers the
 * shared bounce input delegate on the object's button or radio button.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegisterBloop : MonoBehaviour
{
    void Awake()
    {

        // A MouseBloop on any child counts; otherwise one is added to this object.
        MouseBloop bounceScript = this.gameObject.GetComponentInChildren<MouseBloop>();

        if (bounceScript == null)
        {
            bounceScript = this.gameObject.AddComponent<MouseBloop>();
            if (bounceScript == null)
            {
                D.LogWarning("Couldn't add blooper to: " + this.gameObject.name);
            }
        }



        UIButton tButt = this.gameObject.GetComponent<UIButton>();

        // Once the delegate is registered the component removes itself. If the object has neither
        // control type, it stays attached and nothing is registered.
        if (tButt != null)
        {
            tButt.AddInputDelegate(HexworldMenuManager.ButtBounceDelegate);
            Destroy(this);
            return;
        }

        UIRadioBtn tRadio = this.gameObject.GetComponent<UIRadioBtn>();

        if (tRadio != null)
        {
            tRadio.AddInputDelegate(HexworldMenuManager.ButtBounceDelegate);
            Destroy(this);
            return;
        }
    }
}
