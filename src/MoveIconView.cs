/*
 * Shows a character's move state through three particle systems. setState sets their start sizes
 * and colors for the given state, and Update pulses the two effect systems while the state is
 * SELECTED.
 */
using taldavio.Battle.Characters;
using UnityEngine;

public class MoveIconView : MonoBehaviour {

    public ParticleSystem ps_move;
    public ParticleSystem ps_fx1;
    public ParticleSystem ps_fx2;

    /// <summary>
    /// Update reads this every frame. It is stored even when a particle system is missing.
    /// </summary>
    private CharacterManager.MoveIconStates _state;

    /// <summary>
    /// startVal is the resting size of both effect systems while selected; range is how far they
    /// drift from it before being reset.
    /// </summary>
    public float startVal = 2.0f;
    public float range = 1.0f;

    void Awake()
    {
    }

	void Start () {
	}

    public void setState(CharacterManager.MoveIconStates state)
    {
        this._state = state;
        // If any particle system is unassigned, nothing visible changes, but the state has already
        // been stored.
        if (ps_move == null || ps_fx1 == null || ps_fx2 == null)
        {
            return;
        }

        // A start size of zero hides newly emitted particles. ERR matches no branch and leaves the
        // systems as they were.
        if (state == CharacterManager.MoveIconStates.BLANK)
        {
            ps_move.startSize = 0.0f;
            ps_fx1.startSize = 0.0f;
            ps_fx2.startSize = 0.0f;
        }
        else
        {
            if (state == CharacterManager.MoveIconStates.UNMOVED)
            {
                // Unmoved own units are cyan and hostile ones red, both at size 3.
                ps_move.startColor = Color.cyan;
                ps_move.startSize = 3.0f;
                ps_fx1.startSize = 0.0f;
                ps_fx2.startSize = 0.0f;
            }
            else if (state == CharacterManager.MoveIconStates.MOVED)
            {
                // MOVED only hides all three systems, so ps_move keeps its last color.
                ps_move.startSize = 0.0f;
                ps_fx1.startSize = 0.0f;
                ps_fx2.startSize = 0.0f;
            }
            else if (state == CharacterManager.MoveIconStates.SELECTED)
            {
                ps_move.startSize = 0.0f;
                ps_move.startColor = Color.black;
                ps_fx1.startSize = startVal;
                ps_fx2.startSize = startVal;
            }
            else if (state == CharacterManager.MoveIconStates.HOSTILE)
            {
                ps_move.startColor = Color.red;
                ps_move.startSize = 3.0f;
                ps_fx1.startSize = 0.0f;
                ps_fx2.startSize = 0.0f;

            }
        }
    }


	// Update is called once per frame
	void Update () {
	    if (ps_move == null || ps_fx1 == null || ps_fx2 == null)
	    {
	        return;
	    }
		
        // fx1 grows and fx2 shrinks at 1.2 units per second, so the two sizes cycle in opposite
        // directions. For example, with startVal 2 and range 1, fx1 passes 3 after about 0.83
        // seconds and snaps back to 2, while fx2 drops below 1 and snaps back to 2.
        if (this._state == CharacterManager.MoveIconStates.SELECTED)
        {
            ps_fx1.startSize += Time.deltaTime*1.2f;
            ps_fx2.startSize -= Time.deltaTime*1.2f;

            if (ps_fx1.startSize > startVal+range)
            {
                ps_fx1.startSize = startVal;
            }
            if (ps_fx2.startSize < startVal - range)
            {
                ps_fx2.startSize = startVal;
            }
        }
	}
}
