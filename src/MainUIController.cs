/*
 * Runs the main screen by wiring its handlers to events on the DelegetManager singleton in Awake
 * and removing the same handlers in OnDestroy. Most handlers spawn a prefab under the object
 * tagged "Guide", open a MessageBox, or add Shake components to the configured object arrays.
 * Offline time is recorded through PlayerManager.AddExitTime: Update calls it once a minute and
 * while Escape, Home or Menu is held. OpenAutoFightAward later compares that stored time with now
 * and shows the auto-fight reward after more than 180 seconds away. Merge gold and purchase
 * results go to PlayerManager.
 */
using UnityEngine;

public class MainUIController : MonoBehaviour
{
	public GameObject m_CashPrefab;
	public GameObject[] m_ShakeUI;
	public GameObject[] m_ShakeGrass;
	public GameObject[] m_ShakeScale;
	public GameObject m_DropPrefab;
	public GameObject m_MoreGoldPrefab;
	public GameObject m_GunCarmera;
	
	private GameObject _GunPrefab;
	private float _DeltaAutoFight;
	private float _DeltaSubmitScore;
	/// <summary>
	/// Starts at creation time. It is overwritten when focus is lost and compared when focus
	/// returns.
	/// </summary>
	private System.DateTime _PreFocusTime = System.DateTime.Now;
	private bool _InternetOK;
	
