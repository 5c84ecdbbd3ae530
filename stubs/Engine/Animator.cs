// Stand-in for the Unity engine (no registry serves it): Animator and AnimatorStateInfo. A state
// is only a name; each lasts one second, and a finished state falls back to the entry state.
using System;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // The controller's default state, set by whoever builds the placeholder.
        public string entryState;

        [NonSerialized]
        private string currentState;
        [NonSerialized]
        private float stateTime;

        public bool isInitialized => isActiveAndEnabled;

        public void Play(string stateName, int layer = 0)
        {
            currentState = stateName;
            stateTime = 0f;
        }

        // The stand-in's controller has one state per trigger, named after it.
        public void SetTrigger(string name)
        {
            Play(name);
        }

        // No state of the stand-in's controller reads parameters.
        public void SetFloat(string name, float value)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureState();
            return new AnimatorStateInfo(currentState, stateTime);
        }

        private void OnEnable()
        {
            EnsureState();
        }

        private void EnsureState()
        {
            if (currentState == null)
            {
                currentState = entryState;
                stateTime = 0f;
            }
        }

        internal override void EngineUpdate(float deltaTime, float unscaledDeltaTime)
        {
            EnsureState();
            if (stateTime >= 1f && !string.IsNullOrEmpty(entryState) && currentState != entryState)
            {
                currentState = entryState;
                stateTime = 0f;
            }
            else
            {
                stateTime += deltaTime;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string name;
        private readonly float time;

        internal AnimatorStateInfo(string name, float time)
        {
            this.name = name;
            this.time = time;
        }

        // Seconds in the state: every state lasts one second.
        public float normalizedTime => time;

        public bool IsName(string name)
        {
            return this.name != null && this.name == name;
        }
    }
}
