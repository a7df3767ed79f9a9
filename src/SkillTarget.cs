using UnityEngine;
using taldavio.Battle.Helpers;
using taldavio.Battle.Characters;

/// <summary>
/// Stores a world position with Euler angles, both set by the constructor.
/// </summary>
public class SkillTarget {
    public Vector3 position;
    public Vector3 eulerAngles;
    public SkillTarget(Vector3 _position, Vector3 _angles) {
        position = _position;
        eulerAngles = _angles;
    }
}
