/*
 * Camera-framing math for a group of world positions. Two static flags, changed by their setters
 * and read through the properties, hold the auto-panning and smart-skill-camera switches. sideCam
 * turns the line between exactly two targets into a side-on yaw. positionToCaptureTargets uses
 * getFarthestSquared and getCoeff to place the camera on the given view angles far enough back to
 * frame every target. getScale caps a camera-target distance.
 */
using UnityEngine;

internal class CamTargetHelper
{
	public CamTargetHelper()
	{

	}

	static bool _useAutoPanning = true;

	static bool _useSmartSkillCamera = true;

	public static bool UseAutoPanning
	{
		get {
			return _useAutoPanning;
		}
	}

	public static bool UseSmartSkillCam
	{
		get {
			return _useSmartSkillCamera;
		}
	}

	public static float sideCam( Vector3[] targets, Vector3 camEulerAngles )
	{
		if( targets.Length == 2) {
			Vector3 delta = targets[0] - targets[1];
			delta.Normalize();
			// (-dz*sign(dx), 0, |dx|) is perpendicular to delta in the XZ plane, because its dot with delta
			// is zero.
			Vector3 vec = new Vector3( -delta.z * Mathf.Sign( delta.x ) ,0f, Mathf.Abs( delta.x ) );

			vec.Normalize();
			// vec2eulerY gives yaw measured from +Z toward +X: (1,0,0) gives 90-0 = 90 and (0,0,1)
			// gives 90-90 = 0.
			float result = vec2eulerY(-vec);
			return result;
		}

		// Any target count other than two keeps the current yaw.
		return camEulerAngles.y;
	}

	public static void setUseAutoPanning( bool _val )
	{
		_useAutoPanning = _val;
	}

	public static void setUseSmartSkillCamera( bool _val )
	{
		_useSmartSkillCamera = _val;
	}

	private static float vec2eulerY( Vector3 vec )
	{
		return 90.0f - Mathf.Atan2( vec.z, vec.x ) * Mathf.Rad2Deg;
	}

	public static Vector3 positionToCaptureTargets( Vector3[] targets, Vector3 camEulerAngles, float h_fov, float _ratio, out Vector3 _center )
	{
		Vector3 ret;

		Vector3 sumPos = Vector3.zero;
		for(int i=0;i<targets.Length; i++) {
			sumPos += targets[i];
		}
		// An empty array never sets minCosIndex, so reading targets[-1] below throws.
		sumPos /= targets.Length;

		float maxLength = getFarthestSquared( targets );
		maxLength = Mathf.Sqrt( maxLength );

		Vector3 simulatePos = Vector3.zero;

		// A trial camera sits maxLength from the centroid, raised by pitch x and turned in XZ by
		// -y-90 degrees.
		float tempDistXZ = maxLength * (float)Mathf.Cos(camEulerAngles.x / 180 * (float)Mathf.PI );
		simulatePos.x = sumPos.x + tempDistXZ * (float)Mathf.Cos((-camEulerAngles.y - 90) / 180 * (float)Mathf.PI);
		simulatePos.y = sumPos.y + maxLength * (float)Mathf.Sin(camEulerAngles.x / 180 * (float)Mathf.PI );
		simulatePos.z = sumPos.z + tempDistXZ * (float)Mathf.Sin((-camEulerAngles.y - 90) / 180 * (float)Mathf.PI);

		Vector3 camVec = simulatePos - sumPos;
		camVec.Normalize();
		float minCos = 9999;
		int minCosIndex = -1;

		for(int i=0;i<targets.Length; i++) {
			float cosVal = 0;
			Vector3 smp = targets[i] - simulatePos;
			smp.Normalize();

			cosVal = Vector3.Dot( smp, -camVec );
			// Since cosVal is at least -1, this picks the target at the widest angle from the line
			// of sight, the one that limits framing.
			float absAbs = Mathf.Abs( cosVal + 1.0f );
			if( absAbs < minCos ) {
				minCos = absAbs;
				minCosIndex = i;
			}

		}

		Vector3 alpha = targets[minCosIndex];

		// theta is h_fov converted to radians, then scaled by _ratio.
		float coeff = getCoeff( sumPos, alpha, camVec, ((float)Mathf.PI / 180.0f * h_fov) * _ratio);
		ret = sumPos + coeff * camVec * 1.0f;
		_center = sumPos;

		return ret;
	}

	private static float getFarthestSquared( Vector3[] targets )
	{
		float maxDistSquared = 0.0f;
		for(int i=0;i<targets.Length; i++) {
			for(int j=i+1;j<targets.Length; j++) {
				float temp = Mathf.Pow( targets[i].x - targets[j].x, 2.0f ) + Mathf.Pow( targets[i].y - targets[j].y, 2.0f ) + Mathf.Pow( targets[i].z - targets[j].z, 2.0f );
				if( temp > maxDistSquared ) {
					maxDistSquared = temp;
				}
			}
		}

		return maxDistSquared;
	}

	private static float getCoeff( Vector3 centerPos, Vector3 objPos, Vector3 camVec, float theta )
	{
		Vector3 togoVec = objPos - centerPos;
		float togoDist = togoVec.magnitude;
		togoVec.Normalize();

		float phi = Vector3.Dot( togoVec, camVec );
		// d is objPos's distance off the camVec axis, since sin(acos(phi)) = sqrt(1-phi²).
		float d = togoDist * (float)Mathf.Sin(Mathf.Acos( phi ));

		float toTanDist = d / Mathf.Tan( theta );

		// Gives the distance along camVec at which objPos appears theta off-axis: 2 off-axis, 0
		// along, theta 45° gives 2/1 + 0 = 2.
		return toTanDist + phi * togoDist;
	}

	static float maxDist = 10.0f;

	public static float getScale( Vector3 cam, Vector3 camEulerAngles, Vector3 target )
	{
		// camEulerAngles is not read, so only straight-line distance counts.
		float scale = Mathf.Pow( cam.x - target.x, 2f ) + Mathf.Pow( cam.y - target.y, 2f ) + Mathf.Pow( cam.z - target.z, 2f );

		scale = Mathf.Sqrt( scale );
		// Distances above maxDist are clamped, so 14 gives 10.
		if( scale > maxDist ) {
			scale = maxDist;
		}

		return scale;
	}
}
