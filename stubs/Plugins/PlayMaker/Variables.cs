// Stand-in for PlayMaker's variables (HutongGames.PlayMaker): FsmBool and FsmFloat hold a value
// under a name; the actions that name the same variable share one instance. FsmVariables lists
// an FSM's float variables.
using System;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class NamedVariable
    {
        public string name;
        public bool useVariable;

        public string Name { get { return name; } set { name = value; } }

        /// <summary>True when the field was set to use a variable but names none.</summary>
        public bool IsNone { get { return useVariable && string.IsNullOrEmpty(name); } }
    }

    [Serializable]
    public class FsmBool : NamedVariable
    {
        public bool value;

        public bool Value { get { return value; } set { this.value = value; } }

        public static implicit operator FsmBool(bool value) { return new FsmBool { value = value }; }
    }

    [Serializable]
    public class FsmFloat : NamedVariable
    {
        public float value;

        public float Value { get { return value; } set { this.value = value; } }

        public static implicit operator FsmFloat(float value) { return new FsmFloat { value = value }; }
    }

    [Serializable]
    public class FsmVariables
    {
        public FsmFloat[] floatVariables = new FsmFloat[0];

        public FsmFloat[] FloatVariables { get { return floatVariables; } set { floatVariables = value; } }
    }
}
