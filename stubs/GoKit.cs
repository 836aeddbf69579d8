// Stand-in for GoKit, the tween library: a small working version written from the project's calls.
// Tweens advance each simulated frame; killing a tween drops its onComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum GoEaseType { Linear, QuadIn, QuadOut, QuadInOut, BackOut }

public enum GoLoopType { RestartFromBeginning, PingPong }

public enum GoLookAtType { None, NextPathPosition }

public class AbstractGoTween
{
	public object target { get; protected set; }
}

public class GoTween : AbstractGoTween
{
	private readonly float duration;
	private readonly GoTweenConfig config;
	private List<Action<float>> setters;
	private float delayLeft, elapsed;
	private int iteration;

	internal GoTween(object target, float duration, GoTweenConfig config) {
		this.target = target; this.duration = duration; this.config = config; delayLeft = config.delay;
	}

	// Moves the tween on by dt; true when it has run its last iteration.
	internal bool Advance(float dt) {
		if (delayLeft > 0) {
			delayLeft -= dt;
			if (delayLeft > 0) return false;
			dt = -delayLeft;
		}
		if (setters == null) setters = config.properties.Select(p => p(target)).Where(s => s != null).ToList();
		elapsed += dt;
		while (true) {
			bool backwards = config.loopType == GoLoopType.PingPong && iteration % 2 == 1;
			if (elapsed < duration) {
				Apply(backwards ? 1 - elapsed / duration : elapsed / duration);
				return false;
			}
			Apply(backwards ? 0 : 1);
			elapsed -= duration;
			iteration++;
			if (config.iterations >= 0 && iteration >= config.iterations) return true;
			if (duration <= 0) return false;
		}
	}

	private void Apply(float t) {
		float e = Ease(config.easeType, Math.Clamp(t, 0f, 1f));
		foreach (Action<float> s in setters) s(e);
	}

	private static float Ease(GoEaseType type, float t) {
		switch (type) {
			case GoEaseType.QuadIn: return t * t;
			case GoEaseType.QuadOut: return -t * (t - 2);
			case GoEaseType.QuadInOut: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
			case GoEaseType.BackOut: { const float s = 1.70158f; float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
			default: return t;
		}
	}

	internal void Complete() => EngineHost.Guard(() => { config.completeAction?.Invoke(this); return null; });
}

public class GoTweenConfig
{
	// Each property, given the target when the tween starts, reads its start value and returns the setter of eased progress.
	internal List<Func<object, Action<float>>> properties = new List<Func<object, Action<float>>>();
	internal float delay;
	internal int iterations = 1;
	internal GoLoopType loopType;
	internal GoEaseType easeType = GoEaseType.Linear;
	internal Action<AbstractGoTween> completeAction;

