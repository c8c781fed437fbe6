/*
 * Skadi subclass with no members, using only the inherited fields and Unload.
 */
using UnityEngine;
using AssetBundles;

public class SkadiMaterial : Skadi
{
}
