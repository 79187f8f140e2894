// The data assets the inspector would hand in, in their plainest working form.
namespace Host
{
    public static partial class Data
    {
        /// <summary>The banned-words asset's text: one lower-case entry per line.</summary>
        public const string BannedWords = "badword\nrudeword";
    }
}
