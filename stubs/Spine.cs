/*
 * Stand-in for the Spine animation runtime (Spine, Spine.Unity, Spine.Unity.Modules), which is a
 * renderer: skeletons and animation states as state. Animation events come from animation data
 * that this stand-in does not have, so the host raises them with AnimationState.RaiseEvent.
 */
using System;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        public string skin { get; private set; }
        public void SetSkin(string skinName) => skin = skinName;
    }

    public class TrackEntry
    {
        public string animation { get; internal set; }
    }

    public class EventData
    {
        public EventData(string name) { Name = name; }
        public string Name { get; }
    }

    public class Event
    {
        public Event(EventData data) { Data = data; }
        public EventData Data { get; }
    }

    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class AnimationState
    {
        public float TimeScale = 1f;
        public TrackEntry current { get; private set; }
        public event TrackEntryEventDelegate Event;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            current = new TrackEntry { animation = animationName };

        /// <summary>The host's way to fire a named event of the playing animation.</summary>
        public void RaiseEvent(string eventName) => Event?.Invoke(current, new Spine.Event(new EventData(eventName)));
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public Skeleton skeleton = new Skeleton();
        public Spine.AnimationState state = new Spine.AnimationState();
        internal override bool renders => true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSkin : Attribute
    {
    }
}

namespace Spine.Unity.Modules
{
    /// <summary>The ragdoll without bones: Apply gives one root body of rootMass.</summary>
    public class SkeletonRagdoll2D : MonoBehaviour
    {
        public float rootMass = 1f;
        public Rigidbody2D RootRigidbody { get; private set; }

        public void Apply()
        {
            var root = new GameObject(name + " ragdoll");
            root.transform.parent = transform;
            root.transform.localPosition = Vector3.zero;
            RootRigidbody = root.AddComponent<Rigidbody2D>();
            RootRigidbody.mass = rootMass;
        }
    }
}
