// Stand-in for PlayMaker's action attributes and their enums (HutongGames.PlayMaker): editor
// hints that the actions carry; they keep their argument and change nothing at run time.
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// This stub defines only Convert, while PlayMaker's own ActionCategory has many more
    /// categories.
    /// </summary>
    public enum ActionCategory
    {
        Convert,
    }

    /// <summary>
    /// Only Variable here, while PlayMaker's UIHint has many more hints.
    /// </summary>
    public enum UIHint
    {
        Variable,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category) { Category = category; }
        public ActionCategoryAttribute(ActionCategory category) : this(category.ToString()) { }
        public string Category { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text) { Text = text; }
        public string Text { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint) { Hint = hint; }
        public UIHint Hint { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionSectionAttribute : Attribute
    {
        public ActionSectionAttribute(string section) { Section = section; }
        public string Section { get; private set; }
    }
}
