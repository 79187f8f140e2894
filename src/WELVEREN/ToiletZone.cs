/*
 * Water zone that also clears drowning whenever a character leaves.
 */
using Homebrew;

namespace WELVEREN
{
    public class ToiletZone : WaterZone
    {
        protected override void OnCharacterExited(Character exited)
        {
            base.OnCharacterExited(exited);
            exited.stats.SetDrowning(false);
        }
    }
}
