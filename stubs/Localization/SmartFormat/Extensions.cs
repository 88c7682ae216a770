// Stand-in for UnityEngine.Localization.SmartFormat.Core.Extensions (Unity Localization): the formatter extensions that the game writes.
using System;

namespace UnityEngine.Localization.SmartFormat.Core.Extensions
{
    public interface ISelectorInfo
    {
    }

    public interface IFormattingInfo
    {
        object CurrentValue { get; }

        void Write(string text);
    }

    public interface IFormatter
    {
        string[] Names { get; set; }

        bool TryEvaluateFormat(IFormattingInfo formattingInfo);
    }

    [Serializable]
    public abstract class FormatterBase : IFormatter
    {
        [SerializeField] private string[] m_Names;

        public abstract string[] DefaultNames { get; }

        public string[] Names
        {
            get => m_Names ?? DefaultNames;
            set => m_Names = value;
        }

        public abstract bool TryEvaluateFormat(IFormattingInfo formattingInfo);
    }
}
