/*
 * Declares an empty StateMachineBehaviour with no members of its own.
 */
using UnityEngine;

public class scale : StateMachineBehaviour
{
}
