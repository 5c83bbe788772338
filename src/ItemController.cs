/*
 * Displays one item slot with an icon and count text. It also reports whether the player holds
 * enough of the item and how many diamonds would cover a shortfall. SetData picks one of four
 * count modes, and RefreshCount repeats the same mode logic whenever the RefreshItemCount event
 * fires while the object is enabled. Pointer events either show a tooltip or, when tips are off,
 * raise an item choice event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemController : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {
	public Sprite[] m_Sp;
	public Image m_Icon;
	public Sprite[] m_BorderSp;
	public Image m_Border;
	public Text m_ItemCount;

	int _ItemID;
	int _ItemQuality;
	/// <summary>
	/// Reset to false on each SetData call and each StockAndNumber refresh. Only None, Number, or
	/// stock that meets the requirement set it back to true; Stock mode always leaves it false.
	/// </summary>
	bool _HasEnoughCount = true;
	bool _DisplayTips;
	ItemCountDisplayTypes _CountType;
	int _Number;
	string _ItemDescription = string.Empty;
	string _ItemName = string.Empty;


	public ItemController() {
	}

	void OnEnable() {
		// Subscribing here rather than in Awake means hidden slots get no count refreshes. SetData
		// reactivating the object also subscribes it.
		Singleton<DelegetManager>.Instance.RefreshItemCount += new DelegetManager.OnRefreshItemCount( RefreshCount );
	}

	void OnDisable() {
		Singleton<DelegetManager>.Instance.RefreshItemCount -= new DelegetManager.OnRefreshItemCount( RefreshCount );
	}

	public void SetData( int itemID, int number, ItemCountDisplayTypes countType, bool showTips = true ) {
		_ItemID = itemID;
		// An ID of 0 or less only hides the object, leaving the previous mode, number and texts in
		// place.
		if( _ItemID > 0 ) {
			_DisplayTips = showTips;
			_CountType = countType;
			_Number = number;
			if( !gameObject.activeInHierarchy ) {
				gameObject.SetActive( true );
			}
			_HasEnoughCount = false;
			// The colour resets to white because only the StockAndNumber path recolours the count
			// text.
			m_ItemCount.color = Color.white;
			_ItemDescription = DataManager.ItemDB.GetDataByNameByID<string>( _ItemID, "ItemDescription" );
			_ItemName = DataManager.ItemDB.GetDataByNameByID<string>( _ItemID, "ItemName" );
			m_Icon.gameObject.SetActive( true );
			//奖励道具图片
			string icon = DataManager.ItemDB.GetDataByNameByID<string>( _ItemID, "ItemIcon" );
			for( int i = 0, imax = m_Sp.Length; i < imax; i++ ) {
				Sprite sp = m_Sp[i];
				// The image keeps its previous sprite when no entry in m_Sp matches the table icon
				// name.
				if( sp.name == icon && m_Icon.sprite.name != icon ) {
					m_Icon.sprite = sp;
					break;
				}
			}
			m_Border.gameObject.SetActive( false );
			//种类
			switch( _CountType ) {
			case ItemCountDisplayTypes.ICDT_None:
				m_ItemCount.text = string.Empty;
				_HasEnoughCount = true;
				break;
			case ItemCountDisplayTypes.ICDT_Number:
				m_ItemCount.text = number.ToString();
				_HasEnoughCount = true;
				break;
			case ItemCountDisplayTypes.ICDT_Stock:
				m_ItemCount.text = GetItemCountByTypeNoGold( _ItemID );
				break;
			case ItemCountDisplayTypes.ICDT_StockAndNumber:
				GetItemCountByType( _ItemID );
				break;
			}
		} else {
			gameObject.SetActive( false );
		}
	}

	public void ClearData() {
		m_Icon.gameObject.SetActive( false );
		m_Border.gameObject.SetActive( false );
		m_ItemCount.text = string.Empty;
	}

	string GetItemCountByTypeNoGold( int itemID ) {
		string count = string.Empty;
		ItemTypes type = (ItemTypes)DataManager.ItemDB.GetDataByNameByID<int>( itemID, "ItemType" );
		// Only level materials and train stones have a stock count. Any other item type, gold
		// included, yields an empty string.
		switch( type ) {
		case ItemTypes.IT_LevelMaterial:
			count = Singleton<PlayerManager>.Instance.GetLevelMaterialCount( _ItemID ) .ToString();
			break;
		case ItemTypes.IT_TrainStone:
			count = Singleton<PlayerManager>.Instance.GetTrainStoneCount( _ItemID ).ToString();
			break;
		}
		return count;
	}

	void GetItemCountByType( int itemID ) {
		int count = 0;
		ItemTypes type = (ItemTypes)DataManager.ItemDB.GetDataByNameByID<int>( itemID, "ItemType" );
		switch( type ) {
		case ItemTypes.IT_LevelMaterial:
			count = Singleton<PlayerManager>.Instance.GetLevelMaterialCount( _ItemID ) ;
			// Example: owning 3 with _Number 5 shows "3/5" in red and leaves _HasEnoughCount
			// false. Owning 5 or more turns the text green and sets the flag true.
			m_ItemCount.text = string.Format( "{0}/{1}", count, _Number );
			if( count >= _Number ) {
				_HasEnoughCount = true;
				m_ItemCount.color = Color.green;
			} else {
				m_ItemCount.color = Color.red;
			}

			break;
		case ItemTypes.IT_TrainStone:
			count = Singleton<PlayerManager>.Instance.GetTrainStoneCount( _ItemID );
			m_ItemCount.text = string.Format( "{0}/{1}", count, _Number );
			if( count >= _Number ) {
				_HasEnoughCount = true;
				m_ItemCount.color = Color.green;
			} else {
				m_ItemCount.color = Color.red;
			}
			break;
		case ItemTypes.IT_Gold:
			// Gold shows only the required amount, not the player's total, and colours it by
			// HasEnoughGold.
			m_ItemCount.text = _Number.ToString();
			if( Singleton<PlayerManager>.Instance.HasEnoughGold( _Number ) ) {
				_HasEnoughCount = true;
				m_ItemCount.color = Color.green;
			} else {
				m_ItemCount.color = Color.red;
			}
			break;
		default:
			// Other item types show the required number in the current colour and leave
			// _HasEnoughCount unchanged.
			m_ItemCount.text = _Number.ToString();
			break;
		}
	}

	public bool HasEnoughCount() {
		return _HasEnoughCount;
	}

	public int NeedDiamondByItem() {
		int diamond = 0;
		// Returns 0 for every mode except StockAndNumber, whatever the holdings.
		if( _CountType == ItemCountDisplayTypes.ICDT_StockAndNumber ) {
			ItemTypes type = (ItemTypes)DataManager.ItemDB.GetDataByNameByID<int>( _ItemID, "ItemType" );
			switch( type ) {
			case ItemTypes.IT_LevelMaterial:
				// The cost is shortfall times shop price. Needing 5 and holding 3 at price 10
				// gives 2 × 10 = 20; holding 5 or more gives 0.
				int count = _Number - Singleton<PlayerManager>.Instance.GetLevelMaterialCount( _ItemID ) ;
				if( count > 0 ) {
					diamond += count * Singleton<ShopManager>.Instance.GetShopItemPriceByID( _ItemID );
				}
				break;
			case ItemTypes.IT_TrainStone:
				int stoneCount = _Number - Singleton<PlayerManager>.Instance.GetTrainStoneCount( _ItemID );
				if( stoneCount > 0 ) {
					diamond += stoneCount * Singleton<ShopManager>.Instance.GetShopItemPriceByID( _ItemID );
				}
				break;
			case ItemTypes.IT_Gold:
				// The gold charge ignores the size of the shortfall. It uses the first threshold,
				// from 100000 upward, that HasEnoughGold rejects: failing at 100000 gives 5,
				// failing first at 500000 gives 10, and passing all five gives 200.
				if( !Singleton<PlayerManager>.Instance.HasEnoughGold( _Number ) ) {
					if( !Singleton<PlayerManager>.Instance.HasEnoughGold( 100000 ) ) {
						diamond += 5;
					} else if( !Singleton<PlayerManager>.Instance.HasEnoughGold( 500000 ) ) {
						diamond += 10;
					} else if( !Singleton<PlayerManager>.Instance.HasEnoughGold( 1000000 ) ) {
						diamond += 20;
					} else if( !Singleton<PlayerManager>.Instance.HasEnoughGold( 5000000 ) ) {
						diamond += 50;
					} else if( !Singleton<PlayerManager>.Instance.HasEnoughGold( 10000000 ) ) {
						diamond += 100;
					} else {
						diamond += 200;
					}
				}
				break;
			default:
				break;
			}
		}
		return diamond;
	}

	void RefreshCount( int itemID ) {
		// Re-evaluates its own _ItemID whatever itemID the event carries, so every enabled slot
		// refreshes on each broadcast.
		switch( _CountType ) {
		case ItemCountDisplayTypes.ICDT_None:
			m_ItemCount.text = string.Empty;
			_HasEnoughCount = true;
			break;
		case ItemCountDisplayTypes.ICDT_Number:
			m_ItemCount.text = _Number.ToString();
			_HasEnoughCount = true;
			break;
		case ItemCountDisplayTypes.ICDT_Stock:
			m_ItemCount.text = GetItemCountByTypeNoGold( _ItemID );
			break;
		case ItemCountDisplayTypes.ICDT_StockAndNumber:
			// The flag is reset here because GetItemCountByType only ever sets it to true.
			_HasEnoughCount = false;
			GetItemCountByType( _ItemID );
			break;
		}
	}

	public virtual void OnPointerEnter( PointerEventData eventData ) {
		if( _DisplayTips ) {
			Vector2 pos = new Vector2( eventData.position.x, eventData.position.y );
			DelegetManager.DoShowToolTips( m_Icon.sprite, _ItemName, _ItemDescription, pos );
		}
	}

	public virtual void OnPointerExit( PointerEventData eventData ) {
		if( _DisplayTips ) {
			DelegetManager.DoHideToolTips();
		}
	}

	public virtual void OnPointerClick( PointerEventData eventData ) {
		// Clicks act only when tooltips are off, so a slot is either a tooltip slot or a choosable
		// slot, never both.
		if( !_DisplayTips && _ItemID > 0 ) {
			DelegetManager.DoChoiceItem( _ItemID );
		}
	}
}
