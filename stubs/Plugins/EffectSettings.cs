// Stands in for the VFX pack's EffectSettings and CollisionInfo.
using UnityEngine;

public class CollisionInfo
{
}

// Counts the collisions an effect is told about.
public class EffectSettings : MonoBehaviour
{
	public int Collisions;

	public void OnCollisionHandler(CollisionInfo info)
	{
		Collisions++;
		Debug.Log("[vfx] " + name + " collision " + Collisions);
	}
}
