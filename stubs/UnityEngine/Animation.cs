// Stand-in for the Unity engine's animation (Animator, StateMachineBehaviour): a plain replacement
// that keeps the current state and parameters and draws nothing. The scene gives a state a length
// and its StateMachineBehaviours; such a state goes back to the entry state when its time is up.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly Dictionary<string, int> hashes = new Dictionary<string, int>();
        static readonly List<string> names = new List<string>();

        readonly Dictionary<string, (float length, StateMachineBehaviour[] behaviours)> states =
            new Dictionary<string, (float, StateMachineBehaviour[])>();
        Dictionary<int, object> parameters = new Dictionary<int, object>();
        Dictionary<string, object> ik = new Dictionary<string, object>();
        float timeInState;

        public string entryState = "Idle";
        string current;

        /// <summary>The state the animator is in.</summary>
        public string stateName => current ?? entryState;

        /// <summary>Scene setup: a state, the seconds it lasts (0: until left) and its behaviours.</summary>
        public void AddState(string name, float length = 0, params StateMachineBehaviour[] behaviours) =>
            states[name] = (length, behaviours);

        /// <summary>One string, one number.</summary>
        public static int StringToHash(string name)
        {
            if (!hashes.TryGetValue(name, out int hash))
            {
                hashes[name] = hash = names.Count;
                names.Add(name);
            }
            return hash;
        }

        public void Play(string state) => Enter(state);
        public void SetTrigger(int id) => Enter(names[id]);

        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => parameters[id] = value;
        public bool GetBool(int id) => parameters.TryGetValue(id, out object value) && (bool)value;
        public void SetFloat(int id, float value) => parameters[id] = value;

        /// <summary>No root motion.</summary>
        public Vector3 deltaPosition => Vector3.zero;

        // The IK values are kept; nothing is drawn.
        public void SetLookAtWeight(float weight) => ik["lookAtWeight"] = weight;
        public void SetLookAtPosition(Vector3 position) => ik["lookAtPosition"] = position;
        public void SetIKPositionWeight(AvatarIKGoal goal, float weight) => ik[goal + "PositionWeight"] = weight;
        public void SetIKRotationWeight(AvatarIKGoal goal, float weight) => ik[goal + "RotationWeight"] = weight;
        public void SetIKPosition(AvatarIKGoal goal, Vector3 position) => ik[goal + "Position"] = position;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion rotation) => ik[goal + "Rotation"] = rotation;

        void Enter(string state)
        {
            string left = stateName;
            current = state;
            timeInState = 0;
            if (left != state && states.TryGetValue(left, out var leftState))
            {
                foreach (StateMachineBehaviour behaviour in leftState.behaviours)
                {
                    behaviour.OnStateExit(this, new AnimatorStateInfo(), 0);
                }
            }
        }

        internal void Advance(float seconds)
        {
            timeInState += seconds;
            if (states.TryGetValue(stateName, out var state) && state.length > 0 && timeInState >= state.length)
            {
                Enter(entryState);
            }
        }

        internal override Component Copy()
        {
            var copy = (Animator)base.Copy();
            copy.parameters = new Dictionary<int, object>(parameters);
            copy.ik = new Dictionary<string, object>();
            return copy;
        }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public struct AnimatorStateInfo
    {
    }

    public enum AvatarIKGoal
    {
        LeftFoot,
        RightFoot,
        LeftHand,
        RightHand
    }
}
