/*
 * Arrow selector over win conditions, with the base display and stepping.
 */
using UnityEngine;
using WELVEREN;

public class WinConditionSelection : ArrowSelection<WinCondition>
{

}
