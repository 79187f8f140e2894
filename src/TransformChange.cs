/*
 * Empty component marked to run in edit mode, with no members.
 */
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class TransformChange : MonoBehaviour
{
}
