/*
 * A vehicle subclass that adds nothing and uses Vehicle's behaviour unchanged.
 */
namespace WELVEREN
{
    public class BeanBag :Vehicle
    {
        
    }
}
