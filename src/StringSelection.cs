/*
 * Arrow selector over plain strings, shown as they are with the base behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class StringSelection : ArrowSelection<string>
{

}
