// Stand-in for the DragonBones Unity runtime: built armatures, their slots, animation player and Unity component (the art is blank).
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public class Slot
    {
        public string name;
        public int displayIndex;
        public List<DisplayData> displayList = new List<DisplayData>();

        public DisplayData display
        {
            get { return displayIndex >= 0 && displayIndex < displayList.Count ? displayList[displayIndex] : null; }
        }
    }

    public class AnimationState
    {
        public readonly AnimationData animationData;
        public readonly int playTimes;
        public readonly float fadeTotalTime;
        public float currentTime;

        internal AnimationState(AnimationData data, int playTimes, float fadeInTime)
        {
            animationData = data;
            this.playTimes = playTimes;
            fadeTotalTime = fadeInTime;
        }

        public string name { get { return animationData.name; } }

        public int currentPlayTimes { get { return animationData.duration <= 0 ? 0 : (int)(currentTime / animationData.duration); } }

        // A play count of 0 loops for ever.
        public bool isCompleted { get { return playTimes > 0 && currentPlayTimes >= playTimes; } }
    }

    public class Animation
    {
        readonly ArmatureData m_Data;
        AnimationState m_Last;

        public float timeScale = 1;

        internal Animation(ArmatureData data) { m_Data = data; }

        public List<string> animationNames { get { return m_Data.animationNames; } }

        public AnimationState lastAnimationState { get { return m_Last; } }

        public string lastAnimationName { get { return m_Last != null ? m_Last.name : null; } }

        public bool isPlaying { get { return m_Last != null && !m_Last.isCompleted; } }

        // playTimes -1 takes the animation's own count.
        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            // With a null name this stub returns null and logs a warning; the DragonBones runtime
            // instead resumes the last animation or plays the default one.
            return FadeIn(animationName, 0, playTimes);
        }

        // fadeInTime -1 takes the animation's own fade-in time.
        public AnimationState FadeIn(string animationName, float fadeInTime = -1, int playTimes = -1)
        {
            AnimationData data;
            if (animationName == null || !m_Data.animations.TryGetValue(animationName, out data))
            {
                Debug.LogWarning("Non-existent animation. " + animationName);
                return null;
            }
            // Only the newest state is kept, and fadeInTime is just stored. The DragonBones
            // runtime keeps several states and blends them in over that time.
            m_Last = new AnimationState(data, playTimes < 0 ? data.playTimes : playTimes, fadeInTime < 0 ? data.fadeInTime : fadeInTime);
            return m_Last;
        }

        internal void AdvanceTime(float passedTime)
        {
            if (m_Last != null && !m_Last.isCompleted)
                m_Last.currentTime += passedTime * timeScale;
        }
    }

    public class Armature
    {
        public readonly ArmatureData armatureData;
        public readonly Animation animation;
        public readonly List<Slot> slots = new List<Slot>();
        public bool flipX;

        internal Armature(ArmatureData data)
        {
            armatureData = data;
            animation = new Animation(data);
            foreach (var slotName in data.slotNames)
                slots.Add(new Slot { name = slotName });
        }

        public string name { get { return armatureData.name; } }

        public Slot GetSlot(string name) { return slots.Find(s => s.name == name); }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        public Armature armature;

        public Animation animation { get { return armature != null ? armature.animation : null; } }

        void Update()
        {
            if (armature != null)
                armature.animation.AdvanceTime(Time.deltaTime);
        }
    }
}
