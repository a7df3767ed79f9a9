// Stands in for iTween (the tweening library): each tween is an iTween component on the tweened object that
// moves its value from start to end over "time" seconds of the engine's clock (after "delay"), eased by
// "easetype", and calls back by SendMessage: "onstart", "onupdate" (ValueTo hands it the current value) and
// "oncomplete", each on its "...target" object when given, else on the tweened object. Paths are
// Catmull-Rom curves through the given points.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each call runs through Launch, which first removes any running tween of the same type on the
/// object (value tweens are exempt) and then adds a new iTween component whose Setup reads the
/// shared args table. Begin captures the start and end values, either at once or once Update has
/// counted the delay down. After that, each frame Update passes the eased fraction of elapsed time
/// to Apply. On the last frame Apply gets the full fraction, the component is destroyed, and
/// "oncomplete" is sent. Paths gain an extra control point at each end before Catmull-Rom
/// interpolation.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic,
		punch
	}

	private const float DefaultTime = 1f;
	private const EaseType DefaultEase = EaseType.easeOutExpo;

	/// <summary>What the tween changes: move, rotate, look, shake, color, audio or value.</summary>
	public string type;
	public string tweenName;
	public float time;
	public float delay;
	public EaseType easeType;

	private Hashtable args;
	private bool isLocal;
	private float elapsed;
	private bool started;
	private bool stopped;

	private Vector3 fromV, toV;
	private Vector3[] path;
	private Color fromC, toC;
	private float fromF, toF, fromPitch, toPitch;
	private object fromValue, toValue;
	private Renderer[] renderers;
	private AudioSource audioSource;

	#region Starting tweens

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2)
		{
			table.Add(args[i], args[i + 1]);
		}
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	/// <summary>"position" (Vector3 or Transform), or "x"/"y"/"z", or "path" (Vector3[] or Transform[]); "islocal", "speed".</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, "move", args);
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		RotateTo(target, Hash("rotation", rotation, "time", time));
	}

	/// <summary>"rotation" (Euler Vector3 or Transform) or "x"/"y"/"z"; each angle takes the short way round.</summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, "rotate", args);
	}

	/// <summary>"amount" in whole turns (1 = 360 degrees) or "x"/"y"/"z", added to the current angles.</summary>
	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, "rotateby", args);
	}

	/// <summary>"looktarget" (Vector3 or Transform); "axis" ("x", "y" or "z") turns about that axis only.</summary>
	public static void LookTo(GameObject target, Hashtable args)
	{
		Launch(target, "look", args);
	}

	/// <summary>"from" and "to" (float, Vector2, Vector3 or Color); "onupdate" gets each value.</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		// This stub checks only "from" and "to". iTween also requires an "onupdate" callback and
		// logs this error if it is missing.
		if (args == null || !args.Contains("from") || !args.Contains("to"))
		{
			Debug.LogError("iTween Error: ValueTo() requires a 'from' and 'to' value.");
			return;
		}
		Launch(target, "value", args);
	}

	public static void ColorTo(GameObject target, Color color, float time)
	{
		ColorTo(target, Hash("color", color, "time", time));
	}

	/// <summary>"color", or "r"/"g"/"b"/"a"; tints the materials of the object's renderers and its children's.</summary>
	public static void ColorTo(GameObject target, Hashtable args)
	{
		Launch(target, "color", args);
	}

	public static void AudioTo(GameObject target, float volume, float pitch, float time)
	{
		AudioTo(target, Hash("volume", volume, "pitch", pitch, "time", time));
	}

	/// <summary>"volume" and "pitch" of the object's AudioSource (or "audiosource").</summary>
	public static void AudioTo(GameObject target, Hashtable args)
	{
		Launch(target, "audio", args);
	}

	public static void ShakeRotation(GameObject target, Vector3 amount, float time)
	{
		ShakeRotation(target, Hash("amount", amount, "time", time));
	}

	/// <summary>Random turns up to "amount" degrees, dying out over the time; ends at the angles it began at.</summary>
	public static void ShakeRotation(GameObject target, Hashtable args)
	{
		Launch(target, "shake", args);
	}

	private static void Launch(GameObject target, string type, Hashtable args)
	{
		if (target == null)
		{
			return;
		}
		args = args ?? new Hashtable();
		// A new tween of the same kind takes over from the one running (values run side by side).
		if (type != "value")
		{
			foreach (iTween other in target.GetComponents<iTween>())
			{
				if (other.type == type && !other.stopped)
				{
					other.Dispose();
				}
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.Setup(type, args);
	}

	private void Setup(string type, Hashtable args)
	{
		this.type = type;
		this.args = args;
		tweenName = args.Contains("name") ? (string)args["name"] : null;
		time = args.Contains("time") ? ToFloat(args["time"]) : DefaultTime;
		delay = args.Contains("delay") ? ToFloat(args["delay"]) : 0f;
		isLocal = args.Contains("islocal") && (bool)args["islocal"];
		easeType = DefaultEase;
		if (args.Contains("easetype"))
		{
			object e = args["easetype"];
			easeType = e is EaseType ? (EaseType)e : (EaseType)Enum.Parse(typeof(EaseType), e.ToString(), true);
		}
		if (type == "shake" && !args.Contains("easetype"))
		{
			easeType = EaseType.linear;
		}
		// Begin runs inside the MoveTo (or other) call here, so the start values are read and
		// "onstart" is sent before that call returns. iTween does this from the component's Start,
		// which comes after the call.
		if (delay <= 0f)
		{
			Begin();
		}
	}

	private static float ToFloat(object o)
	{
		return Convert.ToSingle(o);
	}

	#endregion

	#region Running

	/// <summary>Reads the start values when the tween begins (after its delay), as the object is then.</summary>
	private void Begin()
	{
		started = true;
		Transform t = transform;
		switch (type)
		{
			case "move":
				fromV = isLocal ? t.localPosition : t.position;
				if (args.Contains("path"))
				{
					Vector3[] pts = PathPoints(args["path"]);
					path = new Vector3[pts.Length + 1];
					path[0] = fromV;
					Array.Copy(pts, 0, path, 1, pts.Length);
					toV = pts[pts.Length - 1];
				}
				else
				{
					toV = TargetVector(fromV, "position", false);
				}
				if (args.Contains("speed"))
				{
					// When there is a path, this stub still uses the straight distance from start
					// to end. iTween divides the path's length by the speed instead.
					time = Vector3.Distance(fromV, toV) / ToFloat(args["speed"]);
				}
				break;
			case "rotate":
				fromV = isLocal ? t.localEulerAngles : t.eulerAngles;
				toV = TargetVector(fromV, "rotation", true);
				toV = new Vector3(ShortWay(fromV.x, toV.x), ShortWay(fromV.y, toV.y), ShortWay(fromV.z, toV.z));
				break;
			case "rotateby":
				fromV = isLocal ? t.localEulerAngles : t.eulerAngles;
				Vector3 turns = args.Contains("amount") ? (Vector3)args["amount"] : Vector3.zero;
				if (args.Contains("x")) turns.x = ToFloat(args["x"]);
				if (args.Contains("y")) turns.y = ToFloat(args["y"]);
				if (args.Contains("z")) turns.z = ToFloat(args["z"]);
				toV = fromV + turns * 360f;
				break;
			case "look":
				fromV = t.eulerAngles;
				Vector3 lookAt = args["looktarget"] is Transform ? ((Transform)args["looktarget"]).position : (Vector3)args["looktarget"];
				Quaternion before = t.rotation;
				t.LookAt(lookAt);
				toV = t.eulerAngles;
				t.rotation = before;
				if (args.Contains("axis"))
				{
					string axis = (string)args["axis"];
					toV = new Vector3(axis == "x" ? toV.x : fromV.x, axis == "y" ? toV.y : fromV.y, axis == "z" ? toV.z : fromV.z);
				}
				toV = new Vector3(ShortWay(fromV.x, toV.x), ShortWay(fromV.y, toV.y), ShortWay(fromV.z, toV.z));
				break;
			case "shake":
				fromV = isLocal ? t.localEulerAngles : t.eulerAngles;
				toV = args.Contains("amount") ? (Vector3)args["amount"] : Vector3.zero;
				if (args.Contains("x")) toV.x = ToFloat(args["x"]);
				if (args.Contains("y")) toV.y = ToFloat(args["y"]);
				if (args.Contains("z")) toV.z = ToFloat(args["z"]);
				break;
			case "color":
				// Child renderers are always tinted here, because "includechildren" is ignored. In
				// iTween, "includechildren" set to false tints the object alone.
				List<Renderer> found = new List<Renderer>(GetComponentsInChildren<Renderer>());
				renderers = found.ToArray();
				fromC = renderers.Length > 0 && renderers[0].material != null ? renderers[0].material.color : Color.white;
				toC = args.Contains("color") ? (Color)args["color"] : fromC;
				if (args.Contains("r")) toC.r = ToFloat(args["r"]);
				if (args.Contains("g")) toC.g = ToFloat(args["g"]);
				if (args.Contains("b")) toC.b = ToFloat(args["b"]);
				if (args.Contains("a")) toC.a = ToFloat(args["a"]);
				break;
			case "audio":
				audioSource = args.Contains("audiosource") ? (AudioSource)args["audiosource"] : GetComponent<AudioSource>();
				if (audioSource == null)
				{
					Debug.LogError("iTween Error: AudioTo requires an AudioSource.");
					Dispose();
					return;
				}
				fromF = audioSource.volume;
				fromPitch = audioSource.pitch;
				toF = args.Contains("volume") ? ToFloat(args["volume"]) : fromF;
				toPitch = args.Contains("pitch") ? ToFloat(args["pitch"]) : fromPitch;
				break;
			case "value":
				fromValue = args["from"];
				toValue = args["to"];
				break;
		}
		Callback("onstart", null);
	}

	private Vector3 TargetVector(Vector3 current, string key, bool euler)
	{
		Vector3 v = current;
		if (args.Contains(key))
		{
			object o = args[key];
			if (o is Transform)
			{
				Transform tr = (Transform)o;
				v = euler ? (isLocal ? tr.localEulerAngles : tr.eulerAngles) : (isLocal ? tr.localPosition : tr.position);
			}
			else
			{
				v = (Vector3)o;
			}
		}
		if (args.Contains("x")) v.x = ToFloat(args["x"]);
		if (args.Contains("y")) v.y = ToFloat(args["y"]);
		if (args.Contains("z")) v.z = ToFloat(args["z"]);
		return v;
	}

	/// <summary>The end angle moved to within 180 degrees of the start, so the turn takes the short way.</summary>
	private static float ShortWay(float from, float to)
	{
		float diff = (to - from) % 360f;
		if (diff > 180f) diff -= 360f;
		if (diff < -180f) diff += 360f;
		return from + diff;
	}

	void Update()
	{
		if (stopped)
		{
			return;
		}
		if (!started)
		{
			delay -= Time.deltaTime;
			if (delay > 0f)
			{
				return;
			}
			Begin();
			if (stopped)
			{
				return;
			}
		}
		// The scaled clock is always used here, because "ignoretimescale" is ignored. iTween can
		// run on unscaled time when that key is true.
		elapsed += Time.deltaTime;
		bool done = time <= 0f || elapsed >= time;
		float pct = done ? 1f : elapsed / time;
		object value = Apply(pct, done);
		Callback("onupdate", value);
		// Every tween ends after a single run, because "looptype" is ignored. iTween restarts the
		// tween for "loop" and runs it back and forth for "pingPong".
		if (done)
		{
			Dispose();
			Callback("oncomplete", null);
		}
	}

	/// <summary>Sets the tweened value at pct of the time (1 = the end value exactly); gives the value for onupdate.</summary>
	private object Apply(float pct, bool done)
	{
		float e = done ? 1f : Ease(easeType, pct);
		Transform t = transform;
		switch (type)
		{
			case "move":
				Vector3 pos = path != null ? (done ? toV : Interp(MakeControlPoints(path), e)) : Vector3.LerpUnclamped(fromV, toV, e);
				if (isLocal) t.localPosition = pos; else t.position = pos;
				return null;
			case "rotate":
			case "rotateby":
			case "look":
				Vector3 rot = Vector3.LerpUnclamped(fromV, toV, e);
				if (isLocal) t.localEulerAngles = rot; else t.eulerAngles = rot;
				return null;
			case "shake":
				Vector3 shake = fromV;
				if (!done)
				{
					float left = 1f - pct;
					shake += new Vector3(toV.x * UnityEngine.Random.Range(-1f, 1f), toV.y * UnityEngine.Random.Range(-1f, 1f), toV.z * UnityEngine.Random.Range(-1f, 1f)) * left;
				}
				if (isLocal) t.localEulerAngles = shake; else t.eulerAngles = shake;
				return null;
			case "color":
				Color c = new Color(fromC.r + (toC.r - fromC.r) * e, fromC.g + (toC.g - fromC.g) * e, fromC.b + (toC.b - fromC.b) * e, fromC.a + (toC.a - fromC.a) * e);
				foreach (Renderer r in renderers)
				{
					if (r != null && r.material != null)
					{
						r.material.color = c;
					}
				}
				return null;
			case "audio":
				audioSource.volume = fromF + (toF - fromF) * e;
				audioSource.pitch = fromPitch + (toPitch - fromPitch) * e;
				return null;
			case "value":
				if (fromValue is Vector3)
				{
					return Vector3.LerpUnclamped((Vector3)fromValue, (Vector3)toValue, e);
				}
				if (fromValue is Vector2)
				{
					Vector2 a = (Vector2)fromValue, b = (Vector2)toValue;
					return new Vector2(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e);
				}
				if (fromValue is Color)
				{
					Color a = (Color)fromValue, b = (Color)toValue;
					return new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
				}
				float from = ToFloat(fromValue), to = ToFloat(toValue);
				return from + (to - from) * e;
		}
		return null;
	}

	/// <summary>Sends the callback named under key to its target ("...target", else this object).</summary>
	private void Callback(string key, object value)
	{
		if (!args.Contains(key))
		{
			return;
		}
		GameObject receiver = args.Contains(key + "target") ? (GameObject)args[key + "target"] : gameObject;
		object param = args.Contains(key + "params") ? args[key + "params"] : value;
		object method = args[key];
		if (method is string && receiver != null)
		{
			receiver.SendMessage((string)method, param, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void Dispose()
	{
		stopped = true;
		Destroy(this);
	}

	/// <summary>Stops every tween on the object where it is, calling no oncomplete.</summary>
	public static void Stop(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Dispose();
		}
	}

	/// <summary>Moves the object a step towards position each call (from Update), covering about all the way in time seconds.</summary>
	public static void MoveUpdate(GameObject target, Vector3 position, float time)
	{
		Transform t = target.transform;
		float step = time > 0f ? Mathf.Clamp01(Time.deltaTime / time) : 1f;
		t.position = Vector3.Lerp(t.position, position, step);
	}

	#endregion

	#region Paths

	public static void PutOnPath(GameObject target, Vector3[] path, float percent)
	{
		target.transform.position = PointOnPath(path, percent);
	}

	public static void PutOnPath(GameObject target, Transform[] path, float percent)
	{
		PutOnPath(target, PathPoints(path), percent);
	}

	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		return Interp(MakeControlPoints(path), percent);
	}

	public static Vector3 PointOnPath(Transform[] path, float percent)
	{
		return PointOnPath(PathPoints(path), percent);
	}

	/// <summary>Draws the curve as line segments (the engine's debug lines; nothing is shown here).</summary>
	public static void DrawPath(Vector3[] path, Color color)
	{
		if (path == null || path.Length < 2)
		{
			return;
		}
		Vector3[] pts = MakeControlPoints(path);
		int steps = path.Length * 20;
		Vector3 prev = Interp(pts, 0f);
		for (int i = 1; i <= steps; i++)
		{
			Vector3 next = Interp(pts, (float)i / steps);
			// iTween draws these segments with Gizmos, meant to be called from OnDrawGizmos. This
			// stub uses debug lines instead.
			Debug.DrawLine(prev, next, color);
			prev = next;
		}
	}

	public static void DrawPath(Transform[] path, Color color)
	{
		DrawPath(PathPoints(path), color);
	}

	private static Vector3[] PathPoints(object path)
	{
		if (path is Vector3[])
		{
			return (Vector3[])path;
		}
		Transform[] nodes = (Transform[])path;
		Vector3[] pts = new Vector3[nodes.Length];
		for (int i = 0; i < nodes.Length; i++)
		{
			pts[i] = nodes[i].position;
		}
		return pts;
	}

	/// <summary>The points with one control point added at each end: mirrored, or wrapped when the path is closed.</summary>
	private static Vector3[] MakeControlPoints(Vector3[] path)
	{
		int n = path.Length;
		Vector3[] pts = new Vector3[n + 2];
		Array.Copy(path, 0, pts, 1, n);
		if (n == 1)
		{
			pts[0] = pts[2] = path[0];
			return pts;
		}
		if (path[0] == path[n - 1] && n > 2)
		{
			pts[0] = path[n - 2];
			pts[n + 1] = path[1];
		}
		else
		{
			pts[0] = path[0] + (path[0] - path[1]);
			pts[n + 1] = path[n - 1] + (path[n - 1] - path[n - 2]);
		}
		return pts;
	}

	/// <summary>The Catmull-Rom point at t (0 to 1) over the sections between pts[1] and pts[Length - 2].</summary>
	private static Vector3 Interp(Vector3[] pts, float t)
	{
		int sections = pts.Length - 3;
		if (sections < 1)
		{
			return pts[1];
		}
		int cur = Mathf.Min(Mathf.FloorToInt(t * sections), sections - 1);
		if (cur < 0) cur = 0;
		float u = t * sections - cur;
		Vector3 a = pts[cur], b = pts[cur + 1], c = pts[cur + 2], d = pts[cur + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	#endregion

	#region Easing

	/// <summary>The eased fraction of the way at t (0 to 1); back, elastic and spring overshoot.</summary>
	private static float Ease(EaseType type, float t)
	{
		const float halfPi = Mathf.PI / 2f;
		switch (type)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return -t * (t - 2f);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -2f * t * t + 4f * t - 1f;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: { float s = t - 1f; return s * s * s + 1f; }
			case EaseType.easeInOutCubic: { if (t < 0.5f) return 4f * t * t * t; float s = 2f * t - 2f; return 0.5f * s * s * s + 1f; }
			case EaseType.easeInQuart: return t * t * t * t;
			case EaseType.easeOutQuart: { float s = t - 1f; return 1f - s * s * s * s; }
			case EaseType.easeInOutQuart: { if (t < 0.5f) return 8f * t * t * t * t; float s = t - 1f; return 1f - 8f * s * s * s * s; }
			case EaseType.easeInQuint: return t * t * t * t * t;
			case EaseType.easeOutQuint: { float s = t - 1f; return s * s * s * s * s + 1f; }
			case EaseType.easeInOutQuint: { if (t < 0.5f) return 16f * t * t * t * t * t; float s = 2f * t - 2f; return 0.5f * s * s * s * s * s + 1f; }
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * halfPi);
			case EaseType.easeOutSine: return Mathf.Sin(t * halfPi);
			case EaseType.easeInOutSine: return 0.5f * (1f - Mathf.Cos(Mathf.PI * t));
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f) return t;
				return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutCirc: { float s = t - 1f; return Mathf.Sqrt(1f - s * s); }
			case EaseType.easeInOutCirc:
				return t < 0.5f ? 0.5f * (1f - Mathf.Sqrt(1f - 4f * t * t)) : 0.5f * (Mathf.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f);
			case EaseType.spring:
				return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
			case EaseType.easeInBounce: return 1f - BounceOut(1f - t);
			case EaseType.easeOutBounce: return BounceOut(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? 0.5f * (1f - BounceOut(1f - 2f * t)) : 0.5f * BounceOut(2f * t - 1f) + 0.5f;
			case EaseType.easeInBack: { const float k = 1.70158f; return t * t * ((k + 1f) * t - k); }
			case EaseType.easeOutBack: { const float k = 1.70158f; float s = t - 1f; return s * s * ((k + 1f) * s + k) + 1f; }
			case EaseType.easeInOutBack:
			{
				const float k = 1.70158f * 1.525f;
				if (t < 0.5f) { float s = 2f * t; return 0.5f * s * s * ((k + 1f) * s - k); }
				float u = 2f * t - 2f; return 0.5f * (u * u * ((k + 1f) * u + k) + 2f);
			}
			case EaseType.easeInElastic:
				if (t <= 0f || t >= 1f) return t;
				return -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * (2f * Mathf.PI) / 0.3f);
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f) return t;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * (2f * Mathf.PI) / 0.3f) + 1f;
			case EaseType.easeInOutElastic:
			{
				if (t <= 0f || t >= 1f) return t;
				float s = 2f * t - 1f;
				const float p = 0.45f;
				if (s < 0f) return -0.5f * Mathf.Pow(2f, 10f * s) * Mathf.Sin((s - p / 4f) * (2f * Mathf.PI) / p);
				return 0.5f * Mathf.Pow(2f, -10f * s) * Mathf.Sin((s - p / 4f) * (2f * Mathf.PI) / p) + 1f;
			}
			case EaseType.punch:
				// A kick out to the full amount that swings back and settles at the start.
				if (t <= 0f || t >= 1f) return 0f;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * (2f * Mathf.PI) / 0.3f);
			default:
				return t;
		}
	}

	private static float BounceOut(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}

	#endregion
}
