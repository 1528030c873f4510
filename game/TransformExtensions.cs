/*
 * Rotates a transform about Z to face a target point in 2D, subtracting 90 degrees when the
 * sprite's forward is up.
 */
using UnityEngine;

public static class TransformExtensions
{

	public static void LookAt2D(this Transform self, Transform target, Vector2 forward)
	{
		LookAt2D (self, target.position, forward);
	}


	public static void LookAt2D(this Transform self, Vector3 target, Vector2 forward)
	{
		float diff = GetForwardDiffPoint (forward);
		
		Vector3 direction = target - self.position;
		
		float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
		
		self.rotation = Quaternion.AngleAxis(angle - diff, Vector3.forward);

	}

	/// <summary>
	/// Any forward other than up returns 0, treated as facing right.
	/// </summary>
	private static float GetForwardDiffPoint(Vector2 forward)
	{
		if(forward.Equals(Vector2.up))
			return 90;
		else if(forward.Equals(Vector2.right))
			return 0;
		else
			return 0;
	}
}
