// Stand-in for Vuforia, the AR camera SDK: no camera and no recognition. The host reports a
// target's status change through TrackableBehaviour.SetStatus; the tracker's data set holds the
// scene's image targets.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
	public interface ITrackableEventHandler
	{
		void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public class TrackableBehaviour : MonoBehaviour
	{
		public enum Status { NOT_FOUND, UNKNOWN, UNDEFINED, DETECTED, TRACKED, EXTENDED_TRACKED }

		private List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
		public Status CurrentStatus { get; private set; } = Status.NOT_FOUND;

		public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => handlers.Add(handler);

		/// <summary>Host: the camera now sees the target with this status.</summary>
		public void SetStatus(Status status) {
			Status previous = CurrentStatus;
			CurrentStatus = status;
			foreach (ITrackableEventHandler h in handlers.ToList()) h.OnTrackableStateChanged(previous, status);
		}
	}

	public interface Trackable
	{
		string Name { get; }
	}

	public interface ImageTarget : Trackable
	{
		Vector2 GetSize();
		void SetSize(Vector2 size);
	}

	public class ImageTargetAbstractBehaviour : TrackableBehaviour, ImageTarget
	{
		public Vector2 size = new Vector2(1, 1);
		public string Name => name;
		public Vector2 GetSize() => size;
		public void SetSize(Vector2 value) => size = value;
	}

	public class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }

	public class CloudRecoAbstractBehaviour : MonoBehaviour { }

	public class CylinderTargetAbstractBehaviour : TrackableBehaviour { }

	public class DataSet
	{
		public IEnumerable<Trackable> GetTrackables() => Object.FindObjectsOfTypeAll<ImageTargetAbstractBehaviour>();
	}

	public class ObjectTracker
	{
		private readonly DataSet dataSet = new DataSet();
		private bool active = true;
		public IEnumerable<DataSet> GetActiveDataSets() => active ? new[] { dataSet } : new DataSet[0];
		/// <summary>
		/// The set passed in is ignored and one flag covers the only data set, unlike Vuforia,
		/// where each data set is switched on its own.
		/// </summary>
		public bool DeactivateDataSet(DataSet set) { active = false; return true; }
		public bool ActivateDataSet(DataSet set) { active = true; return true; }
	}

	public class TrackerManager
	{
		private readonly ObjectTracker tracker = new ObjectTracker();
		public static TrackerManager Instance { get; } = new TrackerManager();
		public T GetTracker<T>() where T : class => tracker as T;
	}

	public class CameraDevice
	{
		public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO }
		public static CameraDevice Instance { get; } = new CameraDevice();
		/// <summary>The last focus mode asked for.</summary>
		public FocusMode LastFocusMode { get; private set; }
		/// <summary>
		/// Always reports success, where Vuforia returns false for a mode the device can't use.
		/// </summary>
		public bool SetFocusMode(FocusMode mode) { LastFocusMode = mode; Debug.Log("Vuforia: focus mode " + mode); return true; }
	}
}
