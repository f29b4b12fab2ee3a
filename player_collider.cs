/*
 * Pushes non-kinematic rigidbodies the character controller runs into, setting their velocity to
 * its horizontal move direction times pushPower.
 */
using System;
using UnityEngine;

[Serializable]
public partial class player_collider : MonoBehaviour
{
	public float pushPower;

	public player_collider()
	{
		pushPower = 2f;
	}

	public virtual void OnControllerColliderHit( ControllerColliderHit hit )
	{
		Rigidbody rigidbody = hit.collider.attachedRigidbody;
		if ( rigidbody == null || rigidbody.isKinematic )
		{
			return;
		}
		// Moves heading down more steeply than -0.3, such as landing on a body, push nothing.
		if ( hit.moveDirection.y >= -0.3f )
		{
			rigidbody.velocity = new Vector3( hit.moveDirection.x, 0, hit.moveDirection.z ) * pushPower;
		}
	}

	public virtual void Main()
	{
	}
}
