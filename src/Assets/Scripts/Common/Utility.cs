/*
 * Stateless helpers used across the game: delegate calls that skip null, UTC Unix seconds and day
 * counts, a weighted random index, angle and rotation math on the XY plane, and transform,
 * activation, particle and sprite shortcuts that skip null arguments.
 */
using UnityEngine;
using System;

///
/// Common helper functions
///
public static class Utility
{
	private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	#region Event
	public static void SafeInvoke(Action action)
	{
		if (action != null)
			action();
	}

	public static void SafeInvoke<T>(Action<T> action, T arg)
	{
		if (action != null)
			action(arg);
	}

	public static void SafeInvoke<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2)
	{
		if (action != null)
			action(arg1, arg2);
	}
	#endregion

	#region Time
	// Seconds since 1970-01-01 (UTC)
	public static int CurrentUtcTime()
	{
		return (int)(DateTime.UtcNow - UNIX_EPOCH).TotalSeconds;
	}

	public static DateTime FromUtcTime(int utcTime)
	{
		return UNIX_EPOCH.AddSeconds(utcTime);
	}

	// Days since 1970-01-01 (UTC)
	public static int DayCount()
	{
		return (int)(DateTime.UtcNow - UNIX_EPOCH).TotalDays;
	}
	#endregion

	#region Random
	// Index drawn with the weight of each rate
	public static int RandomFromRate(float[] rates)
	{
		float total = 0;
		foreach (float rate in rates)
			total += Mathf.Max(0, rate);

		if (total <= 0)
			return 0;

		// Random.Range with floats can return total itself. In that case the loop falls through
		// and the last positive index is returned. Rates of zero or less are never picked, and an
		// empty or all-nonpositive array gives 0.
		float value = UnityEngine.Random.Range(0f, total);
		int last = 0;

		for (int i = 0; i < rates.Length; i++)
		{
			if (rates[i] <= 0)
				continue;

			// For example, rates {2, 0, 3} and value 3.5: index 0 is passed (value becomes 1.5),
			// index 1 is skipped, and 1.5 < 3 returns 2.
			if (value < rates[i])
				return i;

			value -= rates[i];
			last = i;
		}

		return last;
	}
	#endregion

	#region Vector
	// Signed angle (degree, counterclockwise) from 'from' to 'to' on the XY plane
	public static float Angle(Vector3 from, Vector3 to)
	{
		float angle = (Mathf.Atan2(to.y, to.x) - Mathf.Atan2(from.y, from.x)) * Mathf.Rad2Deg;

		// The raw difference can reach ±360. For example, from at 170° and to at -170° gives -340,
		// which is wrapped here to +20.
		if (angle > 180f)
			angle -= 360f;
		else if (angle < -180f)
			angle += 360f;

		return angle;
	}

	// Rotate counterclockwise by degree
	public static Vector2 Rotate(Vector2 v, float degree)
	{
		float radian = degree * Mathf.Deg2Rad;
		float sin = Mathf.Sin(radian);
		float cos = Mathf.Cos(radian);

		return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
	}
	#endregion

	#region GameObject
	// Change the parent, keeping the child's local position, rotation and scale
	public static void SetParentSaveChildLocalTranform(Transform parent, Transform child)
	{
		Vector3 localPosition = child.localPosition;
		Quaternion localRotation = child.localRotation;
		Vector3 localScale = child.localScale;

		// Setting parent keeps the world pose, so the local values saved above are written back
		// after it.
		child.parent = parent;

		child.localPosition = localPosition;
		child.localRotation = localRotation;
		child.localScale = localScale;
	}

	public static void SetActive(GameObject[] objs, bool isActive)
	{
		if (objs == null)
			return;

		foreach (GameObject obj in objs)
		{
			if (obj != null)
				obj.SetActive(isActive);
		}
	}

	public static void Stop(ParticleSystem[] particles)
	{
		if (particles == null)
			return;

		foreach (ParticleSystem particle in particles)
		{
			if (particle != null)
				particle.Stop();
		}
	}

	public static void ChangeSpriteRendererTexture(SpriteRenderer spriteRenderer, Texture2D texture)
	{
		if (spriteRenderer == null || texture == null)
			return;

		// Pixels per unit equals the texture width, so the sprite is one world unit wide, with its
		// pivot at the center.
		spriteRenderer.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), texture.width);
	}
	#endregion
}
