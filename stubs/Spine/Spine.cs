// Stands in for the Spine runtime (spine-csharp and spine-unity's SkeletonAnimation). Nothing is drawn:
// an animation is a name, a duration and timed events, played on game time in SkeletonAnimation.Update.
// Its events fire at their times, then Complete; a non-looping one then raises End and stops; a looping one
// completes every loop. The art (animations, skins) is given by the host or a test; an animation the data
// lacks has duration 0.
using System.Collections.Generic;
using UnityEngine;
using Spine;

// An asset (a UnityEngine.Object) so that the copies of a prefab share it.
public class SkeletonDataAsset : UnityEngine.Object
{
	public SkeletonData skeletonData = new SkeletonData();
	public SkeletonData GetSkeletonData(bool quiet) { return skeletonData; }
	public AnimationStateData GetAnimationStateData() { return new AnimationStateData { SkeletonData = skeletonData }; }
}

public class SkeletonAnimation : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset = new SkeletonDataAsset();
	public string initialSkinName;
	public bool loop;
	public float timeScale = 1;
	string _animationName;
	Spine.AnimationState _state;
	Skeleton _skeleton;

	public Spine.AnimationState state { get { if (_state == null) Reset(); return _state; } }
	public Skeleton skeleton { get { if (_skeleton == null) Reset(); return _skeleton; } }

	public string AnimationName
	{
		get { return state.current == null ? null : state.current.Name; }
		set { if (_animationName == value) return; _animationName = value; state.SetAnimation(value, loop); }
	}

	// As spine-unity: a new skeleton and a new AnimationState (its listeners dropped) that starts AnimationName anew.
	public void Reset()
	{
		_skeleton = new Skeleton { Data = skeletonDataAsset.GetSkeletonData(false) };
		_state = new Spine.AnimationState { data = _skeleton.Data };
		if (!string.IsNullOrEmpty(_animationName)) _state.SetAnimation(_animationName, loop);
	}

	void Awake() { Reset(); }

	void Update() { state.Update(Time.deltaTime * timeScale); }
}

namespace Spine
{
	public class AnimationStateData
	{
		public SkeletonData SkeletonData;
	}

	public class SkeletonData
	{
		public string Name = "";
		public List<Skin> Skins = new List<Skin> { new Skin("default") };
		public List<Spine.Animation> Animations = new List<Spine.Animation>();
		public Spine.Animation FindAnimation(string name) { return Animations.Find(a => a.Name == name); }
		public SlotData FindSlot(string name) { return new SlotData(); }
	}

	public class SlotData
	{
		public string AttachmentName;
	}

	public class Skin
	{
		public string Name;
		public Skin(string name) { Name = name; }
		public override string ToString() { return Name; }
	}

	public class Skeleton
	{
		public SkeletonData Data;
		public float Time;
		public void SetSkin(string skinName) { }
	}

	public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
	public delegate void StartEndDelegate(AnimationState state, int trackIndex);
	public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

	public class EventData
	{
		public string Name;
		public EventData(string name) { Name = name; }
	}

	public class Event
	{
		public EventData Data;
		public float Time;
		public Event(float time, EventData data) { Time = time; Data = data; }
	}

	public class Animation
	{
		public string Name;
		public float Duration;
		public List<Event> Events;
		public Animation(string name, float duration, params Event[] events) { Name = name; Duration = duration; Events = new List<Event>(events); }
	}

	// Track 0 only: the scripts play one animation per skeleton.
	public class AnimationState
	{
		public event StartEndDelegate End;
		public event EventDelegate Event;
		public event CompleteDelegate Complete;
		internal SkeletonData data;
		internal Animation current;
		bool loop, done;
		float time;
		int loops, gen;

		internal void SetAnimation(string name, bool loop)
		{
			current = string.IsNullOrEmpty(name) ? null : data.FindAnimation(name) ?? new Animation(name, 0);
			this.loop = loop; done = false; time = 0; loops = 0; gen++;
		}

		internal void Update(float delta)
		{
			if (current == null || done) return;
			int g = gen;
			float d = current.Duration, from = time;
			time += delta;
			while (true)
			{
				bool ends = time >= d;
				foreach (Event e in current.Events.ToArray())
				{
					if (e.Time >= from && (e.Time < time || ends && e.Time <= d) && Event != null) Event(this, 0, e);
					if (g != gen) return;
				}
				if (!ends) return;
				loops++;
				if (Complete != null) Complete(this, 0, loops);
				if (g != gen) return;
				if (!loop) { done = true; if (End != null) End(this, 0); return; }
				time -= d; from = 0;
				if (d <= 0) return;
			}
		}
	}
}
