using UnityEngine;

public static class ExtensionMethods
{
	/// <summary>
	/// Sets the speed of each state; a negative speed also puts the state at its end, so that Play runs
	/// it backwards.
	/// </summary>
	public static void SetSpeed (this Animation animation, float speed)
	{
		foreach (AnimationState state in animation) {
			state.speed = speed;
			if (speed < 0)
				state.time = state.length;
		}
	}

	public static void SetLocalPositionX (this Transform transform, float x)
	{
		Vector3 position = transform.localPosition;
		position.x = x;
		transform.localPosition = position;
	}

	public static void SetPositionY (this Transform transform, float y)
	{
		Vector3 position = transform.position;
		position.y = y;
		transform.position = position;
	}
}