	private GoTweenConfig Vector(Func<Transform, Vector3> get, Action<Transform, Vector3> set, Vector3 end, bool isRelative) {
		properties.Add(o => {
			Transform t = (Transform)o;
			Vector3 from = get(t), to = isRelative ? from + end : end;
			return e => set(t, Vector3.LerpUnclamped(from, to, e));
		});
		return this;
	}

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false) => Vector(t => t.position, (t, v) => t.position = v, endValue, isRelative);
	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false) => Vector(t => t.localPosition, (t, v) => t.localPosition = v, endValue, isRelative);
	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false) => Vector(t => t.localScale, (t, v) => t.localScale = v, endValue, isRelative);
	public GoTweenConfig scale(float endValue, bool isRelative = false) => scale(new Vector3(endValue, endValue, endValue), isRelative);
	public GoTweenConfig localEulerAngles(Vector3 endValue, bool isRelative = false) => Vector(t => t.localEulerAngles, (t, v) => t.localEulerAngles = v, endValue, isRelative);
	public GoTweenConfig localRotation(Vector3 endValue, bool isRelative = false) => localEulerAngles(endValue, isRelative);
	public GoTweenConfig localRotation(Quaternion endValue) {
		properties.Add(o => {
			Transform t = (Transform)o;
			Quaternion from = t.localRotation;
			return e => t.localRotation = Quaternion.Slerp(from, endValue, e);
		});
		return this;
	}

	/// <summary>A float field or property of the target, by name.</summary>
	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) {
		properties.Add(o => {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			PropertyInfo p = o.GetType().GetProperty(propertyName, flags);
			FieldInfo f = o.GetType().GetField(propertyName, flags);
			if (p?.PropertyType != typeof(float) && f?.FieldType != typeof(float)) {
				Debug.LogError("GoKit: " + o.GetType().Name + " has no float property <" + propertyName + ">");
				return null;
			}
			float from = p != null ? (float)p.GetValue(o) : (float)f.GetValue(o), to = isRelative ? from + endValue : endValue;
			return e => { float v = from + (to - from) * e; if (p != null) p.SetValue(o, v); else f.SetValue(o, v); };
		});
		return this;
	}

	public GoTweenConfig positionPath(GoSpline path, bool isRelative = false, GoLookAtType lookAtType = GoLookAtType.None) {
		properties.Add(o => {
			Transform t = (Transform)o;
			Vector3 offset = isRelative ? t.position : Vector3.zero;
			return e => {
				t.position = path.GetPoint(e) + offset;
				if (lookAtType == GoLookAtType.NextPathPosition && e < 1) t.LookAt(path.GetPoint(Math.Min(1f, e + 0.01f)) + offset);
			};
		});
		return this;
	}

	public GoTweenConfig setDelay(float seconds) { delay = seconds; return this; }
	public GoTweenConfig setIterations(int iterations, GoLoopType loopType = GoLoopType.RestartFromBeginning) { this.iterations = iterations; this.loopType = loopType; return this; }
	public GoTweenConfig setEaseType(GoEaseType easeType) { this.easeType = easeType; return this; }
	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) { completeAction = onComplete; return this; }
}

/// <summary>A path through its points, run at constant speed along its straight segments.</summary>
public class GoSpline
{
	private readonly List<Vector3> points;

	public GoSpline(List<Vector3> nodes) { points = new List<Vector3>(nodes); }
	public GoSpline(Vector3[] nodes) : this(nodes.ToList()) { }

	/// <summary>Adds the first point at the end, so the path returns to its start.</summary>
	public void closePath() { if (points.Count > 1 && points[0] != points[^1]) points.Add(points[0]); }

	/// <summary>
	/// The point at t lies at that share of the path's whole length, on straight segments: for
	/// (0,0,0), (3,0,0), (3,4,0) the length is 7, so t = 0.5 leaves 3.5, passes the first segment
	/// of 3 and lands 0.5 along the second, at (3,0.5,0). GoKit's own GoSpline, unless built with
	/// straight lines, follows a curve through its nodes instead (Bézier or Catmull-Rom, by node
	/// count).
	/// </summary>
	public Vector3 GetPoint(float t) {
		if (points.Count == 1) return points[0];
		float total = 0;
		for (int i = 1; i < points.Count; i++) total += Vector3.Distance(points[i - 1], points[i]);
		float left = t * total;
		for (int i = 1; i < points.Count; i++) {
			float d = Vector3.Distance(points[i - 1], points[i]);
			if (left <= d && d > 0) return Vector3.LerpUnclamped(points[i - 1], points[i], left / d);
			left -= d;
		}
		return points[^1];
	}
}

public static class Go
{
	private static List<GoTween> tweens = new List<GoTween>();

	public static GoTween to(object target, float duration, GoTweenConfig config) {
		GoTween tween = new GoTween(target, duration, config);
		tweens.Add(tween);
		return tween;
	}

	public static void killAllTweensWithTarget(object target) => tweens.RemoveAll(t => t.target == target);

	internal static void Advance(float dt) {
		foreach (GoTween t in tweens.ToList()) {
			if (!tweens.Contains(t)) continue;
			if (t.target is UnityEngine.Object u && !u) { tweens.Remove(t); continue; }
			if (t.Advance(dt)) { tweens.Remove(t); t.Complete(); }
		}
	}

	internal static void Reset() => tweens.Clear();
}
