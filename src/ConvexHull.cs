/*
 * Scatters copies of a prefab at random points on a 10 by 10 square of the x/z plane, wraps a
 * convex hull around them and tests points against it. init destroys the previous copies, spawns
 * new ones, passes their x/z coordinates to boundingConvexHull and keeps the result in outxz.
 * Update2 draws outxz and tests the prefab's own position against it. boundingConvexHull and
 * insideConvexHullTest are static and take plain Vector2 lists, so they can be used without the
 * component.
 */
using UnityEngine;
using System.Collections.Generic;
using taldavio.Battle;
using taldavio.Battle.Helpers;

public class ConvexHull : MonoBehaviour
{
	public GameObject cubeGO;

	private List<GameObject> gos;
	public int dotCount = 20;

	private List<Vector2> outxz;

	void Start ()
	{
	}

	/// <summary>
	/// Update2 calls this on each Space press. The old cubes are destroyed first, so copies do not
	/// pile up across runs.
	/// </summary>
	private void init()
	{
		//init
		if (gos != null) {
			foreach (GameObject go in gos) {
				DestroyImmediate(go);
			}
			gos.Clear();
		}

		List<Vector2> inputPts = new List<Vector2>();
		gos = new List<GameObject>();
		for (int i=0; i<dotCount; i++)
		{
			// Random.value lies in [0,1], so after scaling by 10 each point falls in the square
			// from (0,0,0) to (10,0,10), the same square the red and green axis lines in Update2
			// span.
			Vector3 inPoint = new Vector3(Random.value, 0, Random.value);
			inPoint *= 10;
			GameObject cubeCopy = Instantiate(cubeGO,inPoint,Quaternion.identity) as GameObject;
			gos.Add (cubeCopy);
			// The hull works in 2D, so world z becomes the vector's y.
			Vector2 pt2d = new Vector2(inPoint.x, inPoint.z);
			inputPts.Add(pt2d);
		}

		var hull = boundingConvexHull (inputPts);
		outxz = hull;

		//debug
		int inC = 0;
		// Counts the input points the test reports as inside. Points lying on an edge give a zero
		// cross product, so they count as inside.
		for (int i=0; i<inputPts.Count; i++) {
			if (insideConvexHullTest(inputPts[i], hull)) {
				inC++;
			}
		}
		Debug.Log (inC+" / "+inputPts.Count);
		
	}

	/// <summary>
	/// Draws a closed loop: the first call joins the last point back to the first, and the loop
	/// draws the remaining segments.
	/// </summary>
	public static void debugDraw(List<Vector3> lineSegs){
		int last = lineSegs.Count - 1;
		Debug.DrawLine(lineSegs[0], lineSegs[last], Color.white,3);
		for (int i=0; i<lineSegs.Count-1; i++)
		{
			Debug.DrawLine(lineSegs[i],lineSegs[i+1], Color.white,3);
		}
	}

	void Update2()
	{
		if (Input.GetKeyDown (KeyCode.Space))
		{
			init();
		}
		
		Debug.DrawLine(new Vector3(0,0,0), new Vector3(10,0,0), Color.red);
		Debug.DrawLine(new Vector3(0,0,0), new Vector3(0,0,10), Color.green);

		if (outxz == null) {
			return;
		}

		int last = outxz.Count - 1;
		Debug.DrawLine(new Vector3(outxz[0].x, 0, outxz[0].y), new Vector3(outxz[last].x, 0, outxz[last].y), Color.red);

		for (int i=0; i<outxz.Count-1; i++)
		{
			Debug.DrawLine(new Vector3(outxz[i].x, 0, outxz[i].y), new Vector3(outxz[i+1].x, 0, outxz[i+1].y), Color.white);
		}

		Vector2 pt2d = new Vector2(cubeGO.transform.position.x, cubeGO.transform.position.z);
		if (insideConvexHullTest (pt2d, outxz)) {
			D.Log("inside");
		} else {
			D.Log("outside");
		}
	}

	/// <summary>
	/// Treats the list as a closed polygon and reports the point as outside if it lies strictly
	/// left of any edge, including the last-to-first edge. This matches the clockwise order in
	/// which boundingConvexHull walks when y is taken as up. Because a closed hull lists its start
	/// point twice, its last-to-first edge has zero length and never excludes a point.
	/// </summary>
	public static bool insideConvexHullTest(Vector2 point, List<Vector2> lineSegs)
	{
		bool isInside = true;
		for (int i=0; i<lineSegs.Count-1; i++) {
			if(isLeft (lineSegs[i], lineSegs[i+1], point)){
				isInside = false;
			}
		}
		int last = lineSegs.Count-1;
		if(isLeft (lineSegs[last], lineSegs[0], point)){
			isInside = false;
		}
		return isInside;
	}

	/// <summary>
	/// Returns whether the 2D cross product of ab and ac is positive, meaning c is
	/// counter-clockwise of ab. For example, a=(0,0), b=(1,0), c=(0,1) gives 1*1-0*0=1, so true;
	/// collinear points give 0, so false.
	/// </summary>
	private static bool isLeft(Vector2 a, Vector2 b, Vector2 c)
	{
		return ((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) > 0;
	}


	/// <summary>
	/// Gift wrapping: starting from the leftmost point, each step takes the input point whose
	/// direction from the current point has a dot product closest to 1 with the previous step's
	/// direction, i.e. the smallest turn. The first reference direction is straight up. For
	/// example, from (0,0) with points (1,1) and (1,-1), the dots with (0,1) are 0.707 and -0.707,
	/// so (1,1) comes next.
	/// </summary>
	public static List<Vector2> boundingConvexHull(List<Vector2> inputPts)
	{
		List<Vector2> hullPts = new List<Vector2>();

		//give me the left most point
		Vector3 leftPoint = inputPts[0];
		int firstIndex = 0;
		// Strict less-than keeps the earliest of several points that share the lowest x.
		for (int i=1; i<inputPts.Count; i++) {
			if(inputPts[i].x < leftPoint.x)
			{
				leftPoint = inputPts[i];
				firstIndex = i;
			}
		}
		hullPts.Add (inputPts[firstIndex]);


		//first up direction is next
		Vector2 nextVec = new Vector2 (0, 1);
		Vector2 currPoint = leftPoint;
		// Caps the walk at one step per input point.
		for (int i=0, len = inputPts.Count; i<len; i++) {
			//init
			float minAng = 99.9f;
			// minAng starts above the largest possible |dot-1|, which is 2, so the first usable
			// candidate is always taken.
			int indexOfNext = -1;
			Vector2 newNext = Vector2.zero;
			for (int j=0; j<inputPts.Count; j++)
			{
				//get the connecting line
				Vector2 lineAB = (inputPts[j] - currPoint);
				lineAB.Normalize();
				// Normalize yields zero for the current point itself and for any duplicate of it,
				// so these are skipped.
				if(lineAB.x == 0 && lineAB.y == 0)
				{
					continue;
				}

				//calc it's angle
				float ang = Vector2.Dot(lineAB, nextVec);
				if (Mathf.Abs(ang-1) < minAng) {
					indexOfNext = j;
					minAng = Mathf.Abs(ang-1F);
					newNext = lineAB;
				}
			}

			//store it
			nextVec = newNext; 
			// The chosen direction becomes the reference for the next step's turn comparison. When
			// the walk reaches firstIndex again, the start point is added a second time before the
			// loop breaks.
			currPoint = inputPts[indexOfNext];
			hullPts.Add (inputPts[indexOfNext]);

			//close the loop
			if (indexOfNext == firstIndex) {break;}

		}

		return hullPts;
	}
}
