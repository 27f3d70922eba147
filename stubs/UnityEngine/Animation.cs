// Stand-in for the Unity engine (UnityEngine): Animation with clips that hold only a length and
// events. Playing a clip advances its time each frame and calls each event's function through
// SendMessage when its time passes; no curves are sampled. Not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	public sealed class AnimationClip : Object
	{
		public float length;
		public float frameRate = 60f;
		List<AnimationEvent> mEvents = new List<AnimationEvent>();

		public AnimationClip() { name = ""; }

		public AnimationEvent[] events
		{
			get { return mEvents.ToArray(); }
			set { mEvents = new List<AnimationEvent>(value ?? new AnimationEvent[0]); }
		}

		public void AddEvent(AnimationEvent evt) { mEvents.Add(evt); }
	}

	public sealed class Animation : Behaviour
	{
		static readonly List<Animation> sPlaying = new List<Animation>();

		List<AnimationClip> mClips = new List<AnimationClip>();
		public AnimationClip clip;
		public bool playAutomatically = true;

		AnimationClip mCurrent;
		float mTime;
		bool mFirstStep;
		int mSession;

		/// <summary>Stand-in only: true while any live, enabled Animation on an active object plays a clip.</summary>
		internal static bool AnyPlaying
		{
			get
			{
				sPlaying.RemoveAll(a => a == null || a.mCurrent == null);
				foreach (Animation a in sPlaying)
				{
					if (a.enabled && a.gameObject.activeInHierarchy) return true;
				}
				return false;
			}
		}

		public bool isPlaying { get { return mCurrent != null; } }

		public bool IsPlaying(string name) { return mCurrent != null && mCurrent.name == name; }

		public AnimationClip GetClip(string name)
		{
			foreach (AnimationClip c in mClips)
			{
				if (c != null && c.name == name) return c;
			}
			return null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			if (clip.name != newName)
			{
				AnimationClip renamed = new AnimationClip { length = clip.length, frameRate = clip.frameRate, events = clip.events };
				renamed.name = newName;
				clip = renamed;
			}
			// A new list: a copied component may share the old one.
			List<AnimationClip> clips = new List<AnimationClip>(mClips);
			clips.RemoveAll(c => c != null && c.name == newName);
			clips.Add(clip);
			mClips = clips;
			if (this.clip == null) this.clip = clip;
		}

		/// <summary>Plays the default clip; false when there is none.</summary>
		public bool Play()
		{
			return clip != null && Begin(clip);
		}

		/// <summary>Plays the clip of that name from its start; false when there is none.</summary>
		public bool Play(string animation)
		{
			AnimationClip c = GetClip(animation);
			if (c == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			return Begin(c);
		}

		bool Begin(AnimationClip c)
		{
			mCurrent = c;
			mTime = 0f;
			mFirstStep = true;
			mSession++;
			if (!sPlaying.Contains(this)) sPlaying.Add(this);
			return true;
		}

		public void Stop()
		{
			mCurrent = null;
			mSession++;
			sPlaying.Remove(this);
		}

		public void Stop(string name)
		{
			if (IsPlaying(name)) Stop();
		}

		void Awake()
		{
			if (playAutomatically && clip != null) Play();
		}

		void OnDestroy()
		{
			sPlaying.Remove(this);
		}

		void Update()
		{
			if (mCurrent == null) return;
			AnimationClip c = mCurrent;
			int session = mSession;
			float from = mTime;
			bool first = mFirstStep;
			mFirstStep = false;
			float to = from + Time.deltaTime;
			bool ended = to >= c.length;
			if (ended) to = c.length;
			mTime = to;
			foreach (AnimationEvent evt in c.events)
			{
				bool passed = (first ? evt.time >= from : evt.time > from) && evt.time <= to;
				if (!passed) continue;
				Fire(evt);
				// An event may stop or restart the animation, or destroy it.
				if (this == null || session != mSession) return;
			}
			if (ended) Stop();
		}

		void Fire(AnimationEvent evt)
		{
			if (string.IsNullOrEmpty(evt.functionName)) return;
			if (evt.stringParameter != null) gameObject.SendMessage(evt.functionName, evt.stringParameter);
			else if (evt.objectReferenceParameter != null) gameObject.SendMessage(evt.functionName, evt.objectReferenceParameter);
			else if (evt.floatParameter != 0f) gameObject.SendMessage(evt.functionName, evt.floatParameter);
			else if (evt.intParameter != 0) gameObject.SendMessage(evt.functionName, evt.intParameter);
			else gameObject.SendMessage(evt.functionName);
		}
	}
}
