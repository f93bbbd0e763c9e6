/*
 * Empty MonoBehaviour with no members, adding no behaviour when attached.
 */
using UnityEngine;

public class Clickable : MonoBehaviour 
{
}
