/*
 * An Interactable subtype that adds nothing beyond inherited behaviour.
 */
namespace WELVEREN
{

public class ToasterOven : Interactable
{
}
}
