/*
 * Owns the item pools and decides when and which wall item appears. It allows only one active item
 * at a time and observes a game-time cooldown. It picks a free position in a band under the wall,
 * and chooses the type by weighted random. It also counts items made and collected per type for
 * the current game, and Play resets those counts.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemObjectManager : MonoSingletonNoCreate<ItemObjectManager> 
{
	#region Variables
	/// <summary>
	/// Indexed by the ITEMTYPE value, so the array order must match the enum.
	/// </summary>
	[SerializeField]
	private ItemObjectPool[] itemObjectPools;

	[SerializeField]
	private float itemWidth = 60.0f;
	
	[SerializeField]
	private float itemHeight = 60.0f;

	/// <summary>
	/// Absolute game time until which wall items are not spawned; Clear sets it to zero.
	/// </summary>
	private float m_possiblePlayItemTime;

	/// <summary>
	/// Lazily computed sum of ITEM_BRITHRATE; it stays cached once it is non-zero.
	/// </summary>
	private float m_birthRateTotal = 0.0f;

	/// <summary>
	/// Count Collection
	/// </summary>
	private int[] m_itemMakeCount = new int[(int)CommonDefine.ITEMTYPE.COUNT];
	private int[] m_itemGetCount = new int[(int)CommonDefine.ITEMTYPE.COUNT];

	#endregion
	#region Public methods
	public void Play()
	{
		Clear();

		m_itemMakeCount = new int[(int)CommonDefine.ITEMTYPE.COUNT];
		m_itemGetCount = new int[(int)CommonDefine.ITEMTYPE.COUNT];
	}

	public void Clear()
	{
		foreach(ItemObjectPool pool in itemObjectPools)
		{
			List<ItemObject> allObj = pool.GetAllObject();

			foreach(ItemObject it in allObj)
			{
				it.Stop();
			}
		}

		m_possiblePlayItemTime = 0.0f;
	}

	/// <summary>
	/// 벽의 Position에서 Position Y 범위를 체크해 아이템을 생성.
	/// </summary>
	/// <param name="wallPosition">Wall position.</param>
	public void PlayItemFromWallPosition(Vector3 wallPosition, float deltaY)
	{
		if (IsItemPlayPossible == false)
			return;

		// Spawning resumes only once the current time is strictly past the block time.
		if (m_possiblePlayItemTime >= PhaseGame.Instance.CurrentTime)
		{
			return;
		}

		Vector2 findedEmptyPos = Vector2.zero;
		
		// The search rect spans ITEM_POS_X_MIN to ITEM_POS_X_MAX horizontally, and the deltaY band
		// directly below the wall.
		if (BackGroundManager.Instance.TryMakeEmptyRandomPosition(new Rect(CommonDefine.ITEM_POS_X_MIN, wallPosition.y - deltaY, CommonDefine.ITEM_POS_X_MAX - CommonDefine.ITEM_POS_X_MIN, deltaY),
		                                                    itemWidth, itemHeight, out findedEmptyPos) == false)
		{
			return;
		}

		CommonDefine.ITEMTYPE itemType = MakeRandomItemInfo();
		
		itemObjectPools[(int)itemType].GetObject().Play(findedEmptyPos);

		m_itemMakeCount[(int)itemType]++;
	}

	/// <summary>
	/// Coin items skip the single-item rule, the cooldown and the position search.
	/// </summary>
	public void PlayCoinItem(Vector3 position)
	{
		itemObjectPools[(int)CommonDefine.ITEMTYPE.COINS].GetObject().Play(position);

		m_itemMakeCount[(int)CommonDefine.ITEMTYPE.COINS]++;
	}

	/// <summary>
	/// 아이템이 생성되고 나서 발동되는 시점으로, 생성 가능한 시간을 계산함.
	/// </summary>
	/// <param name="cannotPlayItemTime">Can not play item time.</param>
	public void ItemPlayed(CommonDefine.ITEMTYPE type, float cannotPlayItemTime)
	{
		// Like SetCannotPlayItemTime, but relative to now, and it also counts the collected type.
		m_possiblePlayItemTime = PhaseGame.Instance.CurrentTime + cannotPlayItemTime;

		m_itemGetCount[(int)type]++;
	}

	/// <summary>
	/// 아이템 생성 가능 시간을 설정함.
	/// </summary>
	/// <param name="time">Can not play item time.</param>
	public void SetCannotPlayItemTime(float time)
	{
		m_possiblePlayItemTime = time;
	}

	#endregion

	/// <summary>
	/// Weighted pick: a random value in [0, total] is walked down the rate table. With rates {2, 1,
	/// 1} and random 2.5, the first entry leaves 0.5, which falls within the second entry's 1, so
	/// type 1 is chosen. FIREBALL is returned if the loop finds nothing.
	/// </summary>
	private CommonDefine.ITEMTYPE MakeRandomItemInfo()
	{
		if (m_birthRateTotal == 0.0f)
		{
			foreach (float birth in CommonDefine.ITEM_BRITHRATE)
			{
				m_birthRateTotal += birth;
			}
		}

		float random = Random.Range(0.0f, m_birthRateTotal);

		for(int i = 0; i < (int)CommonDefine.ITEMTYPE.COUNT; i++)
		{
			if (random <= CommonDefine.ITEM_BRITHRATE[i])
			{
				return (CommonDefine.ITEMTYPE)i;
			}
			else
			{
				random -= CommonDefine.ITEM_BRITHRATE[i];
			}
		}

		return CommonDefine.ITEMTYPE.FIREBALL;
	}

	public int GetItemMakeCount(CommonDefine.ITEMTYPE itemType)
	{
		return m_itemMakeCount[(int)itemType];
	}

	public int GetItemGetCount(CommonDefine.ITEMTYPE itemType)
	{
		return m_itemGetCount[(int)itemType];
	}

	#region Accessory methods
	/// <summary>
	/// False while any item in any pool is active.
	/// </summary>
	public bool IsItemPlayPossible
	{
		get
		{
			foreach(ItemObjectPool pool in itemObjectPools)
			{
				List<ItemObject> allObj = pool.GetAllObject();

				foreach(ItemObject it in allObj)
				{
					if (it.IsPlaying)
					{
						return false;
					}
				}
			}

			return true;
		}
	}

	#endregion

}
