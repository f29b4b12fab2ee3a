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
		// Downward moves steeper than -0.3 mean landing on top, which must not push.
		if ( hit.moveDirection.y >= -0.3f )
		{
			float vecValue = hit.moveDirection.x;
			float vecValue0 = 0;
			Vector3 vecBase;
			Vector3 vecValue1 = hit.moveDirection;
			// Zero y keeps the push horizontal; existing velocity is overwritten.
			vecBase = new Vector3( vecValue, vecValue0, vecValue1.z );
			rigidbody.velocity = vecBase * pushPower;
		}
	}

	public virtual void Main()
	{
	}
}
