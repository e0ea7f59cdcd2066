// Stand-in for the Spine runtime's AnimationState and TrackEntry (a renderer, not rebuilt): records each track's animation and raises Start/End/Complete as time passes; written for this project.
using System;

namespace Spine
{
	public class EventData
	{
		public string Name { get; }
	}

	public class Event
	{
		public EventData Data { get; }
	}

	public class TrackEntry
	{
		public Animation Animation { get; internal set; }
		public int TrackIndex { get; internal set; }
		public bool Loop;
		public float TrackTime;
		public float TimeScale = 1;
		internal int startFrame;
		internal bool completed;

		public event AnimationState.TrackEntryDelegate Start, End, Complete;

		internal void OnStart() { Start?.Invoke(this); }
		internal void OnEnd() { End?.Invoke(this); }
		internal void OnComplete() { Complete?.Invoke(this); }

		public override string ToString() { return Animation.Name; }
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

		public event TrackEntryDelegate Start, End, Complete;
		public event TrackEntryEventDelegate Event;

		readonly SkeletonData data;
		readonly ExposedList<TrackEntry> tracks = new ExposedList<TrackEntry>();
		public float TimeScale = 1;

		public AnimationState(SkeletonData data) { this.data = data ?? throw new ArgumentNullException("data"); }

		// The stand-in's skeleton data is not read from files: an animation it does not list yet is added with no length.
		Animation FindAnimation(string animationName)
		{
			Animation a = data.FindAnimation(animationName);
			if (a == null) data.Animations.Add(a = new Animation(animationName, 0));
			return a;
		}

		TrackEntry NewEntry(int trackIndex, string animationName, bool loop)
		{
			if (trackIndex < 0) throw new ArgumentOutOfRangeException("trackIndex");
			return new TrackEntry { Animation = FindAnimation(animationName), TrackIndex = trackIndex, Loop = loop, startFrame = UnityEngine.Time.frameCount };
		}

		void SetCurrent(int trackIndex, TrackEntry entry)
		{
			while (tracks.Count <= trackIndex) tracks.Add(null);
			TrackEntry old = tracks.Items[trackIndex];
			tracks.Items[trackIndex] = entry;
			if (old != null) { old.OnEnd(); End?.Invoke(old); }
			if (entry != null) { entry.startFrame = UnityEngine.Time.frameCount; entry.OnStart(); Start?.Invoke(entry); }
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < tracks.Count ? tracks.Items[trackIndex] : null;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = NewEntry(trackIndex, animationName, loop);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		// Time moves the tracks on; an entry completes at the first update with time passing in a frame after the one it started in,
		// and again at each loop end when its animation has a length.
		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry e = tracks.Items[i];
				if (e == null) continue;
				float d = delta * e.TimeScale, before = e.TrackTime;
				e.TrackTime += d;
				if (d <= 0 || UnityEngine.Time.frameCount <= e.startFrame) continue;
				float len = e.Animation.Duration;
				bool complete = e.Loop
					? len > 0 && Math.Floor(before / len) < Math.Floor(e.TrackTime / len)
					: !e.completed && e.TrackTime >= len;
				if (complete)
				{
					e.completed = true;
					e.OnComplete();
					Complete?.Invoke(e);
				}
			}
		}

		// The stand-in's animations carry no timelines: applying poses nothing and fires no key events. True when a track is playing.
		public bool Apply(Skeleton skeleton)
		{
			if (skeleton == null) throw new ArgumentNullException("skeleton");
			for (int i = 0; i < tracks.Count; i++) if (tracks.Items[i] != null) return true;
			return false;
		}

		// Track events are raised by Update as they happen, so none is left waiting here.
		public void EventApply() { }
	}
}
