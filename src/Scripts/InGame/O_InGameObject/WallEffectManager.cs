/*
 * Hands out effect objects for walls and counts two things per effect type: how many were asked
 * for, and how many acted on a ball. Play reuses an inactive clone of the type's template, or
 * makes a new one and attaches it to the wall. Clear stops every clone. PlayGame zeroes the counts
 * but keeps the clones for the next game.
 */
using UnityEngine;
using System.Collections.Generic;

///
/// Plays the wall effects and counts them
///
public class WallEffectManager : MonoSingletonNoCreate<WallEffectManager>
{
	#region Variables
	[SerializeField]
	private GlueEffectObject glueEffectObject; // 原型

	private Dictionary<CommonDefine.WALLEFFECTTYPE, List<WallEffectObjectBase>> m_dicEffectObject = new Dictionary<CommonDefine.WALLEFFECTTYPE, List<WallEffectObjectBase>>();

	/// <summary>
	/// Indexed by the effect type's value and sized by COUNT, so every type below COUNT has a slot.
	/// For example, three glue walls where one caught a ball give a make count of 3 and a played
	/// count of 1.
	/// </summary>
	private int[] m_makeCounts = new int[(int)CommonDefine.WALLEFFECTTYPE.COUNT];
	private int[] m_playedCounts = new int[(int)CommonDefine.WALLEFFECTTYPE.COUNT];
	#endregion

	#region Unity base methods
	protected override void OnAwake()
	{
		// The template is never put in the lists, so it is never handed out or stopped. Its clones
		// copy its inactive state until Play activates them.
		glueEffectObject.gameObject.SetActive(false);
	}
	#endregion

	#region Public methods
	public void PlayGame()
	{
		for (int i = 0; i < m_makeCounts.Length; i++)
		{
			m_makeCounts[i] = 0;
			m_playedCounts[i] = 0;
		}
	}

	public void Clear()
	{
		foreach (List<WallEffectObjectBase> list in m_dicEffectObject.Values)
		{
			foreach (WallEffectObjectBase effectObject in list)
				effectObject.Stop();
		}
	}

	// Effect on the wall (null when the type has no effect object)
	public WallEffectObjectBase Play(WallObject wallObject, CommonDefine.WALLEFFECTTYPE wallEffectType)
	{
		// Counted even when the type has no template and null is returned.
		m_makeCounts[(int)wallEffectType]++;

		WallEffectObjectBase effectObject = GetStoppedObject(wallEffectType);

		if (effectObject != null)
			effectObject.Play(wallObject);

		return effectObject;
	}

	// The effect worked on a ball
	public void PlayedEffect(CommonDefine.WALLEFFECTTYPE wallEffectType)
	{
		m_playedCounts[(int)wallEffectType]++;
	}

	public int GetWallEffectMakeCount(CommonDefine.WALLEFFECTTYPE wallEffectType)
	{
		return m_makeCounts[(int)wallEffectType];
	}

	public int GetWallEffectPlayedCount(CommonDefine.WALLEFFECTTYPE wallEffectType)
	{
		return m_playedCounts[(int)wallEffectType];
	}
	#endregion

	#region Extended methods
	/// <summary>
	/// Only GLUE has a template here. Every other type gets null, and so it gets no effect object.
	/// </summary>
	private WallEffectObjectBase GetOriginal(CommonDefine.WALLEFFECTTYPE wallEffectType)
	{
		switch (wallEffectType)
		{
			case CommonDefine.WALLEFFECTTYPE.GLUE:
				return glueEffectObject;
		}

		return null;
	}

	// Reuses a stopped object of the type, or makes one
	private WallEffectObjectBase GetStoppedObject(CommonDefine.WALLEFFECTTYPE wallEffectType)
	{
		WallEffectObjectBase original = GetOriginal(wallEffectType);

		if (original == null)
			return null;

		List<WallEffectObjectBase> list;
		if (m_dicEffectObject.TryGetValue(wallEffectType, out list) == false)
		{
			list = new List<WallEffectObjectBase>();
			m_dicEffectObject.Add(wallEffectType, list);
		}

		// Inactive means stopped. The first such clone is reused, the list only grows, and clones
		// are never destroyed.
		foreach (WallEffectObjectBase effectObject in list)
		{
			if (effectObject._activeSelf == false)
				return effectObject;
		}

		// The clone has no parent until its Play attaches it to the wall.
		WallEffectObjectBase newObject = Instantiate(original) as WallEffectObjectBase;
		list.Add(newObject);

		return newObject;
	}
	#endregion
}
