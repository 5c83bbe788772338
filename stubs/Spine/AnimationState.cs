// Stand-in for the Spine runtime (spine-csharp, the pre-3.5 API): AnimationState plays animations on
// tracks, fires each animation's events as their time passes and Complete at the end of each loop.
using System;

namespace Spine {
	public class TrackEntry {
		internal Animation animation;
		internal bool loop, updated, completed;
		internal float time, lastTime = -1, delay;
		internal TrackEntry next;

		public event AnimationState.CompleteDelegate Complete;

		public Animation Animation { get { return animation; } }

		internal void OnComplete (AnimationState s, int index, int loopCount) {
			if (Complete != null) Complete(s, index, loopCount);
		}

		public override string ToString () {
			return animation == null ? "<none>" : animation.name;
		}
	}

	public class AnimationState {
		public delegate void EventDelegate (AnimationState state, int trackIndex, Event e);
		public delegate void CompleteDelegate (AnimationState state, int trackIndex, int loopCount);

		/// <summary>Length of the blank animation given for a name the data does not hold.</summary>
		internal const float BlankDuration = 1f;

		private readonly SkeletonData data;
		private readonly ExposedList<TrackEntry> tracks = new ExposedList<TrackEntry>();

		public event EventDelegate Event;
		public event CompleteDelegate Complete;

		internal AnimationState (SkeletonData data) {
			if (data == null) throw new ArgumentNullException("data");
			this.data = data;
		}

		/// <summary>The data's animation of that name, or a blank one of BlankDuration without events.</summary>
		public Animation FindAnimation (string animationName) {
			if (animationName == null) throw new ArgumentNullException("animationName");
			Animation animation = data.FindAnimation(animationName);
			return animation ?? new Animation(animationName, BlankDuration);
		}

		public TrackEntry GetCurrent (int trackIndex) {
			return trackIndex < tracks.Count ? tracks.Items[trackIndex] : null;
		}

		public TrackEntry SetAnimation (int trackIndex, string animationName, bool loop) {
			return SetAnimation(trackIndex, FindAnimation(animationName), loop);
		}

		/// <summary>Plays the animation now on the track, dropping what was queued there.</summary>
		internal TrackEntry SetAnimation (int trackIndex, Animation animation, bool loop) {
			TrackEntry entry = NewEntry(animation, loop);
			TrackEntry current = GetCurrent(trackIndex);
			if (current != null) current.next = null;
			SetCurrent(trackIndex, entry);
			return entry;
		}

		public TrackEntry AddAnimation (int trackIndex, string animationName, bool loop, float delay) {
			return AddAnimation(trackIndex, FindAnimation(animationName), loop, delay);
		}

		/// <summary>Queues the animation after the last one of the track. It starts when the one before
		/// has played delay seconds; delay &lt;= 0 counts from the end of the one before.</summary>
		internal TrackEntry AddAnimation (int trackIndex, Animation animation, bool loop, float delay) {
			TrackEntry entry = NewEntry(animation, loop);
			TrackEntry last = GetCurrent(trackIndex);
			if (last == null) {
				if (delay > 0) entry.time = -delay;
				SetCurrent(trackIndex, entry);
				return entry;
			}
			while (last.next != null) last = last.next;
			last.next = entry;
			if (delay <= 0) delay += last.animation.duration;
			entry.delay = delay;
			return entry;
		}

		internal void ClearTrack (int trackIndex) {
			if (trackIndex < tracks.Count) tracks.Items[trackIndex] = null;
		}

		/// <summary>Advances every track by delta seconds, firing the events and loop
		/// ends passed on the way, and starts queued animations whose delay has passed.</summary>
		internal void Update (float delta) {
			for (int i = 0; i < tracks.Count; i++) {
				TrackEntry entry = tracks.Items[i];
				if (entry == null) continue;
				float from = entry.time, to = from + delta;
				bool first = !entry.updated;
				entry.updated = true;
				entry.lastTime = from;
				entry.time = to;
				if (!Advance(i, entry, from, to, first)) continue;
				TrackEntry next = entry.next;
				if (next != null && entry.time >= next.delay) SetCurrent(i, next);
			}
		}

		/// <summary>Applies the animation of each track to the skeleton at the track's time.</summary>
		internal void Apply (Skeleton skeleton) {
			for (int i = 0; i < tracks.Count; i++) {
				TrackEntry entry = tracks.Items[i];
				if (entry == null || entry.time < 0) continue;
				entry.animation.Apply(skeleton, entry.lastTime, entry.time, entry.loop, null);
			}
		}

		// Fires the events with a time in (from, to] ([from, to] on the first update) and the loop
		// ends in that span, in time order. False once a callback has replaced the entry.
		private bool Advance (int trackIndex, TrackEntry entry, float from, float to, bool first) {
			Animation animation = entry.animation;
			float duration = animation.duration;
			var events = animation.events;
			if (!entry.loop || duration <= 0) {
				for (int e = 0; e < events.Count; e++) {
					float t = events[e].Time;
					if ((t > from || (first && t >= from)) && t <= to && !FireEvent(trackIndex, entry, events[e])) return false;
				}
				if (!entry.completed && to >= duration) {
					entry.completed = true;
					if (!FireComplete(trackIndex, entry, 1)) return false;
				}
				return true;
			}
			int k = from <= 0 ? 0 : (int)Math.Floor(from / duration);
			for (; k * duration <= to; k++) {
				for (int e = 0; e < events.Count; e++) {
					float t = k * duration + events[e].Time;
					if ((t > from || (first && t >= from)) && t <= to && !FireEvent(trackIndex, entry, events[e])) return false;
				}
				float end = (k + 1) * duration;
				if (end > from && end <= to && !FireComplete(trackIndex, entry, k + 1)) return false;
			}
			return true;
		}

		private bool FireEvent (int trackIndex, TrackEntry entry, Event e) {
			if (Event != null) Event(this, trackIndex, e);
			return GetCurrent(trackIndex) == entry;
		}

		private bool FireComplete (int trackIndex, TrackEntry entry, int loopCount) {
			entry.OnComplete(this, trackIndex, loopCount);
			if (Complete != null) Complete(this, trackIndex, loopCount);
			return GetCurrent(trackIndex) == entry;
		}

		private TrackEntry NewEntry (Animation animation, bool loop) {
			if (animation == null) throw new ArgumentNullException("animation");
			return new TrackEntry { animation = animation, loop = loop };
		}

		private void SetCurrent (int trackIndex, TrackEntry entry) {
			while (tracks.Count <= trackIndex) tracks.Add(null);
			tracks.Items[trackIndex] = entry;
		}
	}
}
