/*
 * Declares an empty MonoBehaviour component that adds no fields or behaviour of its own.
 */
using UnityEngine;

public class HexFX : MonoBehaviour
{
}
