/*
 * An Edible with a baseball headshot sound and a throw damage of 50.
 */
namespace WELVEREN
{
    public class Baseball : Edible
    {
        protected override void Start()
        {
            headShotSound = "Baseball_Headshot";
            base.Start();
            throwDamage = 50f;
        }
    }
}
