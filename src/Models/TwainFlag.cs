namespace Cydebex.Interop.Models
{
    /// <summary>
    /// A yes/no capability of a profile, or Question to ask the user at each scan.
    /// </summary>
    public enum TwainFlag
    {
        Question,
        No,
        Yes
    }

    /// <summary>
    /// A TwainFlag with the text that ScannerForm's combos show.
    /// </summary>
    public class TwainFlagDescription
    {
        public TwainFlagDescription(TwainFlag flag, string description)
        {
            Flag = flag;
            Description = description;
        }

        public TwainFlag Flag { get; }

        public string Description { get; }
    }
}