	void Awake ()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Every subscription here has a matching removal in OnDestroy. A handler added without one
		// leaves the singleton calling into a destroyed component.
		Singleton<DelegetManager>.Instance.ShowShopAlert 					+= ShopAlert;
		Singleton<DelegetManager>.Instance.ShowSingleAlert 				+= SingleBtnAlert;
		Singleton<DelegetManager>.Instance.ShakeGameObject 				+= ShakeUI;
		Singleton<DelegetManager>.Instance.ScreenShakeScale				+= ScreenScale;
		Singleton<DelegetManager>.Instance.OpenCashUI 						+= ShowCash;
		Singleton<DelegetManager>.Instance.AddGoldByMerge 				+= DropGold;
		Singleton<DelegetManager>.Instance.DevilAward 					+= ShowDevilAward;
		Singleton<DelegetManager>.Instance.DevilGold 						+= ShowDevilGold;
		Singleton<DelegetManager>.Instance.ChangeGunAvatar 				+= HandlerGunAvatar;
		Singleton<DelegetManager>.Instance.OpenAutoFight 					+= OpenAutoFightAward;
		Singleton<DelegetManager>.Instance.OpenGift 						+= OpenGiftUI;
		Singleton<DelegetManager>.Instance.AndroidPurchaseSuccess 		+= HandleOnAndroidPurchaseSuccess;
	}
	
	void OnDestroy()
	{
		Singleton<DelegetManager>.Instance.ShowShopAlert 					-= ShopAlert;
		Singleton<DelegetManager>.Instance.ShowSingleAlert 				-= SingleBtnAlert;
		Singleton<DelegetManager>.Instance.ShakeGameObject 				-= ShakeUI;
		Singleton<DelegetManager>.Instance.ScreenShakeScale				-= ScreenScale;
		Singleton<DelegetManager>.Instance.OpenCashUI 						-= ShowCash;
		Singleton<DelegetManager>.Instance.AddGoldByMerge 				-= DropGold;
		Singleton<DelegetManager>.Instance.DevilAward 					-= ShowDevilAward;
		Singleton<DelegetManager>.Instance.DevilGold 						-= ShowDevilGold;
		Singleton<DelegetManager>.Instance.ChangeGunAvatar 				-= HandlerGunAvatar;
		Singleton<DelegetManager>.Instance.OpenAutoFight 					-= OpenAutoFightAward;
		Singleton<DelegetManager>.Instance.OpenGift 						-= OpenGiftUI;
		Singleton<DelegetManager>.Instance.AndroidPurchaseSuccess 		-= HandleOnAndroidPurchaseSuccess;
	}
	
	void OnEnable()
	{
		_InternetOK = Application.internetReachability != NetworkReachability.NotReachable;
	}
	
	void OnApplicationFocus(bool focusFlag)
	{
		// Regaining focus after more than 180 seconds away, for example 181 seconds, triggers the
		// award check. That check measures against PlayerManager's ExitTime, not _PreFocusTime.
		if(focusFlag)
		{
			System.TimeSpan span = System.DateTime.Now.Subtract(_PreFocusTime);
			if(span.TotalSeconds > 180)
			{
				OpenAutoFightAward();
			}
		}
		else
		{
			_PreFocusTime = System.DateTime.Now;
		}
	}
	
	void Update()
	{
		// Once the accumulated time passes 60 seconds it is reset to 0, dropping the remainder, so
		// the exit time is refreshed about once a minute.
		_DeltaAutoFight += Time.deltaTime;
		if(_DeltaAutoFight > 60)
		{
			_DeltaAutoFight = 0;
			Singleton<PlayerManager>.Instance.AddExitTime();
		}
		
		// GetKey is true on every frame the key is held, so AddExitTime runs each of those frames.
		if(Input.GetKey(KeyCode.Escape)||Input.GetKey(KeyCode.Home)||Input.GetKey(KeyCode.Menu))
		{
			Singleton<PlayerManager>.Instance.AddExitTime();
		}
	}
	
	void OpenAutoFightAward()
	{
		// A null or empty ExitTime means no award. Otherwise it must be a 14-digit
		// "yyyyMMddHHmmss" string, or ParseExact throws.
		string exitTime = Singleton<PlayerManager>.Instance.ExitTime;
		if(!string.IsNullOrEmpty(exitTime))
		{
			System.DateTime enterTime = System.DateTime.ParseExact(exitTime, "yyyyMMddHHmmss", null);
			System.TimeSpan span = System.DateTime.Now.Subtract(enterTime);
			if(span.TotalSeconds > 180)
			{
				// Needs an object tagged "Guide" in the scene. If none exists, guideGo is null and
				// the next line throws.
				GameObject guideGo = GameObject.FindGameObjectWithTag("Guide");
				GameObject autoGo = Resources.Load<GameObject>("Prefabs/AutoFightUI");
				Utils.CreatePrefab(autoGo, guideGo.transform);
			}
		}
	}
	
	void ShowCash()
	{
		GameObject guideGo = GameObject.FindGameObjectWithTag("Guide");
		Utils.CreatePrefab(m_CashPrefab, guideGo.transform);
	}
	
	void ShopAlert(string msg)
	{
		// The second button gets no callback. The confirming callback opens the cash UI through
		// ShowCash.
		MessageBox.Show(msg, null, delegate()
		{
			ShowCash();
		});
	}
	
	void SingleBtnAlert(string msg)
	{
		MessageBox.ShowSingle(msg);
	}
	/// <summary>
	/// Each call adds a new Shake component rather than reusing one. UI targets get 3 and grass
	/// targets get 2. Any other ShakeTypes value does nothing.
	/// </summary>
	void ShakeUI(ShakeTypes type)
	{
		if(type == ShakeTypes.ST_ShakeUI)
		{
			for(int index = 0; index < m_ShakeUI.Length; index++)
			{
				Shake uiShake = m_ShakeUI[index].AddComponent<Shake>();
				uiShake.BeginShake(3);
			}
		}
		if(type == ShakeTypes.ST_ShakeGrass)
		{
			for(int index = 0; index < m_ShakeGrass.Length; index++)
			{
				Shake uiShake = m_ShakeGrass[index].AddComponent<Shake>();
				uiShake.BeginShake(2);
			}
		}
	}
	void ScreenScale()
	{
		for(int index = 0; index < m_ShakeScale.Length; index++)
		{
			Shake uiShake = m_ShakeScale[index].AddComponent<Shake>();
			uiShake.BeginScale(2);
		}
	}

	/// <summary>
	/// Scans EnergyDB rows linearly for the first row whose Icon equals iconNumber and takes its
	/// GoldSize and AddGold. With no match, price stays 0, so no sound plays and nothing drops.
	/// </summary>
	void DropGold(int itemID, int iconNumber, Vector3 starPos)
	{
		int iconSize = 0;
		int price = 0;
		int enableEnergyCount = DataManager.EnergyDB.GetDataCount();
		for(int row = 0; row < enableEnergyCount; row ++)
		{
			int tempIconNumber = DataManager.EnergyDB.GetDataByNameByRow<int>(row, "Icon");
			if(tempIconNumber == iconNumber)
			{
				iconSize = DataManager.EnergyDB.GetDataByNameByRow<int>(row, "GoldSize");
				price = DataManager.EnergyDB.GetDataByNameByRow<int>(row, "AddGold");
				break;
			}
		}
		if(price > 0)
		{
			AudioClip buyClip = Resources.Load("Music/SoundEffect/NumberMerge") as AudioClip;
			AudioManager.Instance.PlaySound(buyClip);
			
			// Random.Range with int arguments excludes the upper bound, giving 1..9999. So 5000 of
			// 9999 outcomes, just over half, take MoreGold. Icons below 256 always use OneGold.
			if(iconNumber >= 256)
			{
				int randomNum = Random.Range(1, 10000);
				if(randomNum <= 5000)
				{
					MoreGold(price, starPos);
				}
				else
				{
					OneGold(price, itemID, iconSize, starPos);
				}
			}
			else
			{
				OneGold(price, itemID, iconSize, starPos);
			}
		}
	}
	
	/// <summary>
	/// The drop is parented to this transform and placed at starPos in local space.
	/// DropGridGoldJump receives the price, item and size.
	/// </summary>
	void OneGold(int price, int itemID, int iconSize, Vector3 starPos)
	{
		GameObject dropGo = Utils.CreatePrefab(m_DropPrefab, transform);
		dropGo.transform.localPosition = starPos;
		DropItemController dropController = dropGo.GetComponent<DropItemController>();
		dropController.DropGridGoldJump(price, itemID, iconSize);
	}
	
	/// <summary>
	/// Gold is added directly after one second and the spawned object is destroyed. The coroutine
	/// runs on this component, so destroying or deactivating it first cancels both steps.
	/// </summary>
	void MoreGold(int price, Vector3 starPos)
	{
		GameObject dropGo = Utils.CreatePrefab(m_MoreGoldPrefab, transform);
		dropGo.transform.localPosition = starPos;
		StartCoroutine(Utils.DelayFunction(1, delegate()
		{
			Singleton<PlayerManager>.Instance.AddGold(price);
			UnityEngine.Object.Destroy(dropGo);
		}));
	}
	
	/// <summary>
	/// A positive gunID loads "Prefabs/Cannon/" plus the GunPipeDB ActionName, shows the gun camera
	/// and spawns the avatar under it on the "gun" layer. Zero or below destroys the first
	/// GunAvatarController found under the camera and hides the camera.
	/// </summary>
	void HandlerGunAvatar(int gunID)
	{
		if(gunID > 0)
		{
			string actionName = DataManager.GunPipeDB.GetDataByNameByID<string>(gunID, "ActionName");
			_GunPrefab = Resources.Load(string.Format("Prefabs/Cannon/{0}", actionName)) as GameObject;
			if(_GunPrefab != null)
			{
				m_GunCarmera.SetActive(true);
				GameObject actionGo = Utils.CreatePrefab(_GunPrefab, m_GunCarmera.transform);
				actionGo.layer = LayerMask.NameToLayer("gun");
				GunAvatarController gunController = actionGo.GetComponent<GunAvatarController>();
				gunController.ChangeToGunLayer();
				gunController.IdleAction(gunID);
			}
		}
		else if(m_GunCarmera != null)
		{
			GunAvatarController oldGunController = m_GunCarmera.GetComponentInChildren<GunAvatarController>();
			if(oldGunController != null && oldGunController.gameObject != null)
			{
				UnityEngine.Object.Destroy(oldGunController.gameObject);
				m_GunCarmera.SetActive(false);
				oldGunController = null;
				_GunPrefab = null;
			}
		}
	}

	void ShowDevilGold(int devilID)
	{
		// Gold equals AutoFightTime times the GoldStacks of the highest passed wave. When no wave
		// is passed, the ID 100101 is used instead.
		int fightSeconds 	= DataManager.DevilDrop.GetDataByNameByID<int>(devilID, "AutoFightTime");
		int passMaxWaveID	= Singleton<PlayerManager>.Instance.PassMaxWaveID;
		if(passMaxWaveID == 0)
		{
			passMaxWaveID = 100101;
		}
		int goldStack 	= DataManager.WaveDB.GetDataByNameByID<int>(passMaxWaveID, "GoldStacks");
		// The cast to long comes before the multiply so large products do not overflow int. For
		// example, 3600 × 1,000,000 = 3.6e9, which exceeds int's maximum.
		long curGold	= (long)fightSeconds * goldStack;		
		string fightTimeStr = string.Format(DataManager.GetDocText(135), DataManager.GetDocText(217), curGold);
		MessageBox.ShowSingle(DataManager.GetDocText(12), fightTimeStr, DataManager.GetDocText(58), delegate()
		{
			if(curGold > 0)
			{
				// Gold is granted only when the button callback runs and the amount is positive.
				Singleton<PlayerManager>.Instance.AddGold(curGold);
			}
		});
	}

	void ShowDevilAward(int devilID)
	{
		string descStr = DataManager.DevilDrop.GetDataByNameByID<string>(devilID, "Descrption");
		MessageBox.ShowSingle(DataManager.GetDocText(12), descStr, DataManager.GetDocText(58), delegate()
		{
			// ManualSkillID is read only after the player confirms, then passed to DoUseDevilBuff.
			int manualSkillID = DataManager.DevilDrop.GetDataByNameByID<int>(devilID, "ManualSkillID");
			DelegetManager.DoUseDevilBuff(manualSkillID);
		});
	}

	public void OpenGiftUI(int index)
	{
		// Index 2 gives "Prefabs/Gift02", but index 10 gives "Prefabs/Gift010". If the prefab does
		// not load, nothing is shown.
		string path = string.Format("Prefabs/Gift0{0}", index);
		GameObject giftPrefab = Resources.Load<GameObject>(path);
		if(giftPrefab != null)
		{
			GameObject guideGo = GameObject.FindGameObjectWithTag("Guide");
			GameObject giftGo = Utils.CreatePrefab(giftPrefab, guideGo.transform);
			GiftController gift = giftGo.GetComponent<GiftController>();
			gift.SetData(index);
		}
	}

	private void HandleOnAndroidPurchaseSuccess (int itemIndex)
	{
		 // Indices 2–7 grant fixed diamond amounts and 8–10 forward gift numbers 1–3. Any other
		 // index is ignored.
		 switch(itemIndex)
		 {
		 	case 2:
				Singleton<PlayerManager>.Instance.AddDiamond(60);
				break;
			case 3:
				Singleton<PlayerManager>.Instance.AddDiamond(190);
				break;
			case 4:
				Singleton<PlayerManager>.Instance.AddDiamond(310);
				break;
			case 5:
				Singleton<PlayerManager>.Instance.AddDiamond(760);
				break;
			case 6:
				Singleton<PlayerManager>.Instance.AddDiamond(1460);
				break;
			case 7:
				Singleton<PlayerManager>.Instance.AddDiamond(2990);
				break;
			case 8://gift01
				DelegetManager.DoBuyGiftItem(1);
				break;
			case 9://gift02
				DelegetManager.DoBuyGiftItem(2);
				break;
			case 10://gift03
				DelegetManager.DoBuyGiftItem(3);
				break;
		 }
	}
}
