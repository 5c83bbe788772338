namespace Spine {
	public class RotateTimeline : CurveTimeline {
		protected const int PREV_FRAME_TIME = -2;
		protected const int FRAME_VALUE = 1;

		internal int boneIndex;
		internal float[] frames; // time, angle, ...

		public RotateTimeline (int frameCount)
			: base(frameCount) {
			// Frames hold (time, angle) pairs, so 3 keyframes take 6 floats.
			frames = new float[frameCount << 1];
		}

		/// <summary>Sets the bone index that is changed when this timeline is applied.</summary>
		public int BoneIndex {
			get {
				return boneIndex;
			}
			set {
				boneIndex = value;
			}
		}

		/// <summary>The time in seconds and angles in degrees for each key frame.</summary>
		public float[] Frames {
			get {
				return frames;
			}
			set {
				frames = value;
			}
		}

		/// <summary>Sets the time and angle of the specified keyframe.</summary>
		public void SetFrame (int frameIndex, float time, float angle) {
			// Doubled to reach the pair: keyframe 2 writes slots 4 and 5.
			frameIndex <<= 1;
			frames[frameIndex] = time;
			frames[frameIndex + 1] = angle;
		}

		/// <summary>Applies this timeline to the skeleton.</summary>
		/// <param name="skeleton">The skeleton to which the timeline will be applied.</param>
		/// <param name="lastTime">The previous time in seconds. The timeline is being applied between lastTime and time.</param>
		/// <param name="time">The time in seconds.</param>
		/// <param name="firedEvents">A list to store any events that are fired. May be null.</param>
		/// <param name="alpha">The interpolation between the bones(BindPose) and this animation or track animation. Alpha is the percent mix value to apply the animation on top of (toward animated). Alpha must be > 0 or call SetToSetupPose to prevent the rotation degress from having an incorrect value. From libGDX:http://esotericsoftware.com/forum/Rotation-quirks-4998. From spine-libgdx documentation: http://esotericsoftware.com/spine-applying-animations/#Mixing </param>
		override public void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			// Before the first key, the bone keeps its current rotation.
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones.Items[boneIndex];

			if (time >= frames[frames.Length - 2]) { // Time is after last frame.
				// The target is setup rotation plus the last angle; the change is wrapped into
				// [-180, 180] so the bone turns the short way, and 350 becomes -10.
				float amount = bone.data.rotation + frames[frames.Length - 1] - bone.rotation;
				while (amount > 180)
					amount -= 360;
				//fix for "laggy hiccup effect in animation mixes: http://esotericsoftware.com/forum/Laggy-hiccup-effect-in-animation-mixes-6090
				while (amount < -180)
					amount += 360;
				bone.rotation += amount * alpha;
				return;
			}

			// Interpolate between the last frame and the current frame.
			int frame = Animation.binarySearch(frames, time, 2);
			float prevRotation = frames[frame - 1];
			float frameTime = frames[frame];
			// Fraction from the previous key to the next: with keys at 1s and 2s, time 1.25 gives
			// 0.25. It is clamped to [0, 1] before the curve of the segment starting at the
			// previous key.
			float percent = 1 - (time - frameTime) / (frames[frame + PREV_FRAME_TIME] - frameTime);
			percent = GetCurvePercent((frame >> 1) - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			// Calculate value for the shortest arc interpolation.
			float frameAmount = frames[frame + FRAME_VALUE] - prevRotation;
			while (frameAmount > 180)
				frameAmount -= 360;
			//fix for "laggy hiccup effect in animation mixes: http://esotericsoftware.com/forum/Laggy-hiccup-effect-in-animation-mixes-6090
			while (frameAmount < -180)
				frameAmount += 360;
			// Wrapped again after adding setup rotation and subtracting the current rotation, so
			// mixing never spins the long way.
			frameAmount = bone.data.rotation + (prevRotation + frameAmount * percent) - bone.rotation;
			while (frameAmount > 180)
				frameAmount -= 360;
			while (frameAmount < -180)
				frameAmount += 360;

			// Alpha 1 reaches the keyed pose; smaller values move only part of the way.
			bone.rotation += (frameAmount * alpha);
		}
	}
}
